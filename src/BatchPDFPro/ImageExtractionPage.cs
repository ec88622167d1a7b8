/*
 * Ties the image export option page to a PDF image exporter actor; everything else is inherited.
 */
using BatchPDFPro.Actors;
using BatchPDFPro.SellanexRibbonPages;

namespace BatchPDFPro
{
    /// <summary>
    /// 图像提取页
    /// </summary>
    class ImageExtractionPage : DestinationPage<ImageExportOption>
    {
        protected override void InitializeActor()
        {
            Actor = new PdfImageExporter();
        }
    }
}
