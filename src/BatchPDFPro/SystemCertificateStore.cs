/*
 * Loads the current user's personal certificate store once, caches a copy and looks certificates
 * up by their exact subject string.
 */
using System.Security.Cryptography.X509Certificates;

namespace BatchPDFPro
{
    static class SystemCertificateStore
    {
        private static X509Certificate2Collection _systemCerts;

        public static X509Certificate2Collection SystemCertificates
        {
            get
            {
                // Loaded only on first access, so later changes to the store are not seen for the
                // rest of the process.
                if (_systemCerts == null)
                {
                    var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                    store.Open(OpenFlags.ReadOnly);
                    // A copy: Mono's Close empties the collection that Certificates returned.
                    _systemCerts = new X509Certificate2Collection(store.Certificates);
                    store.Close();
                }

                return _systemCerts;
            }
        }

        /// <summary>
        /// Matching is an exact, case-sensitive comparison of the full subject distinguished name,
        /// such as "CN=Name, O=Org".
        /// </summary>
        public static bool Contains(string certName)
        {
            var certs = SystemCertificates;
            foreach (X509Certificate2 item in certs)
            {
                if (item.Subject == certName)
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Returns the first certificate whose subject matches exactly, or null when none does.
        /// </summary>
        public static X509Certificate2 GetCertificate(string certName)
        {
            var certs = SystemCertificates;
            foreach (X509Certificate2 item in certs)
            {
                if (item.Subject == certName)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
