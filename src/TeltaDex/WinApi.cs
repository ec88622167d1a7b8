/*
 * Wraps three user32 functions. ShowToFront calls ShowWindow with a fixed show command and then
 * SetForegroundWindow on the same handle. SetFocus goes through Windows Forms rather than a native
 * call.
 */
using System.Runtime.InteropServices;

namespace TeltaDex
{
    public static class WinApi
    {
        [DllImport("user32.dll")]
        private static extern bool ShowWindow(System.IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(System.IntPtr hWnd);
        [DllImport("user32.dll")]
        public static extern System.IntPtr GetForegroundWindow();

        /// <summary>
        /// Gives the keyboard focus to the control with this handle.
        /// </summary>
        public static void SetFocus(System.IntPtr hWnd)
        {
            // Control.FromHandle returns null for handles that belong to no control in this
            // process, and then the Focus call is skipped.
            System.Windows.Forms.Control.FromHandle(hWnd)?.Focus();
        }

        public static void ShowToFront(System.IntPtr hwnd)
        {
            ShowWindow(hwnd, 9);
            SetForegroundWindow(hwnd);
        }
    }
}
