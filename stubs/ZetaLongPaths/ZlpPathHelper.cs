// Stands in for ZetaLongPaths' ZlpPathHelper: the path string helpers the program calls, done with System.IO.Path.
using System.IO;

namespace ZetaLongPaths
{
    public static class ZlpPathHelper
    {
        public static string Combine(string path1, string path2)
        {
            return Path.Combine(path1, path2);
        }

        public static string GetExtension(string path)
        {
            return Path.GetExtension(path);
        }

        public static string GetFileNameWithoutExtension(string path)
        {
            return Path.GetFileNameWithoutExtension(path);
        }

        public static string GetFileNameFromFilePath(string filePath)
        {
            return Path.GetFileName(filePath);
        }

        public static string GetDirectoryNameFromFilePath(string filePath)
        {
            return Path.GetDirectoryName(filePath);
        }
    }
}
