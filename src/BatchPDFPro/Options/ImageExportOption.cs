namespace BatchPDFPro
{
    public class ImageExportOption : BaseOption
    {
        public ImageExportType Type { get; set; }
    }
}
