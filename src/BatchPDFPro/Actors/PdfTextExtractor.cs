using System;
using System.Text;
using BatchPDFPro.Utilities;
using UglyToad.PdfPig;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace BatchPDFPro.Actors
{
    /// <summary>
    /// Writes the text of every page, in page order, to the destination text file. Pages are
    /// separated by a blank line.
    /// </summary>
    class PdfTextExtractor : Actor<DestinationItem, BaseOption>
    {
        protected override void Work()
        {
            var source = WorkItem.Source;
            var destination = WorkItem.Destination;
            Helper.VerifyItem(source, ref destination);

            var text = new StringBuilder();
            using (var document = PdfDocument.Open(source))
            {
                foreach (var page in document.GetPages())
                {
                    if (page.Number > 1) text.Append(Environment.NewLine).Append(Environment.NewLine);
                    text.Append(ContentOrderTextExtractor.GetText(page));
                }
            }
            IoUtils.WriteAllText(destination, text.ToString());
        }
    }
}
