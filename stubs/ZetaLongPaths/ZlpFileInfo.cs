// Stands in for ZetaLongPaths' ZlpFileInfo: a file's name, folder and attributes, read through System.IO.FileInfo.
using System.IO;

namespace ZetaLongPaths
{
    public class ZlpFileInfo
    {
        private readonly FileInfo _info;

        public ZlpFileInfo(string path)
        {
            _info = new FileInfo(path);
        }

        public string FullName
        {
            get { return _info.FullName; }
        }

        public string Name
        {
            get { return _info.Name; }
        }

        public string Extension
        {
            get { return _info.Extension; }
        }

        public ZlpDirectoryInfo Directory
        {
            get { return _info.DirectoryName == null ? null : new ZlpDirectoryInfo(_info.DirectoryName); }
        }

        public Native.FileAttributes Attributes
        {
            get { return (Native.FileAttributes)_info.Attributes; }
        }
    }
}
