/*
 * Wraps a raw window handle as an IWin32Window, e.g. to pass it as a WinForms owner.
 */
using System;
using System.Windows.Forms;

namespace TeltaDex
{
    public class WindowWrapper : IWin32Window
    {
        private IntPtr _hwnd;

        public WindowWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }

        public IntPtr Handle
        {
            get { return _hwnd; }
        }
    }
}
