using BatchPDFPro.Utilities;
using iTextSharp.text.pdf;

namespace BatchPDFPro.Actors
{
    class PdfEncryptor : Actor<DestinationItem, SecurityOption>
    {
        /// <summary>
        /// In the order of the page's list: RC4 40 bits, RC4 128 bits, AES 128 bits, AES 256 bits
        /// (this port writes AES 256 as revision 5 of the standard handler, /V 5 /R 5).
        /// </summary>
        private static readonly int[] EncryptionTypes =
        {
            PdfWriter.STANDARD_ENCRYPTION_40, PdfWriter.STANDARD_ENCRYPTION_128,
            PdfWriter.ENCRYPTION_AES_128, PdfWriter.ENCRYPTION_AES_256
        };

        protected override void Work()
        {
            var source = WorkItem.Source;
            var destination = WorkItem.Destination;
            Helper.VerifyItem(source, ref destination);

            var option = (EncryptOption)Option;
            // An index off the list (nothing selected) falls back to the page's default, AES 128.
            var type = option.EncryptionType >= 0 && option.EncryptionType < EncryptionTypes.Length
                ? EncryptionTypes[option.EncryptionType]
                : PdfWriter.ENCRYPTION_AES_128;
            var permissions = option.Permission == null ? 0 : option.Permission.Permissions;
            var certificate = option.SecurityLevel == SecurityLevelId.CertificateSecurity
                ? PdfDecryptor.LoadCertificate(option.Certificate)
                : null;

            var reader = SharpHelper.GetPdfReader(source);
            using (var output = IoUtils.CreateFile(destination))
            {
                var stamper = new PdfStamper(reader, output);
                if (certificate != null)
                {
                    // Public-key security: only the holder of the certificate's private key opens it.
                    stamper.SetEncryption(new[] { certificate.Chain[0] }, new[] { permissions }, type);
                }
                else
                {
                    stamper.SetEncryption(type, option.OpenPassword, option.OwnerPassword, permissions);
                }
                stamper.Close();
            }
            reader.Close();
        }
    }
}
