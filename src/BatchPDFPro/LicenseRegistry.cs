/*
 * Keeps licensing state as values under a per-user registry key: the saved license string and a
 * first-run timestamp. The static constructor stamps the first-run time once, and
 * TimeSinceFirstRun later parses it back with the same format.
 */
using System;
using System.Globalization;
using Microsoft.Win32;

namespace BatchPDFPro
{
  public static class LicenseRegistry
  {
    const string RegistryRootKeyName = @"Software\Cyrovo Corp";

    const string LicenseKeyName = "License";
    const string FirstRunDateKeyName = "FirstRunDate";

    const string DateFormat = "yyyy-MM-dd HH:mm:ss";

    static readonly RegistryKey CurrentUser;

    static RegistryKey Root
    {
      get
      {
        // Opens the key writable on every access and creates it when absent.
        RegistryKey result = CurrentUser.OpenSubKey(RegistryRootKeyName, true) ??
                             CurrentUser.CreateSubKey(RegistryRootKeyName);
        return result;
      }
    }

    static LicenseRegistry()
    {
      CurrentUser = Registry.CurrentUser;

      // Only the first run writes the timestamp, and later runs keep it.
      if (Root.GetValue(FirstRunDateKeyName) == null)
      {
        Root.SetValue(FirstRunDateKeyName, NowTimeString, RegistryValueKind.String);
      }
    }

    public static string NowTimeString
    {
      get { return DateTimeOffset.UtcNow.ToString(DateFormat); }
    }

    public static TimeSpan TimeSinceFirstRun
    {
      get
      {
        // A missing value falls back to the current time, giving a span near zero.
        string datetime = (string) Root.GetValue(FirstRunDateKeyName, NowTimeString);

        // AssumeUniversal matches the UTC time the value was written with.
        DateTimeOffset date = DateTimeOffset.ParseExact(datetime, DateFormat, CultureInfo.InvariantCulture,
          DateTimeStyles.AssumeUniversal);

        return DateTimeOffset.UtcNow - date;
      }
    }

    public static string GetLicense()
    {
      return (string) Root.GetValue(LicenseKeyName);
    }

    public static void SaveLicense(string license)
    {
      Root.SetValue(LicenseKeyName, license, RegistryValueKind.String);
    }

    public static void DeleteLicense()
    {
      // Passing false means deleting a missing value does not throw.
      Root.DeleteValue(LicenseKeyName, false);
    }
  }
}
