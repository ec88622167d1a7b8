using BatchPDFPro.Utilities;

namespace BatchPDFPro.Actors
{
    class PdfMetadataAdder : Actor<DestinationItem, PdfMetadata>
    {
        protected override void Work()
        {
            throw new System.NotImplementedException();
        }
    }
}
