using System.IO;
using BatchPDFPro.ErrorHandling;
using BatchPDFPro.SellanexDropDown;
using BatchPDFPro.Utilities;
using iTextSharp.text;
using iTextSharp.text.pdf;
using BcProperties = Org.BouncyCastle.Utilities.Properties;

namespace BatchPDFPro.Actors
{
    class PdfDecryptor : Actor<DestinationItem, SecurityOption>
    {
        protected override void Work()
        {
            var source = WorkItem.Source;
            var destination = WorkItem.Destination;
            Helper.VerifyItem(source, ref destination);

            PdfReader reader;
            if (Option.SecurityLevel == SecurityLevelId.CertificateSecurity)
            {
                var certificate = LoadCertificate(Option.Certificate);
                // The envelope of the file key is RC2 (as this port writes it too), which BouncyCastle
                // 2.7 unwraps only when lenient PKCS#1 is allowed; it is allowed on this thread only.
                BcProperties.SetThreadBoolean(BcProperties.CmsAllowLenientRsaPkcs1, true);
                try
                {
                    reader = new PdfReader(new MemoryStream(IoUtils.ReadAllBytes(source)), certificate.Chain[0],
                                           certificate.PrivateKey);
                }
                finally
                {
                    BcProperties.SetThreadBoolean(BcProperties.CmsAllowLenientRsaPkcs1, false);
                }
            }
            else
            {
                reader = new PdfReader(IoUtils.ReadAllBytes(source), DocWriter.GetIsoBytes(Option.OwnerPassword ?? ""));
            }
            if (!reader.IsOpenedWithFullPermissions)
                throw new SellanexException("The password is not the owner password of the document.");
            WriteUnencrypted(reader, destination);
        }

        /// <summary>
        /// The certificate with its private key, checked before the document is read, so that a wrong
        /// password or a missing file throws with no PDF written; the output file that VerifyItem
        /// reserved is left empty.
        /// </summary>
        internal static CertificateSplitButtonItem LoadCertificate(CertificateSplitButtonItem certificate)
        {
            if (certificate == null || certificate.Chain == null || certificate.Chain.Length == 0 ||
                certificate.PrivateKey == null)
                throw new SellanexException("Invalid certificate. Please check the certificate and its password.");
            return certificate;
        }

        /// <summary>
        /// Writes an unencrypted copy of a reader that could decrypt the document.
        /// </summary>
        internal static void WriteUnencrypted(PdfReader reader, string destination)
        {
            using (var output = IoUtils.CreateFile(destination))
            {
                var stamper = new PdfStamper(new ClearReader(reader), output);
                stamper.Close();
            }
            reader.Close();
        }

        /// <summary>
        /// A stamper keeps the encryption of an encrypted reader. This copy of the reader, with its
        /// objects already decrypted, says that it is not encrypted, so the stamper writes it in clear.
        /// </summary>
        private class ClearReader : PdfReader
        {
            public ClearReader(PdfReader reader) : base(reader)
            {
                Encrypted = false;
            }
        }
    }
}
