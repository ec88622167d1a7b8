using BatchPDFPro.Utilities;

namespace BatchPDFPro.Actors
{
    class PdfTextExtractor : Actor<DestinationItem, BaseOption>
    {
        protected override void Work()
        {
            throw new System.NotImplementedException();
        }
    }
}
