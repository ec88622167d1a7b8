using System.IO;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.X509.Store;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Crypto;

namespace TeltaDex
{
	internal partial class PfxCertificate
	{
		private readonly Stream _input;
		private readonly string _password = string.Empty;

		public PfxCertificate(byte[] data, string password)
		{
			_input = new MemoryStream(data);
			_password = password;

			ProcessCert();
		}

		private void ProcessCert()
		{
			string alias = null;
			Pkcs12Store store = new Pkcs12Store(_input, _password.ToCharArray());

			foreach (object algor in store.Aliases)
			{
				alias = ((string)algor);
				
				if (store.IsKeyEntry(alias))
				{
					break;
				}
			}
			
			AsymmetricKeyEntry ak = store.GetKey(alias);

			if (ak == null)
			{
				throw new SellanexException("Invalid certificate. Please check validate the certificate or the password. ");
			}

			Akp = ak.Key;
			X509CertificateEntry[] chain = store.GetCertificateChain(alias);
			Chain = new X509Certificate[chain.Length];

			for (int k = 0; k < chain.Length; ++k)
			{
				Chain[k] = chain[k].Certificate;
			}
		}
	}
}
