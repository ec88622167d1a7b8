using BatchPDFPro.Layout;

namespace BatchPDFPro
{
    public class MarkOption : BaseOption
    {
        /// <summary>
        /// The mark: an XImage for image watermarks and stamps, a Text for text watermarks.
        /// </summary>
        public object Element { get; set; }
        public SellanexLayout Layout { get; set; }
    }
}
