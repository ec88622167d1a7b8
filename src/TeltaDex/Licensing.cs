/*
 * Static wrapper over the TurboActivate library. The static constructor sets its version
 * identifier and starts trial use before any member runs; the properties then forward status
 * queries. The product counts as licensed while trial days remain, the key is valid or activation
 * holds. Activation launches the TurboActivate executable next to the application and reports the
 * resulting state to a callback when that process exits.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using ZetaLongPaths;

namespace TeltaDex
{
	internal static class Licensing
	{
		public static bool IsLicensed
		{
			get { return TrialDaysRemaining > 0 || IsProductKeyValid || IsActivated; }
		}

		private static bool _isActivated = true;
		public static bool IsActivated
		{
			get
			{
				return TurboActivate.IsActivated();
			}
		}

		private const int DEFAULT_TRIAL_DAYS_REMAINING = 10;
		public static int TrialDaysRemaining
		{
			get
			{
				return TurboActivate.TrialDaysRemaining();
			}
		}

		public static string TrialNotice
		{
			get
			{
				if (IsActivated) return string.Empty;
				// Returns empty when activated. Otherwise zero or fewer days give the expired
				// text; for example, 3 days put "3" in place of {TrialDaysRemaining}.
				return TrialDaysRemaining <= 0
				       	? Properties.Resources.TrialExpired
				       	: Properties.Resources.TrialEditionSuffix.Replace("{TrialDaysRemaining}",
				       	                                                  TrialDaysRemaining.ToString());
			}
		}

		public static bool IsProductKeyValid
		{
			get { return TurboActivate.IsProductKeyValid(); }
		}

		public static string ProductKey
		{
			get { return TurboActivate.GetPKey(); }
		}

		public static void Activate(Action<bool> activateFinishedCallback)
		{
			var p = new Process
			        {
			        	StartInfo =
			        	{
			        		FileName =
			        			ZlpPathHelper.Combine(
			        			                      ZlpPathHelper.GetDirectoryNameFromFilePath(Application.ExecutablePath),
			        			                      "TurboActivate.exe")
			        	},
			        	EnableRaisingEvents = true,
			        };
			// Exited is raised only because EnableRaisingEvents is set, and by default it arrives
			// off the UI thread.
			p.Exited += (sender, args) => { if (activateFinishedCallback != null) activateFinishedCallback(TurboActivate.IsActivated()); };
			p.Start();
		}

		public static void Deactivate(Action onDeactivated)
		{
			try
			{
				TurboActivate.Deactivate(false);
				// The callback runs only if Deactivate does not throw; an exception from either
				// call is shown as an error.
				onDeactivated();
			}
			catch (Exception e)
			{
				Helper.ShowError("Deactivation failed: " + e);
			}
		}

		static Licensing()
		{
			TurboActivate.VersionGUID = "YOUR_VERSION_GUID";
			TurboActivate.UseTrial();
		}
	}
}
