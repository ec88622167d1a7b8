/*
 * Decides whether the application may run by combining a three-day trial, counted from the
 * first-run time kept in the registry, with product-key checks from the activation library and the
 * locally saved key. The static constructor configures the activation library before any property
 * is read. Activation starts Activator.exe from the executable's folder and reports through a
 * callback when that process exits; deactivation removes the saved key and notifies the caller.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using ZetaLongPaths;
using BatchPDFPro.Utilities;
using BatchPDFPro.Properties;

namespace BatchPDFPro.Licensing
{
    internal static class Licensing
    {
        const int DEFAULT_TRIAL_DAYS_REMAINING = 10;

        static Licensing()
        {
            // This is used to find your latest product version to generate the right
            // activation or trial key and direct them to the correct download URL if necessary
            // It is not directly used to activate or validate
            TurboActivate.VersionGUID = "<TURBOACTIVATE_VERSION_GUID>";

            TurboActivate.UseTrial();
        }

        /// <summary>
        /// Any one condition is enough, so a running trial counts as licensed even without a key.
        /// </summary>
        public static bool IsLicensed =>
            TrialDaysRemaining > 0 ||
            IsProductKeyValid ||
            IsActivated;

        /// <summary>
        /// A locally valid key also counts as activated, even if the library reports otherwise.
        /// </summary>
        public static bool IsActivated => TurboActivate.IsActivated() || IsProductKeyValid;

        public static int TrialDaysRemaining
        {
            get
            {
                var timeSinceFirstRun = LicenseRegistry.TimeSinceFirstRun;

                // For example, after 3 days and 1 hour this returns 0; at exactly 3 days the check
                // fails and the next line returns 0 too.
                if (timeSinceFirstRun > TimeSpan.FromDays(3))
                    return 0;

                // Days truncates, so 2.5 days gives 3 - 2 = 1, and the first 24 hours give 3.
                return 3 - timeSinceFirstRun.Days;
            }
        }


        public static string TrialNotice
        {
            get
            {
                // Activated users see no trial notice at all.
                if (IsActivated)
                {
                    return String.Empty;
                }
                
                if (TrialDaysRemaining <= 0)
                {
                    return Resources.TrialExpired;
                }

                return Resources.TrialEditionSuffix.Replace("{TrialDaysRemaining}", TrialDaysRemaining.ToString());
            }
        }

        public static bool IsProductKeyValid => TurboActivate.IsProductKeyValid() || LicenseKeys.IsValidKey(ProductKey);

        public static string ProductKey => LicenseRegistry.GetLicense();

        public static void Activate(Action<bool> activateFinishedCallback)
        {
            var p = new Process
            {
                StartInfo = {
                        FileName = ZlpPathHelper.Combine(ZlpPathHelper.GetDirectoryNameFromFilePath(Application.ExecutablePath), "Activator.exe")
                },
                EnableRaisingEvents = true,
            };

            // Exited fires after the external activator closes, so the key is checked again and
            // any key it saved is seen; the callback runs on a thread-pool thread, not the UI
            // thread.
            p.Exited += (sender, args) => { activateFinishedCallback?.Invoke(IsProductKeyValid); };

            // Returns at once; the result arrives only through the callback.
            p.Start();
        }

        public static void Deactivate(Action onDeactivated)
        {
            try
            {
                LicenseRegistry.DeleteLicense();

                // We have changed the license state, so notify our listeners
                onDeactivated();
            }
            catch (Exception e)
            {
                // Any exception, including one thrown by the callback, is shown with its full
                // text.
                Helper.ShowError("Deactivation failed: " + e);
            }
        }
    }
}
