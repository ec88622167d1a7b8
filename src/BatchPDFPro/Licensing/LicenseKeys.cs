/*
 * Checks a product key by exact, case-sensitive match against a fixed built-in list; keys failing
 * the IsNullOrEmpty check return false.
 */
using System;
using BatchPDFPro.Utilities;
using System.Linq;

namespace BatchPDFPro.Licensing
{
    public static class LicenseKeys
    {
        private static readonly string[] Keys =
        {
            "<LICENSE_KEY_PLACEHOLDER>",
        };

        public static bool IsValidKey(string key)
        {
            if (key.IsNullOrEmpty())
                return false;

            return Keys.Contains(key);
        }
    }
}
