using System.IO;
using System.Text;
using BatchPDFPro.Actors.Converters;
using BatchPDFPro.Utilities;

namespace BatchPDFPro.Actors
{
    /// <summary>
    /// Converts each text file, read in the chosen encoding, to a PDF in the output folder.
    /// </summary>
    class TextConverter : Actor<DestinationItem, TextToPdfOption>
    {
        protected override void Work()
        {
            var source = WorkItem.Source;
            var destination = WorkItem.Destination;
            Helper.VerifyItem(source, ref destination);

            // An empty encoding name reads the file as UTF-8, as the page's banner says.
            var encoding = string.IsNullOrEmpty(Option.Encoding) ? Encoding.UTF8 : Encoding.GetEncoding(Option.Encoding);
            string content;
            using (var reader = new StreamReader(IoUtils.OpenRead(source), encoding))
            {
                content = reader.ReadToEnd();
            }

            var converter = new TextToPdfConverter(content)
                {
                    PageFormat = Option.PageFormat,
                    FontName = Option.FontName,
                    FontSize = Option.FontSize,
                    FontColor = Option.FontColor
                };
            var pdfDocument = converter.Convert();
            using (var pdfStream = IoUtils.OpenWrite(destination))
            {
                pdfDocument.Save(pdfStream);
            }
        }
    }
}
