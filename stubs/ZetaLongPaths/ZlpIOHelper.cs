// Stands in for ZetaLongPaths' ZlpIOHelper: the file and folder calls the program makes, done with System.IO.
using System.IO;
using System.Linq;

namespace ZetaLongPaths
{
    public static class ZlpIOHelper
    {
        public static bool FileExists(string filePath)
        {
            return File.Exists(filePath);
        }

        public static bool DirectoryExists(string folderPath)
        {
            return Directory.Exists(folderPath);
        }

        public static void CreateDirectory(string folderPath)
        {
            Directory.CreateDirectory(folderPath);
        }

        public static void DeleteFile(string filePath)
        {
            File.Delete(filePath);
        }

        public static void MoveFile(string sourceFilePath, string destinationFilePath)
        {
            File.Move(sourceFilePath, destinationFilePath);
        }

        public static ZlpFileInfo[] GetFiles(string directoryPath, string pattern)
        {
            return GetFiles(directoryPath, pattern, SearchOption.TopDirectoryOnly);
        }

        public static ZlpFileInfo[] GetFiles(string directoryPath, string pattern, SearchOption searchOption)
        {
            return Directory.GetFiles(directoryPath, pattern, searchOption).Select(f => new ZlpFileInfo(f)).ToArray();
        }

        public static FileStream CreateFile(string filePath)
        {
            return File.Create(filePath);
        }

        public static FileStream OpenRead(string filePath)
        {
            return File.OpenRead(filePath);
        }

        public static FileStream OpenWrite(string filePath)
        {
            return File.OpenWrite(filePath);
        }

        public static byte[] ReadAllBytes(string filePath)
        {
            return File.ReadAllBytes(filePath);
        }

        public static void WriteAllBytes(string filePath, byte[] content)
        {
            File.WriteAllBytes(filePath, content);
        }

        public static void WriteAllText(string filePath, string text)
        {
            File.WriteAllText(filePath, text);
        }
    }
}
