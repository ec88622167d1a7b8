/*
 * Extension form of String.IsNullOrEmpty, which can be called on a null string.
 */
using System;
namespace BatchPDFPro
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this String str)
        {
            return String.IsNullOrEmpty(str);
        }
        
    }
}
