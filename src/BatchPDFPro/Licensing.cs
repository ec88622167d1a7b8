/*
 * Decides whether the application may run by combining a trial period, measured from the registry
 * first-run time, with a product key read from the registry and checked against the built-in key
 * list. Activation runs a separate executable and re-checks the stored key once it exits, while
 * deactivation deletes the stored key.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using BatchPDFPro.Properties;
using ZetaLongPaths;
using BatchPDFPro.Utilities;

namespace BatchPDFPro
{
    internal static class Licensing
    {
        private const int DEFAULT_TRIAL_DAYS_REMAINING = 10;

        public static bool IsLicensed => TrialDaysRemaining > 0 || IsProductKeyValid || IsActivated;

        public static bool IsActivated => IsProductKeyValid;

        public static int TrialDaysRemaining
        {
            get
            {
                TimeSpan spend = LicenseRegistry.TimeSinceFirstRun;

                // The trial lasts three days: after 1.5 days, Days is 1 and 2 remains, and from
                // just past 3 days the result is 0.
                if (spend > TimeSpan.FromDays(3))
                {
                    return 0;
                }

                return 3 - spend.Days;
            }
        }

        public static string TrialNotice
        {
            get
            {
                if (IsActivated)
                {
                    return string.Empty;
                }

                if (TrialDaysRemaining <= 0)
                {
                    return Resources.TrialExpired;
                }

                // The resource text carries a {TrialDaysRemaining} token that is replaced with the
                // count.
                return Resources.TrialEditionSuffix.Replace("{TrialDaysRemaining}",
                    TrialDaysRemaining.ToString());
            }
        }

        public static bool IsProductKeyValid
        {
            get { return LicenseKeys.IsValidKey(ProductKey); }
        }

        public static string ProductKey
        {
            get { return LicenseRegistry.GetLicense(); }
        }

        public static void Activate(Action<bool> activateFinishedCallback)
        {
            string currentExe = Application.ExecutablePath;
            string dir = ZlpPathHelper.GetDirectoryNameFromFilePath(currentExe);
            string exe = ZlpPathHelper.Combine(dir, "Activator.exe");

            var process = new Process
            {
                StartInfo =
                {
                    FileName = exe
                },
                EnableRaisingEvents = true
            };

            // The callback receives the key validity read after the process exits, so it reflects
            // whatever the activator saved.
            process.Exited += (sender, args) => { activateFinishedCallback?.Invoke(IsProductKeyValid); };

            process.Start();
        }

        public static void Deactivate(Action onDeactivated)
        {
            try
            {
                LicenseRegistry.DeleteLicense();
                // Runs only after the value is removed, and an exception from either call is
                // reported instead of propagating.
                onDeactivated();
            }
            catch (Exception ex)
            {
                Helper.ShowError("Deactivation failed: " + ex);
            }
        }
    }
}
