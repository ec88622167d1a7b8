using System.Drawing;
using BatchPDFPro.Utilities;
using PdfSharpCore.Pdf;

namespace BatchPDFPro.Actors.ImageToPdf
{
	static class TiffToPdfConverter
	{
		/// <summary>
		/// Determines whether the specified file name is TIFF file.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <returns>
		///   <c>true</c> if the specified file name is TIFF file; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsTiffFile(string fileName)
		{
			// Decided from the file name alone.
			return FileFormat.TiffImage.IsOneOf(fileName);
		}

		/// <summary>
		/// Adds one page per TIFF frame, in frame order, and returns the frame count. The file is
		/// opened once and each frame is extracted into its own stream.
		/// </summary>
		public static int ImageToPdfPage(PdfDocument doc, string imageFilePath)
		{
			var pageCount = TiffImageSplitter.GetPageCount(imageFilePath);
			using (var input = IoUtils.OpenRead(imageFilePath))
			using (var img = Image.FromStream(input))
			{
				for (int i = 0; i < pageCount; i++)
				{
					using (var tiffImageStream = TiffImageSplitter.GetTiffImage(img, i))
					{
						ImageToPdfConverter.ConvertImageToPdfPage(doc, tiffImageStream);
					}
				}

			}
			return pageCount;
		}
	}
}
