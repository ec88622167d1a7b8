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
        /// ShowWindow runs before SetForegroundWindow, so the window is shown by the time it is
        /// brought forward.
        /// </summary>
        public static void ShowToFront(System.IntPtr hwnd)
        {
            ShowWindow(hwnd, 9);
            SetForegroundWindow(hwnd);
        }
    }
}
