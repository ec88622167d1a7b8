/*
 * Adds an extension form of string.IsNullOrEmpty, so any string reference, even a null one, can be
 * tested as str.IsNullOrEmpty().
 */
using BatchPDFPro.ErrorHandling;
using BatchPDFPro.Properties;
using BatchPDFPro.Utilities;
using PdfSharpCore.Drawing;

namespace BatchPDFPro.ClassExtensions
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }
    }
}
