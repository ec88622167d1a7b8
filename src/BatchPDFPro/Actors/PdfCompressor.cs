using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Parsing;
using BatchPDFPro.Utilities;

namespace BatchPDFPro.Actors
{
    public class PdfCompressor : Actor<DestinationItem, CompressOption>
    {
        protected override void Work()
        {
            var source = WorkItem.Source;
            var destination = WorkItem.Destination;
            Helper.VerifyItem(source, ref destination);

            //Load PDF document
            using (var document = new PdfLoadedDocument(source))
            {
                //Set compression level
                document.Compression = Option.CompressLevel;
                // With incremental update off, Save writes the whole file again instead of
                // appending changes to the original.
                document.FileStructure.IncrementalUpdate = false;

                var imageQuality = Option.ImageQuality;
                //Image quality option range from 1 to 99
                //So if not in range, no need to proccess images any more
                if (imageQuality > 0 && imageQuality < 100)
                    foreach (PdfPageBase page in document.Pages)
                    {
                        var extractedImages = page.ExtractImages();
                        // ReplaceImage takes the image's position on the page, so i must follow
                        // the order that ExtractImages returns.
                        for (var i = 0; i < extractedImages.Length; i++)
                        {
                            //Recompress the images
                            var pdfImage = new PdfBitmap(extractedImages[i])
                            {
                                Quality = imageQuality
                            };
                            //Save recompressed image
                            page.ReplaceImage(i, pdfImage);
                        }
                    }

                //Save document
                document.Save(destination);
            }
        }
    }
}
