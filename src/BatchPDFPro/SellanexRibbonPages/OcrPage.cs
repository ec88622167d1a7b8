/*
 * A page that runs PdfOcrProcessor over PDFs, images or both and produces plain text. It uses the
 * base option type and adds no controls of its own.
 */
using BatchPDFPro.Actors;
using BatchPDFPro.Utilities;

namespace BatchPDFPro.SellanexRibbonPages
{
    internal class OcrPage : DestinationPage<BaseOption>
    {
        protected override string HelpTip => "Perform OCR on PDF or images. Only Latin languages are supported.";
        
        public override FileFormat[] SourceFormats => new[] { FileFormat.PdfAndImageFiles, FileFormat.PdfFiles, FileFormat.Images };
        
        public override FileFormat DestinationFormat => FileFormat.PlainText;
        
        protected override void InitializeActor()
        {
            Actor = new PdfOcrProcessor();
        }
    }
}
