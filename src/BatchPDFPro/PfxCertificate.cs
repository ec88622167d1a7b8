using System.Collections;
using System.IO;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Pkcs;
using BatchPDFPro.ErrorHandling;
using Org.BouncyCastle.X509;

namespace BatchPDFPro
{
    partial class PfxCertificate
    {
        readonly Stream _input;

        public PfxCertificate(byte[] data, string password)
        {
            _input = new MemoryStream(data);
            _password = password;
            ProcessCert();
        }

        readonly string _password = string.Empty;

        public AsymmetricKeyParameter Akp { get; private set; }

        public X509Certificate[] Chain { get; private set; }

        private void ProcessCert()
        {
            string alias = null;
            var pfx = new Pkcs12StoreBuilder().Build();
            pfx.Load(_input, _password.ToCharArray());
            IEnumerator enumerator = pfx.Aliases.GetEnumerator();
            //Go through the alias aand find the private key alias
            while (enumerator.MoveNext())
            {
                alias = (string) enumerator.Current;
                if (pfx.IsKeyEntry(alias))
                {
                    break;
                }
            }


            AsymmetricKeyEntry akp = pfx.GetKey(alias);
            if (akp == null)
            {
                throw new SellanexException(
                    "Invalid certificate. Please check validate the certificate or the password. ");
            }
            Akp = akp.Key;

            var entries = pfx.GetCertificateChain(alias);
            Chain = new X509Certificate[entries.Length];
            for (int i = 0; i < entries.Length; i++)
            {
                Chain[i] = entries[i].Certificate;
            }
        }
    }
}
