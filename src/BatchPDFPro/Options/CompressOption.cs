using Syncfusion.Pdf;

namespace BatchPDFPro
{
    public class CompressOption : BaseOption
    {
        public PdfCompressionLevel CompressLevel { get; set; }
        public int ImageQuality { get; set; }
    }
}
