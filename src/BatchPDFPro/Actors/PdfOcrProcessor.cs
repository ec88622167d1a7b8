using BatchPDFPro.Utilities;

namespace BatchPDFPro.Actors
{
    class PdfOcrProcessor : Actor<DestinationItem, BaseOption>
    {
        protected override void Work()
        {
            throw new System.NotImplementedException();
        }
    }
}
