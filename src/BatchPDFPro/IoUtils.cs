/*
 * Wraps file access so that each operation tries one API and, if it throws, repeats the call
 * through the other (System.IO or ZetaLongPaths' ZlpIOHelper). Only the fallback's exception
 * reaches the caller.
 */
using System.IO;

namespace BatchPDFPro
{
    public static class IoUtils
    {
        public static FileStream OpenRead(string path)
        {
            try { return File.OpenRead(path); } catch { return ZetaLongPaths.ZlpIOHelper.OpenRead(path); }
        }

        public static FileStream OpenWrite(string path)
        {
            try { return File.OpenWrite(path); } catch { return ZetaLongPaths.ZlpIOHelper.OpenWrite(path); }
        }

        public static FileStream CreateFile(string path)
        {
            try { return File.Create(path); } catch { return ZetaLongPaths.ZlpIOHelper.CreateFile(path); }
        }

        public static bool FileExists(string path)
        {
            // Reports the file as present if either library finds it, so a false from File.Exists
            // still gets a second check.
            try { return File.Exists(path) || ZetaLongPaths.ZlpIOHelper.FileExists(path); }
            catch { return ZetaLongPaths.ZlpIOHelper.FileExists(path); }
        }

        public static void WriteAllText(string filePath, string text)
        {
            // Unlike the open and create methods above, text writes and byte reads try ZlpIOHelper
            // first and fall back to File.
            try { ZetaLongPaths.ZlpIOHelper.WriteAllText(filePath, text); }
            catch { File.WriteAllText(filePath, text); }
        }

        public static byte[] ReadAllBytes(string path)
        {
            try { return ZetaLongPaths.ZlpIOHelper.ReadAllBytes(path); } catch { return File.ReadAllBytes(path); }
        }
    }
}
