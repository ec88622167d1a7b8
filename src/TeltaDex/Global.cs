/*
 * Process-wide constants and shared state. Minimum main-form sizes are derived from the primary
 * screen, and last-used name, email and message strings are kept. CurrentPage and Grid read
 * through the stored MainForm and return null until one is assigned. Certificate builds its
 * control on first access and returns that same instance afterwards.
 */
using System;
using System.Windows.Forms;
using System.Security.Cryptography;
using BatchPDFPro.SellanexDropDown;
using BatchPDFPro.SellanexGrid;
using BatchPDFPro.SellanexRibbonPages;

namespace TeltaDex
{
    public static class Global
    {
        public static readonly Version CurrentLocalVersion = new Version("1.1.5");
        public const string Vista = "Vista";
        /// <summary>
        /// The width is the primary screen width minus 200 pixels and the height is fixed at 600,
        /// so a 1920-pixel screen gives 1720 by 600. The screen is read once, when the class
        /// initializes.
        /// </summary>
        public static System.Drawing.Size MinimumSizeOfMainForm = new System.Drawing.Size((Screen.PrimaryScreen.Bounds.Width - 200), 600);
        public const string PdfExt = ".pdf";
        public static string LastUsedUserName = string.Empty;
        public static string LastUsedEmailAddress = string.Empty;
        public static string LastUsedMessage = string.Empty;
        public const int ExchangeRateOfSecondToMilliseconds = 1000;
        private const int MainFormHorizontalMargin = 100;
        public const int CommandBarHeight = 100;
        public const string SupportEmail = "support@vendor.example";
        public const string EmailSenderDelegate = "sender@mail.example";
        public const string AppName = "Batch Text to PDF";
        public static string AppNameWithVersionNumber { get { return AppName + " " + CurrentLocalVersion; } }
        public const string PurchaseUrl = "https://vendor.example/buy";
        /// <summary>
        /// This depends on MinimumSizeOfMainForm already being set, and static initializers run in
        /// textual order, so it must stay declared after that field. With a 1920-pixel screen it
        /// gives 1820 by 600.
        /// </summary>
        public static System.Drawing.Size MinimumSizeOfMainFormForTextWatermarkPage =
            new System.Drawing.Size(MinimumSizeOfMainForm.Width + MainFormHorizontalMargin, MinimumSizeOfMainForm.Height);

        private static MainForm _mainWindow;
        internal static MainForm MainWindow
        {
            get
            {
                return _mainWindow;
            }
            set
            {
                // Null assignments are ignored, so once a window is set it can be replaced but
                // never cleared back to null.
                if (value != null)
                {
                    _mainWindow = value;
                }
            }
        }
        internal static SellanexRibbonPage CurrentPage { get { return _mainWindow != null ? MainWindow.CurrentPage : null; } }
        private static CertificateSplitButton _certificate;
        /// <summary>
        /// The one certificate control, shared by the security and sign pages.
        /// </summary>
        internal static CertificateSplitButton Certificate
        {
            get { return _certificate ?? (_certificate = new CertificateSplitButton()); }
        }
        internal static SellanexGrid Grid
        {
            get
            {
                if (_mainWindow != null)
                {
                    return MainWindow.DataGrid;
                }
                return null;
            }
        }
    }
}
