// Stands in for ZetaLongPaths.Native.FileAttributes: the Win32 file attribute flags the program tests (same values as System.IO's).
using System;

namespace ZetaLongPaths.Native
{
    [Flags]
    public enum FileAttributes
    {
        System = 0x4,
        Device = 0x40,
        Temporary = 0x100,
        SparseFile = 0x200,
        Compressed = 0x800,
        Offline = 0x1000,
        Encrypted = 0x4000
    }
}
