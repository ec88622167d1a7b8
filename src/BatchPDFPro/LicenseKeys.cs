using System.Linq;
using BatchPDFPro.ClassExtensions;

namespace BatchPDFPro
{
  public static class LicenseKeys
  {
    /// <summary>
    /// Gets an array of license keys.
    /// </summary> 
    static readonly string[] Keys =
    {
      "<LICENSE_KEY_PLACEHOLDER>"
    };

    /// <summary>
    /// Gets a value indicating whether the specified product key is valid.
    /// </summary>
    /// <param name="key">The key to check for validity.</param>
    /// <returns>
    /// A value indicating whether the license is valid.
    /// </returns>
    public static bool IsValidKey(string key)
    {
      // Null or empty keys fail here.
      if (key.IsNullOrEmpty())
      {
        return false;
      }

      // Exact, case-sensitive match against the built-in list; keys differing only in case or
      // whitespace fail.
      return Keys.Contains(key);
    }
  }
}
