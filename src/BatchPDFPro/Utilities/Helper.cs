/*
 * Gathers the application's shared static helpers: folder paths, file checks and launching, output
 * naming, colour and unit conversion, and pop-up notifications. Several helpers read settings from
 * Global.MainWindow (output folder, name prefix and suffix, overwrite and mirror flags), so they
 * assume the main window already exists. The notification methods form one chain: the public
 * ShowInformation, ShowWarning and ShowError overloads add a default title, ShowNotification
 * optionally delays, and CreateNotificationWindow builds the tooltip into the shared
 * _notificationWindow field. Every window created is also kept in Notifications until
 * HideAllNotifications hides and clears them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows.Forms;
using System.Xml;
using Ai.Control;
using BatchPDFPro.Controls;
using BatchPDFPro.ErrorHandling;
using PdfSharp.Drawing;
using Timer = System.Timers.Timer;
using ToolTip = Ai.Control.ToolTip;
using ZetaLongPaths;
using BatchPDFPro.Properties;

namespace BatchPDFPro.Utilities
{
    public static partial class Helper
    {
        #region Constants

        /// <summary>
        /// Always a carriage return plus line feed, whatever the platform; Enter below is only the
        /// line feed character.
        /// </summary>
        public const string NewLine = "\r\n";
        public const string Space = " ";
        public const string Underscore = "_";

        public const string Tab = "\t";
        public const string FourSpace = "    ";
        public const string Ampersand = "&";
        public const string Semicolon = ";";
        /// <summary>
        /// Char form of Semicolon, for APIs that take a char such as Split.
        /// </summary>
        public const char SemicolonChar = ';';
        public const char Enter = '\n';
        
        public const string Dot = ".";
        public const string Asterisk = "*";

        public const string Slash = "/";
        public const string BackSlash = "\\";
        public const string Colon = ":";

        private const string QuotationMark = "\"";

        public const string FilterSeparator = "|";

        #endregion

        #region Properties
        /// <summary>
        /// The user's documents folder with separators normalised and a trailing separator added by
        /// RegularizeDirectory.
        /// </summary>
        public static string MyDocuments
        {
            get
            {
                return RegularizeDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            }
        }

        private static string TemporaryDir
        {
            get 
            {
                return Path.GetTempPath();
            }
        }

        /// <summary>
        /// Builds a dot-prefixed, dot-separated stamp of year, month, day, hour, minute and second
        /// from local time. Every part after the year is padded to two digits by "D2", so month 3
        /// becomes "03" and minute 7 becomes "07".
        /// </summary>
        public static string TimeStamp
        {
            get
            {
                const string format = "D2";
                DateTime now = DateTime.Now;
                StringBuilder result = new StringBuilder(Dot);
                result.Append(now.Year);
                result.Append(Dot);
                result.Append(now.Month.ToString(format));
                result.Append(Dot);
                result.Append(now.Day.ToString(format));
                result.Append(Dot);
                result.Append(now.Hour.ToString(format));
                result.Append(Dot);
                result.Append(now.Minute.ToString(format));
                result.Append(Dot);
                result.Append(now.Second.ToString(format));

                return result.ToString();
            }
        }

        public static string BuiltInImagesDir
        {
            get
            {
                return ZlpPathHelper.Combine(Application.StartupPath, @"BuiltInImages\");
            }
        }

        /// <summary>
        /// The per-user application data folder plus a fixed subfolder, ending in a separator so
        /// further names can be combined onto it. This getter does not create the folder; the
        /// getters below that combine onto it do create their own subfolders.
        /// </summary>
        public static string RoamingAppDataDirectory
        {
            get
            {
                string appDataDir = AppDataDirectory;
                string batchPdfProDir = "Batch PDF Pro";

                return ZlpPathHelper.Combine(appDataDir, batchPdfProDir + Path.DirectorySeparatorChar);
            }
        }

        public static string AppDataDirectory
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            }
        }

        /// <summary>
        /// Creates the folder on first access, so callers can write into the returned path without
        /// checking it. Creating it also creates the missing parent application folder.
        /// </summary>
        public static string ActionClipsDirectory
        {
            get
            {
                string dir = ZlpPathHelper.Combine(RoamingAppDataDirectory, @"ActionClips\");
                if (!ZlpIOHelper.DirectoryExists(dir))
                {
                    ZlpIOHelper.CreateDirectory(dir);
                }
                return dir;

            }
        }

        public static string RecentWatermarkImagesDir
        {
            get
            {
                string dir = ZlpPathHelper.Combine(RoamingAppDataDirectory, @"RecentWatermarkImages\");
                if (!ZlpIOHelper.DirectoryExists(dir))
                {
                    ZlpIOHelper.CreateDirectory(dir);
                }
                return dir;

            }
        }

        public static string RecentStampImagesDir
        {
            get
            {
                string dir = ZlpPathHelper.Combine(RoamingAppDataDirectory, @"RecentStampImages\");
                if (!ZlpIOHelper.DirectoryExists(dir))
                {
                    ZlpIOHelper.CreateDirectory(dir);
                }
                return dir;

            }
        }

        /// <summary>
        /// String forms of the separator chars, so they can be used with string methods such as
        /// EndsWith.
        /// </summary>
        public static string DirectorySeparator
        {
            get
            {
                return string.Empty + Path.DirectorySeparatorChar;
            }
        }

        public static string AltDirectorySeparator
        {
            get 
            {
                return string.Empty + Path.AltDirectorySeparatorChar;
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Applies the state to the container, all its descendants and, when enabling, its disabled
        /// ancestors.
        /// </summary>
        public static void EnableControl(Control controlContainer, bool enabled)
        {
            EnableControl(controlContainer, enabled, true);
        }

        /// <summary>
        /// Recurses depth first; children always get the two-argument overload, so they change
        /// themselves even when includeSelf is false for the top container.
        /// </summary>
        public static void EnableControl(Control controlContainer, bool enabled, bool includeSelf)
        {
            foreach (Control control in controlContainer.Controls)
            {
                EnableControl(control, enabled);
            }

            // An enabled control inside a disabled parent still looks and acts disabled, so
            // enabling walks upward through disabled ancestors and stops at the first enabled one.
            // The stack turns them on from the outermost down.
            if (enabled)
            {
                Control adjustParent = controlContainer.Parent;
                Stack<Control> parents = new Stack<Control>();
                while (adjustParent != null && !adjustParent.Enabled)
                {
                    parents.Push(adjustParent);
                    adjustParent = adjustParent.Parent;
                }
                while (parents.Count > 0)
                {
                    parents.Pop().Enabled = true;
                }
            }

            if (includeSelf)
            {
                controlContainer.Enabled = enabled;
            }
        }

        /// <summary>
        /// Strips the extension, so "report.pdf" gives "report". Returns null, not the input, when
        /// there is no extension, when the input is null or empty, or when the path cannot be
        /// parsed.
        /// </summary>
        public static string RemoveFileExt(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            try
            {
                string ext = ZlpPathHelper.GetExtension(fileName);
                return string.IsNullOrEmpty(ext) ? null : fileName.Substring(0, fileName.Length - ext.Length);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Treats a file as in use when it cannot be opened for reading. A missing file throws
        /// inside the try and is caught as well, so it also counts as in use.
        /// </summary>
        private static bool IsFileInUse(String file)
        {
            bool inUse = false;

            try
            {
                if (!IoUtils.FileExists(file))
                {
                    throw new FileNotFoundException(file + " could not be found!");
                }

                using (IoUtils.OpenRead(file))
                {
                }
            }
            catch
            {
                inUse = true;
            }

            return inUse;
        }

        /// <summary>
        /// Turns alternate separators into the main one and ensures a trailing separator, so
        /// "out/sub" becomes "out\sub\" on Windows. Null or empty input gives an empty string.
        /// </summary>
        private static string RegularizeDirectory(string directory)
        {
            if (string.IsNullOrEmpty(directory))
            {
                return string.Empty;
            }

            directory = directory.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);

            if (!directory.EndsWith(DirectorySeparator))
            {
                directory += DirectorySeparator;
            }

            return directory;
        }

        public static string GenerateGuid()
        {
            return System.Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Returns a unique name in the temp folder without creating the file. A missing leading
        /// dot is added, so "pdf" and ".pdf" both give a GUID name ending in ".pdf"; a null or
        /// empty extension gives no extension.
        /// </summary>
        public static string GetTemporaryFile(string ext)
        {
            string fileName = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(ext))
                {
                    ext = string.Empty;
                }
                else if (!ext.StartsWith(Dot))
                {
                    ext = Dot + ext;
                }

                fileName = TemporaryDir + GenerateGuid() + ext;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            return fileName;
        }

        /// <summary>
        /// Launches the file with its associated program only when it exists and can be opened for
        /// reading. It returns false in every other case, including when the launch throws.
        /// </summary>
        public static bool StartFile(string fileName)
        {
            try
            {
                if (IoUtils.FileExists(fileName) && !IsFileInUse(fileName))
                {
                    Process.Start(fileName);
                    return true;
		        }
            }
            catch 
            {
                return false;
            }

            return false;
        }

        public static bool StartFileWithArguments(string fileName, string arguments)
        {
            try
            {
                if (IoUtils.FileExists(fileName) && !IsFileInUse(fileName))
                {
                    Process.Start(fileName, arguments);
                    return true;
                }
            }
            catch 
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Shows the app-starting cursor while the shell opens the address. Any launch failure is
        /// swallowed, and the finally block always restores the arrow cursor.
        /// </summary>
        public static void OpenUrl(string url)
        {
            try
            {
                Cursor.Current = Cursors.AppStarting;
                Process.Start(url);
            }
            catch (Exception)
            {
            }
            finally
            {
                Cursor.Current = Cursors.Arrow;
            }
        }

        public static void OpenDirectory(string dir)
        {
            if (ZlpIOHelper.DirectoryExists(dir))
            {
                // Quoted so that a path containing spaces reaches the shell as one argument.
                Process.Start(QuoteString(dir));
            }
        }

        /// <summary>
        /// Forces a full collection of all generations and then blocks until pending finalizers
        /// have run.
        /// </summary>
        public static void CollectGarbage()
        {
            GC.Collect(2);
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Checks existence first so a missing file reports NotExist; IsFileInUse alone would
        /// report it as InUse.
        /// </summary>
        public static FileStatus CheckFileStatus(string fileName)
        {
            if (!IoUtils.FileExists(fileName))
            {
                return FileStatus.NotExist;
            }

            if (IsFileInUse(fileName))
            {
                return FileStatus.InUse;
            }

            return FileStatus.Normal;
        }

        private static bool CheckExistsAndAccessible(string fileName)
        {
            return CheckFileStatus(fileName) == FileStatus.Normal;
        }

        public static void DeleteFile(string path)
        {
            if (IoUtils.FileExists(path))
                ZlpIOHelper.DeleteFile(path);
        }

        /// <summary>
        /// Throws FileAccessFailed unless the file exists and can be opened for reading.
        /// </summary>
        public static void VerifyFile(string filePath)
        {
            if (!CheckExistsAndAccessible(filePath))
            {
                throw new FileAccessFailed(filePath);
            }
        }

        /// <summary>
        /// Serialises VerifyItem's choice of a free output name and its reservation, so two threads
        /// cannot pick the same name.
        /// </summary>
        private static object locker = new object();

        /// <summary>
        /// Checks the source, then rewrites destination with the window's prefix and suffix and,
        /// unless overwriting is allowed, makes it unique. For example, with prefix "x_", no suffix
        /// and destination "out\a.pdf", the result is "out\x_a.pdf". If that exists it becomes
        /// "out\x_a - 01.pdf", then " - 02" and so on. A null or empty destination is left
        /// unchanged after the source check.
        /// </summary>
        public static void VerifyItem(string source, ref string destination)
        {
            VerifyFile(source);

            if (string.IsNullOrEmpty(destination))
            {
                return;
            }

            int fileIndexSurfix = 1;

            string dir = ZlpPathHelper.GetDirectoryNameFromFilePath(destination);
            string fileName = ZlpPathHelper.GetFileNameWithoutExtension(destination);
            String ext = ZlpPathHelper.GetExtension(destination);

            lock (locker)
            {
                string name = Global.MainWindow.FileNamePrefix + fileName + Global.MainWindow.FileNameSuffix + ext;
                destination = ZlpPathHelper.Combine(dir, name);

                if (Global.MainWindow.OverwriteExistingFile)
                {
                    return;
                }

                // Each attempt is rebuilt from the base name, so the counters replace one another
                // rather than piling up; "{0:00}" pads them to two digits until 99.
                while (IoUtils.FileExists(destination))
                {
                    string formattedFileIndexSurfix = string.Format("{0:00}", fileIndexSurfix);
                    destination = ZlpPathHelper.Combine(dir, Global.MainWindow.FileNamePrefix + fileName + Global.MainWindow.FileNameSuffix + Space + "-" + Space + formattedFileIndexSurfix + ext);
                    fileIndexSurfix++;
                }

                // Creates an empty file to reserve the chosen name before the lock is released;
                // the caller later writes over it.
                IoUtils.CreateFile(destination).Close();
            }
        }

        /// <summary>
        /// Returns a new document that already holds a version 1.0, UTF-8 declaration, so callers
        /// append only the root element.
        /// </summary>
        public static XmlDocument CreateXmlDocument()
        {
            XmlDocument doc = new XmlDocument();
            XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
            doc.AppendChild(dec);

            return doc;
        }

        
        /// <summary>
        /// Wraps the text in double quotes; null is returned unchanged.
        /// </summary>
        public static string QuoteString(string str)
        {
            if (str != null)
                str = QuotationMark + str + QuotationMark;
            return str;
        }

        /// <summary>
        /// Lists the files in the top folder only that match each wildcard of the format, or every
        /// file when fmt is null. It throws ArgumentException for a null, empty or missing folder.
        /// </summary>
        public static IEnumerable<ZlpFileInfo> FindFilesInDirectory(string dir, FileFormat fmt)
        {
            if (string.IsNullOrEmpty(dir) || !ZlpIOHelper.DirectoryExists(dir))
            {
                throw new ArgumentException("Invalid directory specified");
            }

            Collection<string> wildcards = new Collection<string>();
            if (fmt == null)
            {
                wildcards.Add("*.*");
            }
            else
            {
                wildcards = fmt.Wildcards;
            }
            List<ZlpFileInfo> outFiles = new List<ZlpFileInfo>();

            ZlpDirectoryInfo dirInfo = new ZlpDirectoryInfo(dir);
            foreach (string wildcard in wildcards)
            {

                outFiles.AddRange(dirInfo.GetFiles(wildcard));
            }
            return outFiles.ToArray();
        }

        /// <summary>
        /// For example, Math.PI radians gives 180.
        /// </summary>
        public static double RadiansToDegrees(double radians)
        {
            return radians * (180 / Math.PI);
        }

        /// <summary>
        /// Adds the offsets to the current position and size, so negative offsets move left or up
        /// and shrink. Layout is suspended so both changes are applied in one pass.
        /// </summary>
        public static void AdjustSizeAndLocationByOffset(Control control, int horizontalLocationOffset, int widthOffset, int verticalLocationOffset, int heightOffset)
        {
            if (control == null)
            {
                return;
            }

            control.SuspendLayout();
            control.Location = new Point(control.Left + horizontalLocationOffset, control.Top + verticalLocationOffset);
            control.Size = new Size(control.Size.Width + widthOffset, control.Size.Height + heightOffset);
            control.ResumeLayout(true);
        }

        /// <summary>
        /// True only for a non-empty string whose characters all pass char.IsNumber. "12" passes,
        /// but "-1" and "1.5" fail because the sign and the point are not numbers.
        /// </summary>
        public static bool IsNumeric(string str)
	    {
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }

            foreach (char ch in str)
            {
                if (!char.IsNumber(ch))
                {
                    return false;
                }
            }

            return true;
        }
        
        public enum NotificationIcon { Information, Warning, Error, DefaultStyle = Information }

        /// <summary>
        /// Any unlisted value falls to the default branch and gets the information image.
        /// </summary>
        private static Bitmap GetNotificationImage(NotificationIcon icon)
        {
            switch (icon)
            {
                default:
                case NotificationIcon.Information:
                    return Resources.Information;
                case NotificationIcon.Warning:
                    return Resources.Warning;
                case NotificationIcon.Error:
                    return Resources.Error;
            }
        }

        /// <summary>
        /// The display time grows by 50 ms per character, plus 2000 ms when a click callback is
        /// given, and is clamped between 5000 and 12000 ms. For example, 60 characters give 3000
        /// ms, raised to 5000. 200 characters with a callback give 12000 ms. 300 characters give
        /// 15000 ms, cut to 12000.
        /// </summary>
        private static void CreateNotificationWindow(string title, string text, NotificationIcon icon, MethodInvoker messageClickEventCallback)
        {
            int autoCloseTime = 5000;
            int maximumCloseTime = 12000;
            const int stayTimePerCharacter = 50;
            const int extraStayTimeForUserToClick = 2000;

            int identifiedStayTime = text.Length * stayTimePerCharacter;
            if (messageClickEventCallback != null)
            {
                identifiedStayTime += extraStayTimeForUserToClick;
            }

            autoCloseTime = Math.Min(maximumCloseTime, Math.Max(autoCloseTime, identifiedStayTime));
            // A new tooltip is made for each message and stored in the shared field that
            // ShowNotification shows right after this call.
            _notificationWindow = new ToolTip();

            Form form = Global.MainWindow;
            _notificationWindow.AutoClose = autoCloseTime;
            _notificationWindow.SetToolTipTitle(form, title);
            _notificationWindow.SetToolTip(form, text);
            _notificationWindow.SetToolTipImage(form, GetNotificationImage(icon));
            if (messageClickEventCallback != null)
            {
                _notificationWindow.Click += delegate(object sender, EventArgs e)
                                                {
                                                    messageClickEventCallback.Invoke();
                                                };
            }

            Notifications.Add(_notificationWindow);
        }

        /// <summary>
        /// The bottom-right corner of the primary screen's working area, converted to the main
        /// window's client coordinates because the tooltip is shown relative to that window.
        /// </summary>
        private static Point DefaultNotificationWindowLocation
        {
            get
            {
                Rectangle r = Screen.PrimaryScreen.WorkingArea;
                return Global.MainWindow.PointToClient(new Point(r.Right, r.Bottom));
            }
        }

        private static void ShowNotification(string title, string text, NotificationIcon icon, MethodInvoker messageClickEventCallback, Point location)
        {
            // Empty or null text shows nothing and creates no window.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            CreateNotificationWindow(title, text, icon, messageClickEventCallback);
            _notificationWindow.show(Global.MainWindow, location);
        }
        
        private static void ShowNotification(string title, string text, NotificationIcon icon, MethodInvoker messageClickEventCallback)
        {
            ShowNotification(title, text, icon, messageClickEventCallback, DefaultNotificationWindowLocation);
        }

        /// <summary>
        /// The delay is in seconds, and zero or less shows the message at once.
        /// </summary>
        private static void ShowNotification(string title, string text, NotificationIcon icon, MethodInvoker messageClickEventCallback, int delay)
        {
            if (delay <= 0)
            {
                ShowNotification(title, text, icon, messageClickEventCallback);
                return;
            }

            // System.Timers.Timer raises Elapsed on a pool thread, so the handler stops the timer
            // to fire once and marshals the show onto the main window's thread through
            // ActOnControl.
            Timer timer = new Timer{Interval = delay * 1000};
            timer.Elapsed += delegate(object sender, ElapsedEventArgs e)
                                  {
                                      timer.Stop();
                                      timer.Enabled = false;
                                      ActOnControl(Global.MainWindow,
                                                   delegate
                                                       {
                                                           ShowNotification(title, text, icon, messageClickEventCallback);
                                                       });
                                  };
            timer.Enabled = true;
            timer.Start();
        }

        /// <summary>
        /// Every window created by CreateNotificationWindow is added here; only
        /// HideAllNotifications removes entries.
        /// </summary>
        static readonly List<ToolTip> Notifications = new List<ToolTip>();

        /// <summary>
        /// Hides each window at once, skipping the animation, then forgets them all.
        /// </summary>
        public static void HideAllNotifications()
        {
            foreach (ToolTip notification in Notifications)
                notification.hideWithoutAnimation();
            Notifications.Clear();
        }

        private static void ShowInformation(string title, string text, MethodInvoker messageClickEventCallback)
        {
            ShowNotification(title, text, NotificationIcon.Information, messageClickEventCallback);
        }

        private static void ShowInformation(string title, string text, MethodInvoker messageClickEventCallback, int delay)
        {
            ShowNotification(title, text, NotificationIcon.Information, messageClickEventCallback, delay);
        }

        /// <summary>
        /// The public overloads add the default title from resources; the ones without a callback
        /// pass null, so the message cannot be clicked and gets no extra stay time.
        /// </summary>
        public static void ShowInformation(string text, MethodInvoker messageClickEventCallback)
        {
            ShowInformation(Properties.Resources.DefaultInformationNotificationTitle, text, messageClickEventCallback);
        }

        public static void ShowInformation(string text, MethodInvoker messageClickEventCallback, int delay)
        {
            ShowInformation(Properties.Resources.DefaultInformationNotificationTitle, text, messageClickEventCallback, delay);
        }

        public static void ShowInformation(string text)
        {
            ShowInformation(text, null);
        }

        public static void ShowInformation(string text, int delay)
        {
            ShowInformation(text, null, delay);
        }

        private static void ShowWarning(string title, string text, MethodInvoker messageClickEventCallback)
        {
            ShowNotification(title, text, NotificationIcon.Warning, messageClickEventCallback);
        }

        private static void ShowWarning(string title, string text, MethodInvoker messageClickEventCallback, int delay)
        {
            ShowNotification(title, text, NotificationIcon.Warning, messageClickEventCallback, delay);
        }

        public static void ShowWarning(string text, MethodInvoker messageClickEventCallback)
        {
            ShowWarning(Properties.Resources.DefaultWarningNotificationTitle, text, messageClickEventCallback);
        }

        public static void ShowWarning(string text, MethodInvoker messageClickEventCallback, int delay)
        {
            ShowWarning(Properties.Resources.DefaultWarningNotificationTitle, text, messageClickEventCallback, delay);
        }

        public static void ShowWarning(string text)
        {
            ShowWarning(text, null);
        }

        public static void ShowWarning(string text, int delay)
        {
            ShowWarning(text, null, delay);
        }

        private static void ShowError(string title, string text, MethodInvoker messageClickEventCallback)
        {
            ShowNotification(title, text, NotificationIcon.Error, messageClickEventCallback);
        }

        private static void ShowError(string title, string text, MethodInvoker messageClickEventCallback, int delay)
        {
            ShowNotification(title, text, NotificationIcon.Error, messageClickEventCallback, delay);
        }

        public static void ShowError(string text, MethodInvoker messageClickEventCallback)
        {
            ShowError(Properties.Resources.DefaultErrorNotificationTitle, text, messageClickEventCallback);
        }

        public static void ShowError(string text, MethodInvoker messageClickEventCallback, int delay)
        {
            ShowError(Properties.Resources.DefaultErrorNotificationTitle, text, messageClickEventCallback, delay);
        }

        public static void ShowError(string text)
        {
            ShowError(text, null);
        }

        public static void ShowError(string text, int delay)
        {
            ShowError(text, null, delay);
        }

        /// <summary>
        /// Returns the size text of the image, such as "{Width=100, Height=50}".
        /// </summary>
        public static string GetImageInfo(Image img)
        {
            return img.Size.ToString();
        }
        
        /// <summary>
        /// Returns the first style the family supports, trying Regular, Bold, Italic, Strikeout and
        /// Underline in that order. It throws ArgumentException when none is available.
        /// </summary>
        public static XFontStyle GetAvailableFontStyle(FontFamily fontFamily)
        {
            if (fontFamily.IsStyleAvailable(FontStyle.Regular))
            {
                return XFontStyle.Regular;
            }
            else
            {
                if (fontFamily.IsStyleAvailable(FontStyle.Bold))
                {
                    return XFontStyle.Bold;
                }
                else
                {
                    if (fontFamily.IsStyleAvailable(FontStyle.Italic))
                    {
                        return XFontStyle.Italic;
                    }
                    else
                    {
                        if (fontFamily.IsStyleAvailable(FontStyle.Strikeout))
                        {
                            return XFontStyle.Strikeout;
                        }
                        else
                        {
                            if (fontFamily.IsStyleAvailable(FontStyle.Underline))
                            {
                                return XFontStyle.Underline;
                            }
                            else
                            {
                                throw new ArgumentException();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Formats as hexadecimal padded to width two with spaces, then turns the spaces into
        /// zeros, so 10 gives " A" and then "0A". Values above 255 give more than two digits.
        /// </summary>
        private static string ByteToHexString(uint b)
        {
            return string.Format("{0, 2:X}", b).Replace(" ", "0");
        }

        private static byte HexStringToByte(string byteStr)
        {
            return byte.Parse(byteStr, System.Globalization.NumberStyles.HexNumber);
        }
        
        public static string XColorToString(XColor color)
        {
            return RGBToString(color.R, color.G, color.B);
        }
        
        /// <summary>
        /// For example, 255, 0 and 10 give "#FF000A".
        /// </summary>
        public static string RGBToString(uint r, uint g, uint b)
        {
            return "#" + ByteToHexString(r) + ByteToHexString(g) + ByteToHexString(b);
        }
        
        /// <summary>
        /// Skips the first character and reads three two-digit hex pairs, so "#FF000A" gives R 255,
        /// G 0 and B 10 with alpha fully opaque. A string shorter than seven characters makes
        /// Substring throw.
        /// </summary>
        public static XColor StringToXColor(string colorString)
        {
            XColor color = new XColor { A = 1.0 };

            int offset = 1;
            string rByteStr = colorString.Substring(offset, 2);
            color.R = Helper.HexStringToByte(rByteStr);
            offset += 2;

            string gByteStr = colorString.Substring(offset, 2);
            color.G = Helper.HexStringToByte(gByteStr);
            offset += 2;

            string bByteStr = colorString.Substring(offset, 2);
            color.B = Helper.HexStringToByte(bByteStr);

            return color;
        }

        /// <summary>
        /// Shows the exception text in a separate error form owned by the main window, without
        /// blocking.
        /// </summary>
        public static void ShowError(SellanexException exception)
        {
            ErrorMessageForm form = new ErrorMessageForm(exception.ToString());
            form.Show(Global.MainWindow);
        }
        
        /// <summary>
        /// Opens the purchase address through OpenUrl and reports any exception that reaches here
        /// through the main window's error display.
        /// </summary>
        public static void BuyNow()
        {
            try
            {
                Helper.OpenUrl(Global.PurchaseUrl);
            }
            catch (Exception ex)
            {
                Global.MainWindow.ShowError(new SellanexException(ex.Message));
            }
        }

        /// <summary>
        /// IgnoreCase lets the A-Z ranges match lower case too, and the top-level part must be 2 to
        /// 4 letters. IsMatch looks for a match anywhere in the value, so a valid address inside
        /// longer text also passes.
        /// </summary>
        private static readonly Regex EmailAddrValidator =
            new Regex(@"\b[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,4}\b", (RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant));

        public static bool IsValidEmailAddress(string value)
        {
            return !string.IsNullOrEmpty(value) && EmailAddrValidator.IsMatch(value);
        }

        /// <summary>
        /// Converts inches to points at 72 points per inch, so 1.5 inches gives 108.
        /// </summary>
        public static float InchToPoints(float inch)
        {
            return 72F * inch;
        }

        /// <summary>
        /// Reads the whole file into memory first, so the image does not keep a read handle open on
        /// the file.
        /// </summary>
        public static Image ImageFromFile(string fileName)
        {
            return Image.FromStream(new System.IO.MemoryStream(IoUtils.ReadAllBytes(fileName)));
        }

        /// <summary>
        /// Runs the action on the control's thread. Invoke blocks the caller until the action has
        /// finished, and on the owning thread the action runs directly.
        /// </summary>
        public static void ActOnControl(Control control, MethodInvoker action)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(action);
                return;
            }

            action.Invoke();
        }
        
        /// <summary>
        /// Only activation has an effect: the grid shows its buttons and the window title becomes
        /// the name with version. False does nothing.
        /// </summary>
        public static void ActOnActivated(bool activated)
        {
            if (activated)
            {
                Global.Grid.ShowButtons();
                Global.MainWindow.Text = Global.AppNameWithVersionNumber;
            }
        }

        /// <summary>
        /// Trims the name and then rejects it if any character is invalid in a file name. A path
        /// containing separators therefore fails.
        /// </summary>
        public static bool IsValidFilename(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            fileName = fileName.Trim();
            return fileName.IndexOfAny(Path.GetInvalidFileNameChars()) == -1;
        }

        /// <summary>
        /// Maps the location from the parent's coordinates to screen coordinates and then to the
        /// form's client area. A control without a parent returns its own location.
        /// </summary>
        public static Point GetLocationRelativeToForm(Control control)
        {
            if (control.Parent == null)
            {
                return control.Location;
            }
            return control.FindForm().PointToClient(control.Parent.PointToScreen(control.Location));
        }

        /// <summary>
        /// Throws ArgumentNullException without a parameter name. For value types the check never
        /// fires.
        /// </summary>
        public static void CheckParameterNotNull<T>(T para)
        {
            if (para == null)
            {
                throw new ArgumentNullException();
            }
        }
        
        /// <summary>
        /// Returns the chosen output folder with a trailing separator. In mirror mode, the file's
        /// path below its recorded root folder is added and created. For example, output "out",
        /// root "in" and file "in\sub\a.pdf" give "out\sub\". A file directly in its root, or with
        /// no recorded root, gets the output folder itself.
        /// </summary>
        public static string GetOutputFolder(string filePath)
        {
            string outputFolder = Global.MainWindow.OutputFolder;
            outputFolder = RegularizeDirectory(outputFolder);

            if (Global.MainWindow.MirrorFolderStructure)
            {
                string rootFolderOfTheFile = RootFolderTable.GetRootFolder(filePath);

                if (!string.IsNullOrEmpty(rootFolderOfTheFile))
                {
                    string dirOfTheFile = RegularizeDirectory(ZlpPathHelper.GetDirectoryNameFromFilePath(filePath));
                    rootFolderOfTheFile = RegularizeDirectory(rootFolderOfTheFile);

                    string subDir = dirOfTheFile.Substring(rootFolderOfTheFile.Length);
                    if (!string.IsNullOrEmpty(subDir))
                    {
                        subDir = RegularizeDirectory(subDir);
                        outputFolder = ZlpPathHelper.Combine(outputFolder, subDir);
                        if (!ZlpIOHelper.DirectoryExists(outputFolder))
                        {
                            ZlpIOHelper.CreateDirectory(outputFolder);
                        }
                    }

                }
            }
            return outputFolder;
        }

        /// <summary>
        /// Unlike IsValidFilename above, this checks a path: it must parse and have both a folder
        /// and a non-empty name. Any parsing exception gives false.
        /// </summary>
        public static bool IsValidFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            try
            {
                ZlpFileInfo info = new ZlpFileInfo(fileName);

                return info != null && info.Directory != null && !string.IsNullOrEmpty(info.Name);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns "1" to "9" for indexes in that range and an empty string for any other value.
        /// </summary>
        public static string GetIndexNo(int index)
        {
            if (index < 1 || index > 9)
            {
                return string.Empty;
            }
            return index.ToString();
        }


        #endregion
    }
}
