// Stands in for ZetaLongPaths' ZlpDirectoryInfo: lists a folder's files and subfolders through System.IO.DirectoryInfo.
using System.IO;
using System.Linq;

namespace ZetaLongPaths
{
    public class ZlpDirectoryInfo
    {
        private readonly DirectoryInfo _info;

        public ZlpDirectoryInfo(string path)
        {
            _info = new DirectoryInfo(path);
        }

        public ZlpFileInfo[] GetFiles()
        {
            return GetFiles("*");
        }

        public ZlpFileInfo[] GetFiles(string pattern)
        {
            return _info.GetFiles(pattern).Select(f => new ZlpFileInfo(f.FullName)).ToArray();
        }

        public ZlpDirectoryInfo[] GetDirectories()
        {
            return _info.GetDirectories().Select(d => new ZlpDirectoryInfo(d.FullName)).ToArray();
        }
    }
}
