using BatchPDFPro.Utilities;

namespace BatchPDFPro.Actors
{
    class PdfImageExporter : Actor<DestinationItem, ImageExportOption>
    {
        protected override void Work()
        {
            throw new System.NotImplementedException();
        }
    }
}
