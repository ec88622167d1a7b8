/*
 * Reads the current user's personal (My) certificate store once, caches the collection, and looks
 * certificates up by their Subject string.
 */
using System.Security.Cryptography.X509Certificates;

namespace BatchPDFPro.Models
{
	/// <summary>
	/// This class controls the system cert store My
	/// </summary>
	internal static class SystemCertificateStore
	{
		private static X509Certificate2Collection _systemCerts;		
		public static X509Certificate2Collection SystemCertificates
		{
			get
			{
				// Filled on first access and never refreshed afterwards, so certificates added to
				// the store later are not seen.
				if ( _systemCerts == null )
				{
					var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
					store.Open(OpenFlags.ReadOnly);
					_systemCerts = store.Certificates;
					store.Close();
				}
				return _systemCerts;
			}
		}

		static public bool Contains(string certName)
		{
			var it = SystemCertificates.GetEnumerator();
			while (it.MoveNext())
			{	
				// Exact, case-sensitive comparison against the full Subject distinguished name;
				// Contains and GetCertificate both stop at the first match.
				if ( it.Current.Subject == certName)
					return true;
			}
			return false;
		}

		static public X509Certificate2 GetCertificate(string certName)
		{
			var it = SystemCertificates.GetEnumerator();
			while (it.MoveNext())
			{	
				if ( it.Current.Subject == certName)
					return it.Current;
			}
			return null;
		}
	}
}
