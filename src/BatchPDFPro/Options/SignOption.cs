using BatchPDFPro.Layout;
using BatchPDFPro.SellanexDropDown;
using BatchPDFPro.Utilities;

namespace BatchPDFPro
{
    internal class SignOption : BaseOption
    {
        public CertificateSplitButtonItem Certificate { get; set; }
        /// <summary>
        /// The name of the signature field.
        /// </summary>
        public string SignatureName { get; set; }
        public bool VisibleSignature { get; set; }
        public string Reason { get; set; }
        public string Contact { get; set; }
        public string Location { get; set; }
        public CertifyLevel CertifyLevel { get; set; }
        public PdfMetadata Metadata { get; set; }
        /// <summary>
        /// True when the visible signature is drawn from Apperance instead of the default one.
        /// </summary>
        public bool CustomAppearance { get; set; }
        public TextAndImage Apperance { get; set; }
        public SellanexLayout Layout { get; set; }
    }
}
