using System;
using Syncfusion.DocToPDFConverter;
using Syncfusion.ExcelToPdfConverter;
using Syncfusion.Pdf;


namespace BatchPDFPro.Actors.Converters
{
	public static class OfficeToPdfConverter
	{
		/// <summary>
		/// Shared by every Excel conversion and passed to the converter as is, including null.
		/// </summary>
		public static ExcelToPdfConverterSettings ExcelToPdfConverterSettings { get; set; }

		/// <summary>
		/// The converted document is closed even if Save throws. If the converter itself throws,
		/// there is nothing to close.
		/// </summary>
		public static void Convert(Func<PdfDocument> converter, string destination)
		{
			PdfDocument pdfDocument = null;
			try
			{
				pdfDocument = converter.Invoke();
				pdfDocument.Save(destination);
			}
			finally
			{
				if (pdfDocument != null)
				{
					pdfDocument.Close(true);
				}
			}
		}

		public static void ConvertWordDocuments(string source, string destination)
		{
			using (var converter = new DocToPDFConverter())
			{
				// The lambda runs inside the using block, while the converter is still undisposed.
				Convert(() => converter.ConvertToPDF(source), destination);
			}
		}

		public static void ConvertExcelDocuments(string source, string destination)
		{
			using (var excelToPdfConverter = new ExcelToPdfConverter(source))
			{
				Convert(() => excelToPdfConverter.Convert(ExcelToPdfConverterSettings), destination);
			}
		}

	}
}
