using System;
using System.IO;
using System.Linq;
using System.Text;
using BatchPDFPro.Utilities;

namespace BatchPDFPro.Actors
{
    /// <summary>
    /// Recognizes the text of a PDF or an image with tesseract and writes it to the destination
    /// text file. PDF pages are first rendered to images with pdftoppm, in a temporary folder that
    /// is removed afterwards.
    /// </summary>
    class PdfOcrProcessor : Actor<DestinationItem, BaseOption>
    {
        private const int OcrDpi = 300;

        protected override void Work()
        {
            var source = WorkItem.Source;
            var destination = WorkItem.Destination;
            Helper.VerifyItem(source, ref destination);

            if (!FileFormat.PdfFiles.IsOneOf(source))
            {
                IoUtils.WriteAllText(destination, Recognize(source));
                return;
            }
            var text = new StringBuilder();
            var folder = PdfImageExporter.RenderPages(source, OcrDpi);
            try
            {
                foreach (var pageFile in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal))
                {
                    text.Append(Recognize(pageFile));
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
            IoUtils.WriteAllText(destination, text.ToString());
        }

        private static string Recognize(string image)
        {
            return PdfImageExporter.Run("tesseract", PdfImageExporter.Quote(image) + " stdout -l eng");
        }
    }
}
