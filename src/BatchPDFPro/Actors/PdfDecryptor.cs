using BatchPDFPro.Utilities;

namespace BatchPDFPro.Actors
{
    class PdfDecryptor : Actor<DestinationItem, SecurityOption>
    {
        protected override void Work()
        {
            throw new System.NotImplementedException();
        }
    }
}
