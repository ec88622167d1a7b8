/*
 * A page that runs PdfTextExtractor with the base option type and writes .txt output, adding no
 * controls.
 */
using BatchPDFPro.Actors;
using BatchPDFPro.Utilities;

namespace BatchPDFPro.SellanexRibbonPages
{
    internal class TextExtractionPage : DestinationPage<BaseOption>
    {
        public override FileFormat DestinationFormat => FileFormat.TxtFiles;

        protected override void InitializeActor()
        {
            Actor = new PdfTextExtractor();
        }
    }
}
