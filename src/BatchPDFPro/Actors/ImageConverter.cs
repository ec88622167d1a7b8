using BatchPDFPro.Actors.Converters;
using BatchPDFPro.Actors.ImageToPdf;
using BatchPDFPro.Utilities;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocToPDFConverter;
using Syncfusion.XPS;

namespace BatchPDFPro.Actors
{
    /// <summary>
    /// Besides images, this also converts RTF through DocIO and XPS through the Syncfusion
    /// converter. Any other file is placed on a new PdfSharp page as an image.
    /// </summary>
    class ImageConverter : Actor<DestinationItem, BaseOption>
    {
        protected override void Work()
        {
            var source = WorkItem.Source;
            var destination = WorkItem.Destination;
            // Only the local copy of destination can be changed by VerifyItem;
            // WorkItem.Destination keeps its value.
            Helper.VerifyItem(source, ref destination);

            if (FileFormat.RtfFiles.IsOneOf(source))
            {
                var wordDocument = new WordDocument(source, FormatType.Rtf);
                try
                {
                    using (var converter = new DocToPDFConverter())
                    {
                        OfficeToPdfConverter.Convert(() => converter.ConvertToPDF(wordDocument), destination);
                    }
                }
                finally
                {
                    // The Word document is closed even when conversion throws.
                    wordDocument.Close();
                }
            }
            else if (FileFormat.XpsDocuments.IsOneOf(source))
            {
                var xpsConverter = new XPSToPdfConverter();
                OfficeToPdfConverter.Convert(() => xpsConverter.Convert(source), destination);
            }
            else
            {
                var pdfDocument = new PdfSharpCore.Pdf.PdfDocument();
                ImageToPdfConverter.ImageToPdfPage(pdfDocument, source);

                using (var pdfStream = IoUtils.OpenWrite(destination))
                {
                    pdfDocument.Save(pdfStream);
                }
            }
        }
    }
}
