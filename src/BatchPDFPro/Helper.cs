namespace BatchPDFPro.Utilities {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Diagnostics;
    using System.Windows.Forms;
    using System.Reflection;
    using System.Globalization;
    using System.Security.Cryptography;

    using PdfSharpCore;
    using PdfSharpCore.Pdf;
    using PdfSharpCore.Drawing;

    using System.Xml;
    using ZetaLongPaths;
    using TeltaDex;
    using BatchPDFPro.ErrorHandling;

    public static class Helper {
        public const string NewLine = "\r\n";
        public const string Space = " ";
        public const string Underscore = "_";
        public const string Tab = "\t";
        public const string FourSpace = "    ";
        public const string Ampersand = "&";
        public const string Semicolon = ";";
        public const char SemicolonChar = ';';
        public const char Enter = '\n';
        private static readonly Regex EmailAddrValidator = new Regex(@"\b[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,4}\b", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        public const string Dot = ".";
        public const string Asterisk = "*";
        public const string Slash = "/";
        public const string BackSlash = @"\";
        public const string Colon = ":";
        private const string QuotationMark = "\"";
        public const string FilterSeparator = "|";
        private const int MinimumStayTime = 5000;
        private const int MaximumStayTime = 12000;
        private const int StayTimePerCharacter = 50;
        private const int ExtraStayTimeForUserToClick = 2000;

        public static string MyDocuments {
            get { return RegularizeDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)); }
        }

        private static string TemporaryDir {
            get { return Path.GetTempPath(); }
        }

        public static string TimeStamp {
            get {
                string iFormat = "D2";
                DateTime iLocalDate = DateTime.Now;
                StringBuilder sb = new StringBuilder(".");
                sb.Append(iLocalDate.Year);
                sb.Append(".");
                sb.Append(iLocalDate.Month.ToString(iFormat));
                sb.Append(".");
                sb.Append(iLocalDate.Day.ToString(iFormat));
                sb.Append(".");
                sb.Append(iLocalDate.Hour.ToString(iFormat));
                sb.Append(".");
                sb.Append(iLocalDate.Minute.ToString(iFormat));
                sb.Append(".");
                sb.Append(iLocalDate.Second.ToString(iFormat));
                return sb.ToString();
            }  
        }

        public static string BuiltInImagesDir {
            get { return ZlpPathHelper.Combine(Application.StartupPath, "BuiltInImages\\"); }
        }

        public static string RoamingAppDataDirectory {
            get { return ZlpPathHelper.Combine(AppDataDirectory, "Batch PDF Pro" + Path.DirectorySeparatorChar); }
        }

        public static string AppDataDirectory {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            }
        }

        public static string ActionClipsDirectory {
            get {
                var dir = ZlpPathHelper.Combine(RoamingAppDataDirectory, "ActionClips" + Path.DirectorySeparatorChar);
                if (!ZlpIOHelper.DirectoryExists(dir)) {
                    ZlpIOHelper.CreateDirectory(dir);
                }
                return dir;
            }
        }


        public static string RecentWatermarkImagesDir {
            get {
                var dir = ZlpPathHelper.Combine(RoamingAppDataDirectory, "RecentWatermarkImages" + Path.DirectorySeparatorChar);
                if (!ZlpIOHelper.DirectoryExists(dir)) {
                    ZlpIOHelper.CreateDirectory(dir);
                }
                return dir;
            }
        }

        public static string RecentStampImagesDir {
            get {
                var dir = ZlpPathHelper.Combine(RoamingAppDataDirectory, "RecentStampImages" + Path.DirectorySeparatorChar);
                if (!ZlpIOHelper.DirectoryExists(dir)) {
                    ZlpIOHelper.CreateDirectory(dir);
                }
                return dir;
            }
        }

        public static string DirectorySeparator {
            get { return string.Empty + Path.DirectorySeparatorChar; }
        }
        
        public static string AltDirectorySeparator {
            get { return string.Empty + Path.AltDirectorySeparatorChar; }
        }

        public static void EnableControl(Control controlContainer, bool enabled) {
            EnableControl(controlContainer, enabled, true);
        }

        public static void EnableControl(Control controlContainer, bool enabled, bool includeSelf) {
            foreach (Control child in controlContainer.Controls) {
                EnableControl(child, enabled, true);
            }
            if (enabled) {
                Control parent = controlContainer.Parent;
                Stack<Control> ParentStack = new Stack<Control>();

                while (parent != null && !parent.Enabled) {
                    ParentStack.Push(parent);
                    parent = parent.Parent;
                }

                while (ParentStack.Count > 0) {
                    Control control = ParentStack.Pop();
                    control.Enabled = true;
                }
            }
            if (includeSelf) {
                controlContainer.Enabled = enabled;
            }
        }       

        public static string RemoveFileExt(string fileName) {
            if (string.IsNullOrEmpty(fileName)) return null;
            try {
                string ext = ZlpPathHelper.GetExtension(fileName);
                return (string.IsNullOrEmpty(ext)) ?
                  null : fileName.Substring(0, (fileName.Length - ext.Length));
            } catch {
                return null;
            }
        }

        /// <summary>
        /// 判断文件是否已经被使用。
        /// </summary>
        /// <param name="file">文件路径。</param>
        /// <returns>如果文件已经被使用，返回true，否则返回false。</returns>
        private static bool IsFileInUse(string file) {
            bool fileInUse = false;
            try {
                if (!IoUtils.FileExists(file))
                    throw new FileNotFoundException(file + " could not be found!");
                using (IoUtils.OpenRead(file)) { }
            } catch {
                fileInUse = true;
            }
            return fileInUse;
        }

        private static string RegularizeDirectory(string directory) {
            if (string.IsNullOrEmpty(directory))
                return string.Empty;
            directory = directory.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
            if (!directory.EndsWith(DirectorySeparator))
                directory += DirectorySeparator;
            return directory;
        }

        public static string GenerateGuid() {
            return Guid.NewGuid().ToString();
        }

        public static string GetTemporaryFile(string ext) {
            string filePath = string.Empty;
            try {
                if (string.IsNullOrEmpty(ext))
                    ext = string.Empty;
                else if(!ext.StartsWith(Dot)) {
                    ext = Dot + ext;
                }
                filePath = TemporaryDir + GenerateGuid() + ext;
            } catch(Exception exp) {
                Console.WriteLine(exp.Message);
            }
            return filePath;
        }

        /// <summary>
        /// 通过调用特定的操作系统服务使用文件关联启动文件。 
        /// </summary>
        /// <param name="fileName">文件的路径名；文件应是以本机系统上已关联的文件扩展名结束的可执行格式之一。</param>
        /// <returns>如果文件没被占用，则启动文件，返回true，否则返回false。</returns>
        public static bool StartFile(string fileName) {
            try {
                if (IoUtils.FileExists(fileName) && !IsFileInUse(fileName)) {
                    Process.Start(fileName);
                    return true;
                }
            } catch {
                return false;
            }
            return false;
        }

        public static bool StartFileWithArguments(string fileName, string arguments) {
            try {
                if (IoUtils.FileExists(fileName) && !IsFileInUse(fileName)) {
                    Process.Start(fileName, arguments);
                    return true;
                }
            } catch {
                return false;
            }
            return false;
        }

        public static void OpenUrl(string url) {
            try {
                Cursor.Current = Cursors.AppStarting;
                Process.Start(url);
            } catch(Exception) {
            } finally {
                Cursor.Current = Cursors.Arrow;
            }
        }

        public static void OpenDirectory(string dir) {
            if(ZlpIOHelper.DirectoryExists(dir)) {
                Process.Start(QuoteString(dir));
            }
        }

        public static void CollectGarbage() {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// 验证文件当前的状态
        /// </summary>
        /// <param name="fileName">要验证的文件名</param>
        public static FileStatus CheckFileStatus(string fileName) {
            if (!IoUtils.FileExists(fileName)) {
                return FileStatus.NotExist;
            }
            if (!IsFileInUse(fileName)) {
                return FileStatus.Normal;
            }
            return FileStatus.InUse;
        }

        /// <summary>
        /// 检查文件是否存在并且是可以被操作的。
        /// </summary>
        /// <param name="fileName">要检查的文件名</param>
        private static bool CheckExistsAndAccessible(string fileName) {
            return CheckFileStatus(fileName) == FileStatus.Normal;
        }

        /// <summary>
        /// 删除文件系统中的某一文件，如果该文件不存在，不删除，且不会抛出异常。
        /// </summary>
        public static void DeleteFile(string path) {
            if (IoUtils.FileExists(path)) {
                ZlpIOHelper.DeleteFile(path);
            }
        }

        /// <summary>
        /// 验证某一路径对应的文件是否存在并且是否可以操作，如果验证不通过会抛出FileAccessFailed异常。
        /// </summary>
        /// <param name="filePath">要验证的文件路径。</param>
        public static void VerifyFile(string filePath) {
            if(!CheckExistsAndAccessible(filePath)) {
                throw new FileAccessFailed(filePath);
            }
        }

        private static object locker = new object();
        /// <summary>
        /// 检查给定的路径是否正确，如果所指定的目录不存在，会建立相关路径；
        /// 如果新文件名已经存在，会修改文件名，保证新指定的文件不会覆盖已存在文件。
        /// </summary>
        public static void VerifyItem(string source, ref string destination) {
            VerifyFile(source);
            if (string.IsNullOrEmpty(destination)) {
                return;
            }
            int i = 1;
            string path = ZlpPathHelper.GetDirectoryNameFromFilePath(destination);
            string fileName = ZlpPathHelper.GetFileNameWithoutExtension(destination);
            string ext = ZlpPathHelper.GetExtension(destination);
            lock(locker) {
                string text = Global.MainWindow.FileNamePrefix + fileName + Global.MainWindow.FileNameSuffix + ext;
                destination = ZlpPathHelper.Combine(path, text);
                string fileAdr = RemoveFileExt(destination);
                if (Global.MainWindow.OverwriteExistingFile) {
                    return;
                }
                while (IoUtils.FileExists(destination)) {
                    string index = string.Format("{0:00}", i);
                    destination = fileAdr + " - " + index + ext;
                    i++;
                }
                var file = IoUtils.CreateFile(destination);
                file.Close();
            }
        }

        public static XmlDocument CreateXmlDocument() {
            var xmlDoc = new XmlDocument();
            var xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            xmlDoc.AppendChild(xmldecl);
            return xmlDoc;
        }

        public static string QuoteString(string str) {
            if(str != null) {
                str = "\"" + str + "\"";
            }
            return str;
        }

        public static IEnumerable<ZlpFileInfo> FindFilesInDirectory(string dir, FileFormat fmt) {
            if(string.IsNullOrEmpty(dir) || !ZlpIOHelper.DirectoryExists(dir)) {
                throw new ArgumentException("Invalid directory specified");
            }
            Collection<string> wildcards = new Collection<string>();
            if(fmt == null) {
                wildcards.Add("*.*");
            } else {
                wildcards = fmt.Wildcards;
            }
            List<ZlpFileInfo> files = new List<ZlpFileInfo>();
            ZlpDirectoryInfo d = new ZlpDirectoryInfo(dir);
            foreach(var wildcard in wildcards) {
                files.AddRange(d.GetFiles(wildcard));
            }
            return files.ToArray();
        }

        public static double RadiansToDegrees(double radians) {
            return (radians * (180.0 / System.Math.PI));
        }


        /// <summary>
        /// 调整控件的位置和长宽。
        /// </summary>
        /// <param name="control">被调整位置和长宽的控件对象。</param>
        /// <param name="horizontalLocationOffset">水平方向位置的调整量。</param>
        /// <param name="widthOffset">控件长度的调整量。</param>
        /// <param name="verticalLocationOffset">垂直方向位置的调整量。</param>
        /// <param name="heightOffset">控件高度的调整量。</param>
        public static void AdjustSizeAndLocationByOffset(Control control, int horizontalLocationOffset, int widthOffset, int verticalLocationOffset, int heightOffset) {
            if (control == null) return;

            control.SuspendLayout();
            control.Location = new Point(control.Left + horizontalLocationOffset, control.Top + verticalLocationOffset);
            control.Size = new Size(control.Size.Width + widthOffset, control.Size.Height + heightOffset);
            control.ResumeLayout(true);
        }

        public static bool IsNumeric(string str) {
            if (string.IsNullOrEmpty(str)) return false;
            foreach (char ch in str) {
                if (!char.IsNumber(ch)) return false;
            }
            return true;
        }

        #region 提醒窗口

        private static Ai.Control.ToolTip _notificationWindow = null;

        private static readonly List<Ai.Control.ToolTip> Notifications = new List<Ai.Control.ToolTip>();

        private static Bitmap GetNotificationImage(NotificationIcon icon) {
            switch (icon) {
                case NotificationIcon.Information:
                    return Properties.Resources.Information;
                case NotificationIcon.Warning:
                    return Properties.Resources.Warning;
                case NotificationIcon.Error:
                    return Properties.Resources.Error;
                default:
                    return Properties.Resources.Information;
            }
        }

        private static void CreateNotificationWindow(string title, string text, NotificationIcon icon, MethodInvoker messageClickEventCallback) {
            int autoClose = text.Length * StayTimePerCharacter;
            if (messageClickEventCallback != null) {
                autoClose += ExtraStayTimeForUserToClick;
            }
            autoClose = Math.Min(MaximumStayTime, Math.Max(MinimumStayTime, autoClose));
            _notificationWindow = new Ai.Control.ToolTip();
            MainForm mainWindow = Global.MainWindow;
            _notificationWindow.AutoClose = autoClose;
            _notificationWindow.SetToolTipTitle(mainWindow, title);
            _notificationWindow.SetToolTip(mainWindow, text);
            _notificationWindow.SetToolTipImage(mainWindow, GetNotificationImage(icon));
            if (messageClickEventCallback != null) {
                _notificationWindow.Click += (sender, e) => messageClickEventCallback();
            }
            Notifications.Add(_notificationWindow);
        }

        private static Point DefaultNotificationWindowLocation {
            get {
                Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
                return Global.MainWindow.PointToClient(new Point(workingArea.Right, workingArea.Bottom));
            }
        }

        private static void ShowNotification(string title, string text, NotificationIcon icon, MethodInvoker messageClickEventCallback, Point location) {
            if (string.IsNullOrEmpty(text)) {
                return;
            }
            CreateNotificationWindow(title, text, icon, messageClickEventCallback);
            _notificationWindow.show(Global.MainWindow, location);
        }

        private static void ShowNotification(string title, string text, NotificationIcon icon, MethodInvoker messageClickEventCallback) {
            ShowNotification(title, text, icon, messageClickEventCallback, DefaultNotificationWindowLocation);
        }

        private static void ShowNotification(string title, string text, NotificationIcon icon, MethodInvoker messageClickEventCallback, int delay) {
            if (delay <= 0) {
                ShowNotification(title, text, icon, messageClickEventCallback);
                return;
            }
            System.Timers.Timer timer = new System.Timers.Timer {
                Interval = delay * 1000
            };
            timer.Elapsed += delegate {
                timer.Stop();
                timer.Enabled = false;
                ActOnControl(Global.MainWindow, () => ShowNotification(title, text, icon, messageClickEventCallback));
            };
            timer.Enabled = true;
            timer.Start();
        }

        public static void HideAllNotifications() {
            foreach (var notification in Notifications) {
                notification.hideWithoutAnimation();
            }
            Notifications.Clear();
        }

        /// <summary>
        /// 在控件右下角的一个蓝色半圆弧消息窗口包含“General Information"图标(包含一个感叹号的一个新气球)，过一定时间后消失。
        /// </summary>
        /// <param name="title">消息窗口的标题</param>
        /// <param name="text">消息窗口的正文</param>
        /// <param name="messageClickEventCallback">用户点击消息窗口后的回调处理函数</param>
        private static void ShowInformation(string title, string text, MethodInvoker messageClickEventCallback) {
            ShowNotification(title, text, NotificationIcon.Information, messageClickEventCallback);
        }

        /// <summary>
        /// 在控件右下角的一个蓝色半圆弧消息窗口包含“General Information"图标(包含一个感叹号的一个新气球)，过一定时间后消失。
        /// </summary>
        /// <param name="title">消息窗口的标题</param>
        /// <param name="text">消息窗口的正文</param>
        /// <param name="messageClickEventCallback">用户点击消息窗口后的回调处理函数</param>
        private static void ShowInformation(string title, string text, MethodInvoker messageClickEventCallback, int delay) {
            ShowNotification(title, text, NotificationIcon.Information, messageClickEventCallback, delay);
        }

        /// <summary>
        /// 在控件右下角的一个蓝色半圆弧消息窗口包含“General Information"图标(包含一个感叹号的一个新气球)，过一定时间后消失。
        /// 消息的标题使用缺省值。
        /// </summary>
        /// <param name="text">消息窗口的正文</param>
        /// <param name="messageClickEventCallback">用户点击消息窗口后的回调处理函数</param>
        public static void ShowInformation(string text, MethodInvoker messageClickEventCallback) {
            ShowInformation(Properties.Resources.DefaultInformationNotificationTitle, text, messageClickEventCallback);
        }

        /// <summary>
        /// 在控件右下角的一个蓝色半圆弧消息窗口包含“General Information"图标(包含一个感叹号的一个新气球)，过一定时间后消失。
        /// 消息的标题使用缺省值。
        /// </summary>
        /// <param name="text">消息窗口的正文</param>
        /// <param name="messageClickEventCallback">用户点击消息窗口后的回调处理函数</param>
        public static void ShowInformation(string text, MethodInvoker messageClickEventCallback, int delay) {
            ShowInformation(Properties.Resources.DefaultInformationNotificationTitle, text, messageClickEventCallback, delay);
        }

        /// <summary>
        /// 在控件右下角的一个蓝色半圆弧消息窗口包含“General Information"图标(包含一个感叹号的一个新气球)，过一定时间后消失。
        /// 消息的标题使用缺省值。
        /// </summary>
        /// <param name="text">消息窗口的正文</param>
        public static void ShowInformation(string text) {
            ShowInformation(text, null);
        }

        /// <summary>
        /// 在控件右下角的一个蓝色半圆弧消息窗口包含“General Information"图标(包含一个感叹号的一个新气球)，过一定时间后消失。
        /// 消息的标题使用缺省值。
        /// </summary>
        /// <param name="text">消息窗口的正文</param>
        public static void ShowInformation(string text, int delay) {
            ShowInformation(text, null, delay);
        }

        /// <summary>
        /// 在控件右下角的一个蓝色半圆弧消息窗口包含“Warning”图标(包含一个黄色底的惊叹号标志)。
        /// </summary>
        /// <param name="title">消息窗口的标题</param>
        /// <param name="text">消息窗口的正文</param>
        /// <param name="messageClickEventCallback">用户点击消息窗口后的回调处理函数</param>
        private static void ShowWarning(string title, string text, MethodInvoker messageClickEventCallback) {
            ShowNotification(title, text, NotificationIcon.Warning, messageClickEventCallback);
        }

        /// <summary>
        /// 在控件右下角的一个蓝色半圆弧消息窗口包含“Warning”图标(包含一个黄色底的惊叹号标志)。
        /// </summary>
        /// <param name="title">消息窗口的标题</param>
        /// <param name="text">消息窗口的正文</param>
        /// <param name="messageClickEventCallback">用户点击消息窗口后的回调处理函数</param>
        private static void ShowWarning(string title, string text, MethodInvoker messageClickEventCallback, int delay) {
            ShowNotification(title, text, NotificationIcon.Warning, messageClickEventCallback, delay);
        }

        /// <summary>
        /// 在控件右下角的一个蓝色半圆弧消息窗口包含“Warning”图标(包含一个黄色底的惊叹号标志)。
        /// 消息的标题使用缺省值。
        /// </summary>
        /// <param name="text">消息窗口的正文</param>
        /// <param name="messageClickEventCallback">用户点击消息窗口后的回调处理函数</param>
        public static void ShowWarning(string text, MethodInvoker messageClickEventCallback) {
            ShowWarning(Properties.Resources.DefaultWarningNotificationTitle, text, messageClickEventCallback);
        }

        /// <summary>
        /// 在控件右下角的一个蓝色半圆弧消息窗口包含“Warning”图标(包含一个黄色底的惊叹号标志)。
        /// 消息的标题使用缺省值。
        /// </summary>
        /// <param name="text">消息窗口的正文</param>
        /// <param name="messageClickEventCallback">用户点击消息窗口后的回调处理函数</param>
        public static void ShowWarning(string text, MethodInvoker messageClickEventCallback, int delay) {
            ShowWarning(Properties.Resources.DefaultWarningNotificationTitle, text, messageClickEventCallback, delay);
        }

        /// <summary>
        /// 在控件右下角的一个蓝色半圆弧消息窗口包含“Warning”图标(包含一个黄色底的惊叹号标志)。
        /// 消息的标题使用缺省值。
        /// </summary>
        /// <param name="text">消息窗口的正文</param>
        public static void ShowWarning(string text) {
            ShowWarning(text, null);
        }

        /// <summary>
        /// 在控件右下角的一个蓝色半圆弧消息窗口包含“Warning”图标(包含一个黄色底的惊叹号标志)。
        /// 消息的标题使用缺省值。
        /// </summary>
        /// <param name="text">消息窗口的正文</param>
        public static void ShowWarning(string text, int delay) {
            ShowWarning(text, null, delay);
        }

        /// <summary>
        /// 在控件右下角的一个蓝色半圆弧消息窗口包含“Critical Error”图标(包含一个红色圆底的叉叉)。
        /// </summary>
        /// <param name="title">消息窗口的标题</param>
        /// <param name="text">消息窗口的正文</param>
        /// <param name="messageClickEventCallback">用户点击消息窗口后的回调处理函数</param>
        private static void ShowError(string title, string text, MethodInvoker messageClickEventCallback) {
            ShowNotification(title, text, NotificationIcon.Error, messageClickEventCallback);
        }

        /// <summary>
        /// 在控件右下角的一个蓝色半圆弧消息窗口包含“Critical Error”图标(包含一个红色圆底的叉叉)。
        /// </summary>
        /// <param name="title">消息窗口的标题</param>
        /// <param name="text">消息窗口的正文</param>
        /// <param name="messageClickEventCallback">用户点击消息窗口后的回调处理函数</param>
        private static void ShowError(string title, string text, MethodInvoker messageClickEventCallback, int delay) {
            ShowNotification(title, text, NotificationIcon.Error, messageClickEventCallback, delay);
        }

        /// <summary>
        /// 在控件右下角的一个蓝色半圆弧消息窗口包含“Critical Error”图标(包含一个红色圆底的叉叉)。
        /// 消息的标题使用缺省值。
        /// </summary>
        /// <param name="text">消息窗口的正文</param>
        /// <param name="messageClickEventCallback">用户点击消息窗口后的回调处理函数</param>
        public static void ShowError(string text, MethodInvoker messageClickEventCallback) {
            ShowError(Properties.Resources.DefaultErrorNotificationTitle, text, messageClickEventCallback);
        }

        /// <summary>
        /// 在控件右下角的一个蓝色半圆弧消息窗口包含“Critical Error”图标(包含一个红色圆底的叉叉)。
        /// 消息的标题使用缺省值。
        /// </summary>
        /// <param name="text">消息窗口的正文</param>
        /// <param name="messageClickEventCallback">用户点击消息窗口后的回调处理函数</param>
        public static void ShowError(string text, MethodInvoker messageClickEventCallback, int delay) {
            ShowError(Properties.Resources.DefaultErrorNotificationTitle, text, messageClickEventCallback, delay);
        }

        /// <summary>
        /// 在控件右下角的一个蓝色半圆弧消息窗口包含“Critical Error”图标(包含一个红色圆底的叉叉)。
        /// 消息的标题使用缺省值。
        /// </summary>
        /// <param name="text">消息窗口的正文</param>
        public static void ShowError(string text) {
            ShowError(text, null);
        }

        /// <summary>
        /// 在控件右下角的一个蓝色半圆弧消息窗口包含“Critical Error”图标(包含一个红色圆底的叉叉)。
        /// 消息的标题使用缺省值。
        /// </summary>
        /// <param name="text">消息窗口的正文</param>
        public static void ShowError(string text, int delay) {
            ShowError(text, null, delay);
        }

        #endregion

        /// <summary>
        /// 获取图片的尺寸。
        /// </summary>
        /// <param name="img">图片。</param>
        public static string GetImageInfo(Image img) {
            return img.Size.ToString();
        }


        /// <summary>
        /// 为指定的字体，提供系统中或者应用程序中对应的系统支持的字体样式。
        /// </summary>
        /// <param name="fontFamily">指定的字体对象。</param>
        /// <returns>系统中或者应用程序中对应的系统支持的字体样式。</returns>
        public static XFontStyle GetAvailableFontStyle(System.Drawing.FontFamily fontFamily) {
            if (fontFamily.IsStyleAvailable(System.Drawing.FontStyle.Regular))
                return XFontStyle.Regular;
            else if (fontFamily.IsStyleAvailable(System.Drawing.FontStyle.Bold))
                return XFontStyle.Bold;
            else if (fontFamily.IsStyleAvailable(System.Drawing.FontStyle.Italic))
                return XFontStyle.Italic;
            else if (fontFamily.IsStyleAvailable(System.Drawing.FontStyle.Strikeout))
                return XFontStyle.Strikeout;
            else if (fontFamily.IsStyleAvailable(System.Drawing.FontStyle.Underline))
                return XFontStyle.Underline;
            else
                throw new ArgumentException();

        }

        private static string ByteToHexString(uint b) {
            return string.Format("{0, 2:X}", b).Replace(" ", "0");
        }

        private static byte HexStringToByte(string byteStr) {
            return byte.Parse(byteStr, NumberStyles.HexNumber);
        }


        public static string XColorToString(XColor color) {
            return RGBToString(color.R, color.G, color.B);
        }

        public static string RGBToString(uint r, uint g, uint b) {
            string retVal = "#";
            retVal += ByteToHexString(r);
            retVal += ByteToHexString(g);
            retVal += ByteToHexString(b);
            return retVal;
        }

        public static XColor StringToXColor(string colorString) {
            XColor retColor = new XColor() { A = 1 };
            int pointer = 1;

            String strR = colorString.Substring(pointer, 2);
            retColor.R = HexStringToByte(strR);
            pointer += 2;

            String strG = colorString.Substring(pointer, 2);
            retColor.G = HexStringToByte(strG);
            pointer += 2;

            String strB = colorString.Substring(pointer, 2);
            retColor.B = HexStringToByte(strB);
            return retColor;
        }

        public static void ShowError(SellanexException exception) {
            ErrorMessageForm frmErrorMessage = new ErrorMessageForm(exception.ToString());
            frmErrorMessage.Show(Global.MainWindow);
        }

        public static void BuyNow() {
            try {
                Helper.OpenUrl(Global.PurchaseUrl);
            } catch (Exception exp) {
                Global.MainWindow.ShowError(new SellanexException(exp.Message));
            }
        }

        #region 对邮箱地址进行简单地合法性检验

        public static bool IsValidEmailAddress(string value) {
            return !string.IsNullOrEmpty(value) && EmailAddrValidator.IsMatch(value);
        }

        #endregion

        /// <summary>
        /// 将以英寸为单位的距离转换为以点为单位的距离
        /// </summary>
        /// <param name="inch">单位为英寸的值</param>
        /// <returns>单位为点的值</returns>
        public static float InchToPoints(float inch) {
            return 72f * inch;
        }

        /// <summary>
        /// 从图像文件中构造一个图像对象
        /// </summary>
        /// <param name="fileName">指定从中创建的图像文件的名称</param>
        /// <returns>根据指定文件创建的一个图像对象</returns>
        public static Image ImageFromFile(string fileName) {
            byte[] fileData = IoUtils.ReadAllBytes(fileName);
            MemoryStream imgStream = new MemoryStream(fileData);
            return Image.FromStream(imgStream);
        }

        /// <summary>
        /// 通过ISynchronizeInvoke接口调用control中的指定方法。
        /// </summary>
        /// <param name="control">要在其线程上调用方法的control。</param>
        /// <param name="action">要被调用的方法。</param>
        public static void ActOnControl(Control control, MethodInvoker action) {
            if (control.InvokeRequired) {
                control.Invoke(action);
            } else {
                action.Invoke();
            }
        }

        /// <summary>
        /// 在主窗口（调用此方法的窗口）激活后所作的工作。
        /// </summary>
        public static void ActOnActivated(bool activated) {
            if (activated) {
                Global.Grid.ShowButtons();
                Global.MainWindow.Text = Global.AppNameWithVersionNumber;
            }
        }
        /// <summary>
        /// 检查文件名是否合法。
        /// </summary>
        /// <param name="fileName">文件名称。</param>
        /// <returns>如果文件名合法返回true，否则返回false。</returns>
        public static bool IsValidFilename(string fileName) {
            if (string.IsNullOrEmpty(fileName)) return false;
            fileName = fileName.Trim();

            return fileName.IndexOfAny(Path.GetInvalidFileNameChars()) == -1;
        }
        /// <summary>
        /// 获取指定控件在所处窗口中的坐标。
        /// </summary>
        /// <param name="control">指定的控件。</param>
        /// <returns>控件所处窗口中的坐标。</returns>
        public static Point GetLocationRelativeToForm(Control control) {
            return control.Parent == null ?
                control.Location : control.FindForm().PointToClient(control.Parent.PointToScreen(control.Location));
        }
        /// <summary>
        /// 如果指定的参数为null，抛出ArgumentNullException。
        /// </summary>
        /// <param name="para">如果para为null时。</param>
        public static void CheckParameterNotNull<T>(T para) {
            if (para == null) throw new ArgumentNullException();
        }
        /// <summary>
        /// 根据指定的文件名获取所输出文件的输出文件夹。
        /// </summary>
        /// <param name="filePath">要被输出的文件的文件名。</param>
        /// <returns>指定文件的输出文件夹。</returns>
        public static string GetOutputFolder(string filePath) {

            string outputFolder = Global.MainWindow.OutputFolder;
            outputFolder = RegularizeDirectory(outputFolder);
            // 如果镜像设置启动 - 在输出文件夹中建立与原文件所在的文件夹一样树状目录。
            if (Global.MainWindow.MirrorFolderStructure) {
                string rootFolder = RootFolderTable.GetRootFolder(filePath);
                if (!string.IsNullOrEmpty(rootFolder)) {
                    string directoryName = ZlpPathHelper.GetDirectoryNameFromFilePath(filePath);

                    directoryName = RegularizeDirectory(directoryName);
                    rootFolder = RegularizeDirectory(rootFolder);
                    //截取输入文件所在的子文件夹
                    string subFolder = directoryName.Substring(rootFolder.Length);
                    if (!string.IsNullOrEmpty(subFolder)) {
                        subFolder = RegularizeDirectory(subFolder);
                        outputFolder = ZlpPathHelper.Combine(outputFolder, subFolder);
                        if (!ZlpIOHelper.DirectoryExists(outputFolder)) {
                            ZlpIOHelper.CreateDirectory(outputFolder);
                        }
                    }

                }
            }
            return outputFolder;
        }
        /// <summary>
        /// 判断指定的文件名是否是有效的文件路径。
        /// </summary>
        /// <param name="fileName">要被检测的文件名。</param>
        /// <returns>如果指定的文件名有效，返回true，否则返回false。</returns>
        public static bool IsValidFileName(string fileName) {
            if (string.IsNullOrEmpty(fileName)) return false;
            try {
                ZlpFileInfo fileInfo = new ZlpFileInfo(fileName);
                if (fileInfo == null || fileInfo.Directory == null || string.IsNullOrEmpty(fileInfo.Name)) {
                    return false;
                }
                return true;
            } catch {
                return false;
            }
        }
        /// <summary>
        /// 将序号转换为字符串，如果小于1大于9形式返回string.Empty，其它情况返回序号的字符串形式。
        /// </summary>
        public static string GetIndexNo(int index) {
            if (index < 1 || index > 9) return string.Empty;
            return index.ToString();
        }

        public enum NotificationIcon{
            Information = 0,
            Warning = 1,
            Error = 2,
            DefaultStyle = 0
        }
    }
}
