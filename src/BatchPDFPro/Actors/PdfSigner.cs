using BatchPDFPro.Utilities;

namespace BatchPDFPro.Actors
{
    class PdfSigner : Actor<DestinationItem, SignOption>
    {
        protected override void Work()
        {
            throw new System.NotImplementedException();
        }
    }
}
