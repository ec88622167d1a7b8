using MigraDocCore.DocumentObjectModel;

namespace BatchPDFPro
{
    public class TextToPdfOption : BaseOption
    {
        public PageFormat PageFormat { get; set; }
        public string FontName { get; set; }
        public Unit FontSize { get; set; }
        public Color FontColor { get; set; }
        /// <summary>
        /// The name of the source files' encoding; empty means the system default.
        /// </summary>
        public string Encoding { get; set; }
    }
}
