using BatchPDFPro.SellanexDropDown;
using BatchPDFPro.Utilities;

namespace BatchPDFPro
{
    public class SecurityOption : BaseOption
    {
        public SecurityLevelId SecurityLevel { get; set; }
        public CertificateSplitButtonItem Certificate { get; set; }
        public string OwnerPassword { get; set; }
    }

    internal class EncryptOption : SecurityOption
    {
        public string OpenPassword { get; set; }
        public Permission Permission { get; set; }
        /// <summary>
        /// 0 RC4 40 bits, 1 RC4 128 bits, 2 AES 128 bits, 3 AES 256 bits.
        /// </summary>
        public int EncryptionType { get; set; }
    }
}
