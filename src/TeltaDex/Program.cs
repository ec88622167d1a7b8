/*
 * Entry point on an STA thread. It routes UI-thread exceptions to the application's handler, then
 * sets the Elegant.Ui license, default theme and DPI awareness. It installs a system font resolver
 * for PdfSharpCore and runs MainForm until it closes.
 */
using System;
using System.Windows.Forms;

using Elegant.Ui;

namespace TeltaDex
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // The exception mode has to be chosen before any window is created, which is why this
            // is the first step.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            ThreadExceptionHandler.SetThreadExceptionHandler();

            #region Initialize elegant ui

            RibbonLicenser.LicenseKey = "XXXX-XXXX-XXXX-XXXX-XXXX-XXXX-XXXX-XXXX";
            SkinManager.DefaultTheme = EmbeddedTheme.Office2010Blue;
            ProcessDpiAwareSettings.IsProcessDpiAware = true;
            
            #endregion

            PdfSharpCore.Fonts.GlobalFontSettings.FontResolver = new PdfSharp.Gdi.SystemFontResolver();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
