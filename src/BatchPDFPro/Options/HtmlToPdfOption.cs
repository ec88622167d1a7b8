using WkHtmlToXSharp;

namespace BatchPDFPro
{
    public class HtmlToPdfOption : BaseOption
    {
        public string MarginTop { get; set; }
        public string MarginBottom { get; set; }
        public string MarginLeft { get; set; }
        public string MarginRight { get; set; }
        public PdfOrientation Orientation { get; set; }
    }
}
