namespace TeltaDex
{
    /// <summary>
    /// Extension methods for System.String
    /// It provides a convenient way to extend string operations
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// An alias of string.IsNullOrEmpty(this string value)
        /// </summary>
        /// <param name="str">str to be checked</param>
        /// <returns>true is str is null or it's an empty string</returns>
        public static bool IsNullOrEmpty(this string str)
        {
            // As an extension method it can be called on a null reference. A null string gives
            // true instead of throwing.
            return string.IsNullOrEmpty(str);
        }
    }
}
