using BatchPDFPro.Utilities;

namespace BatchPDFPro.Actors
{
    class PdfUnlocker : Actor<DestinationItem, BaseOption>
    {
        protected override void Work()
        {
            throw new System.NotImplementedException();
        }
    }
}
