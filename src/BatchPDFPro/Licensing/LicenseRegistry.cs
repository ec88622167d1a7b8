/*
 * Keeps per-user license state in one subkey of the current user's registry hive: a saved license
 * string and a first-run timestamp. The static constructor writes the timestamp once, on first use
 * of the class, so TimeSinceFirstRun counts from then. Root opens the subkey writable on each
 * access, creating it if absent. Times are stored and parsed as UTC text in one fixed format.
 */
using System;
using System.Globalization;
using Microsoft.Win32;

namespace BatchPDFPro.Licensing
{
    public static class LicenseRegistry
    {
        private const string RegistryRootKeyName = "Software\\Cyrovo Corp";
        private const string LicenseKeyName = "License";
        private const string FirstRunDateKeyName = "FirstRunDate";
        private static readonly RegistryKey CurrentUser;

        static LicenseRegistry()
        {
            CurrentUser = Registry.CurrentUser;

            // When is the application first launched?
            // We need to know this for TrialDaysRemaining.
            if (Root.GetValue(FirstRunDateKeyName) == null)
            {
                // Written only when absent, so later launches keep the earliest recorded time.
                Root.SetValue(FirstRunDateKeyName, NowTimeString, RegistryValueKind.String);
            }
        }

        private static RegistryKey Root
        {
            get
            {
                // Write access is requested because SetValue and DeleteValue are called on the
                // returned key.
                var c = CurrentUser.OpenSubKey(RegistryRootKeyName, true);
                if (c == null)
                {
                    c = CurrentUser.CreateSubKey(RegistryRootKeyName);
                }

                return c;
            }
        }

        const string DateFormat = "yyyy-MM-dd HH:mm:ss";
        public static string NowTimeString => DateTimeOffset.UtcNow.ToString(DateFormat);
        public static TimeSpan TimeSinceFirstRun
        {
            get
            {
                // If the value is missing, the current time is used instead, giving a span near
                // zero.
                var str = (string) Root.GetValue(FirstRunDateKeyName, (object) NowTimeString);

                // The stored text carries no offset, so AssumeUniversal makes it read as UTC,
                // matching how NowTimeString wrote it.
                var firstRunDate = DateTimeOffset.ParseExact(
                    str,
                    DateFormat,
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.AssumeUniversal);

                var span = DateTimeOffset.UtcNow - firstRunDate;
                return span;
            }
        }

        public static string GetLicense()
        {
            var value = Root.GetValue(LicenseKeyName);
            // Yields null when no license is saved; a non-string stored value would make the cast
            // throw.
            return (string) value;
        }

        public static void SaveLicense(string license)
        {
            Root.SetValue(LicenseKeyName, license, RegistryValueKind.String);
        }

        public static void DeleteLicense()
        {
            // A missing value is ignored, so deleting twice is harmless.
            Root.DeleteValue(LicenseKeyName, throwOnMissingValue: false);
        }
    }
}
