/*
 * Loads PKCS#12 (PFX) bytes with a password through BouncyCastle. It stores the private key of the
 * first key entry in Akp and that entry's certificate chain in Chain. All of this runs in the
 * constructor, so a constructed object already holds both.
 */
using System.IO;
using BatchPDFPro.ErrorHandling;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.X509;

namespace BatchPDFPro.Models
{
    internal partial class PfxCertificate
    {
        private readonly Stream _input = null;
        private readonly string _password = string.Empty;

        public PfxCertificate(byte[] data, string password)
        {
            //Get the certificate stream
            _input = new MemoryStream(data);
            _password = password;

            ProcessCert();
        }

        private void ProcessCert()
        {
            string alias = null;


            var pfx = new Pkcs12Store(_input, _password.ToCharArray());
            //Find the first key entry
            var en = pfx.Aliases.GetEnumerator();
            // Stops at the first alias that holds a key; if none does, alias is left at the last
            // alias enumerated, or null when the store has no aliases.
            while (en.MoveNext())
            {
                alias = (string) en.Current;
                if (pfx.IsKeyEntry(alias))
                    break;
            }

            var key = pfx.GetKey(alias);

            // A null key is reported as a bad certificate or password at construction instead of
            // surfacing later.
            if (key == null)
            {
                throw new SellanexException("Invalid certificate. Please check validate the certificate or the password. ");
            }
            Akp = key.Key;

            //get the chain
            var ce = pfx.GetCertificateChain(alias);
            // Chain keeps the order in which the store returns the chain for that alias.
            Chain = new X509Certificate[ce.Length];
            for (var k = 0; k < ce.Length; ++k)
                Chain[k] = ce[k].Certificate;
        }
    }
}
