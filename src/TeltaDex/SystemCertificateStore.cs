using System.Security.Cryptography.X509Certificates;

namespace TeltaDex
{
    /// <summary>
    ///     Holds the certificates of the current user's personal store
    /// </summary>
    internal static class SystemCertificateStore
    {
        /// <summary>
        /// Loaded once per process and then reused. Certificates installed later are not seen until
        /// the application restarts.
        /// </summary>
        private static X509Certificate2Collection _systemCerts;

        /// <summary>
        ///     Gets the certificates, loading them on first use
        /// </summary>
        public static X509Certificate2Collection SystemCertificates
        {
            get
            {
                if (_systemCerts == null)
                {
                    // The current user's personal store is opened read-only. The collection is
                    // copied out before Close and stays usable afterwards.
                    var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                    store.Open(OpenFlags.ReadOnly);
                    _systemCerts = store.Certificates;
                    store.Close();
                }
                return _systemCerts;
            }
        }

        /// <summary>
        ///     Finds the certificate with the given subject
        /// </summary>
        /// <param name="certName">the subject to look for</param>
        /// <returns>the matching certificate, or null if none matches</returns>
        public static X509Certificate2 GetCertificate(string certName)
        {
            X509Certificate2Collection certs = SystemCertificates;

            // The full Subject distinguished name must match exactly and case-sensitively.
            // "CN=Example, O=Org" matches only that exact string, not "Example". The first match
            // is returned when several certificates share a subject.
            foreach (X509Certificate2 cert in certs)
            {
                if (cert.Subject == certName)
                    return cert;
            }
            return null;
        }

        /// <summary>
        ///     Tells whether a certificate with the given subject exists
        /// </summary>
        /// <param name="certName">the subject to look for</param>
        /// <returns>true if a matching certificate exists</returns>
        public static bool Contains(string certName)
        {
            // Uses the same exact Subject match as GetCertificate.
            X509Certificate2Collection certs = SystemCertificates;

            foreach (X509Certificate2 cert in certs)
            {
                if (cert.Subject == certName)
                    return true;
            }
            return false;
        }

    }
}
