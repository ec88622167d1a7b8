using BatchPDFPro.Utilities;

namespace BatchPDFPro.Actors
{
    class PdfEncryptor : Actor<DestinationItem, SecurityOption>
    {
        protected override void Work()
        {
            throw new System.NotImplementedException();
        }
    }
}
