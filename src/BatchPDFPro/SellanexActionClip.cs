/*
 * Represents a saved action clip: an XML file whose ActionClip element names a page in its Page
 * attribute and holds that page's exported settings. Export builds the element from the current
 * page, saves it and registers the clip with the main window's clip manager. Import reads the
 * first ActionClip element back and hands it to the current page. Clips live in one folder,
 * created on demand. The static constructor first copies XML clips from a folder under the startup
 * path into that folder, keeping any existing ones. A clip that fails to import is deleted and
 * removed from the manager.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using BatchPDFPro.Properties;

using NLog;

using ZetaLongPaths;

namespace BatchPDFPro
{
    internal class SellanexActionClip : SellanexFile
    {
        private const string ActionClipTag = "ActionClip";

        private const string PageAttr = "Page";

        public const int MaxActionClipsCount = 100;

        private static readonly string actionClipsDir;

        private static readonly string oldActionClipsDir;

        /// <summary>
        /// Cache for Page, filled on first read from the clip file.
        /// </summary>
        private SellanexRibbonPage actionClipPage;

        private static readonly Logger logger;

        public static bool HasActionClips
        {
            get
            {
                // Counts only wildcard matches at the top level and reads the field directly, so
                // it does not create the folder the way ActionClipsDir does.
                return ZlpIOHelper.GetFiles(actionClipsDir, Wildcard, SearchOption.TopDirectoryOnly).Length > 0;
            }
        }

        public static string ActionClipsDir
        {
            get
            {
                // Creates the folder on every access where it is missing, so callers always get an
                // existing path.
                if (!ZlpIOHelper.DirectoryExists(actionClipsDir))
                {
                    ZlpIOHelper.CreateDirectory(actionClipsDir);
                }

                return actionClipsDir;
            }
        }

        public SellanexRibbonPage Page
        {
            get
            {
                // The file is parsed only while nothing is cached. When the file has no ActionClip
                // element the field stays null, so the next read parses the file again.
                if (this.actionClipPage == null)
                {
                    var actionClipNode = ExtractActionClipNode(this.FullName);
                    if (actionClipNode == null)
                    {
                        this.actionClipPage = null;
                    }
                    else
                    {
                        this.actionClipPage = Global.MainWindow.GetPageByName(actionClipNode.GetAttribute(PageAttr));
                    }
                }

                return this.actionClipPage;
            }
        }

        // disable importing action clip if busy
        public bool ImportingEnabled
        {
            get
            {
                return !Global.MainWindow.IsBusy && !ItemRetrievor.IsBusy;
            }
        }

        public String Name
        {
            get
            {
                return ZlpPathHelper.GetFileNameWithoutExtension(this.FullName);
            }
        }

        public static FileFormat ActionClipFormat
        {
            get
            {
                return FileFormat.XmlFormat;
            }
        }

        public static string Wildcard
        {
            get
            {
                // Wildcard and Extension both take the first entry of the XML format's lists, so
                // they depend on that list order.
                return ActionClipFormat.Wildcards[0];
            }
        }

        public static string Extension
        {
            get
            {
                return ActionClipFormat.Extensions[0];
            }
        }

        static SellanexActionClip()
        {
            actionClipsDir = Helper.ActionClipsDirectory;
            oldActionClipsDir = Path.Combine(Application.StartupPath, "ActionClips\\");

            logger = LogManager.GetCurrentClassLogger();

            // Migration is skipped when the startup-path folder is absent. Otherwise each *.xml
            // file there is copied by file name, and a name already present in the new folder is
            // left as it is.
            if (!ZlpIOHelper.DirectoryExists(oldActionClipsDir))
            {
                return;
            }

            var actionClipFiles = ZlpIOHelper.GetFiles(oldActionClipsDir, "*.xml");
            foreach (var actionClipFile in actionClipFiles)
            {
                var oldActionClipFileName = actionClipFile.FullName;
                var actionClipName = ZlpPathHelper.GetFileNameFromFilePath(oldActionClipFileName);
                var targetFileName = Path.Combine(actionClipsDir, actionClipName);
                if (!IoUtils.FileExists(targetFileName))
                {
                    File.Copy(oldActionClipFileName, targetFileName);
                }
            }

        }

        public SellanexActionClip()
        {
            if (!ZlpIOHelper.DirectoryExists(actionClipsDir))
            {
                ZlpIOHelper.CreateDirectory(actionClipsDir);
            }

            // FullName stays empty until a name or path is assigned. The folder is created here so
            // later saves have a target.
            this.FullName = String.Empty;
        }

        public SellanexActionClip(string actionClipName)
            : this()
        {
            // The path is built by plain concatenation, so actionClipsDir must end with a
            // separator; for example the name Scan gives actionClipsDir + "Scan.xml".
            this.FullName = actionClipsDir + actionClipName + ".xml";
        }

        public override String ToString()
        {
            return this.IndexString + this.Name;
        }

        public void Click()
        {
            this.Import();
        }

        public void Delete()
        {
            Helper.DeleteFile(this.FullName);
        }

        public void Rename(String newName)
        {
            // The file is moved before FullName is updated, so a move that throws leaves the
            // object pointing at the old file.
            if (this.IsValid)
            {
                var actionClipFile = actionClipsDir + newName + ".xml";
                ZlpIOHelper.MoveFile(this.FullName, actionClipFile);
                this.FullName = actionClipFile;
            }
        }

        public static XmlElement ExtractActionClipNode(String actionClipFileName)
        {
            var doc = new XmlDocument();
            // A null resolver stops the load from fetching external entities or DTDs.
            doc.XmlResolver = null;
            doc.Load(actionClipFileName);
            // GetElementsByTagName searches the whole document, so the first ActionClip element
            // anywhere is used, not only the root.
            var actionClipNodeList = doc.GetElementsByTagName(ActionClipTag);
            if ((actionClipNodeList == null) || (actionClipNodeList.Count == 0))
            {
                return null;
            }

            return (XmlElement)actionClipNodeList[0];
        }

        public void Import()
        {
            Import(this);
        }

        public static void Import(SellanexActionClip actionClip)
        {
            // While the main window or ItemRetrievor is busy, the import is skipped without any
            // message.
            if (actionClip.ImportingEnabled)
            {
                try
                {
                    Import(actionClip.FullName);
                }
                catch (Exception ex)
                {
                    // Any failure lands here, including unreadable XML or a missing ActionClip
                    // element. It is logged, shown to the user, and then the clip file is deleted
                    // and dropped from the manager.
                    logger.Error("Error importing action clip: " + ex.Message + "\r\n" + ex.StackTrace);
                    Global.MainWindow.ShowError(Resources.Error_InvalidActionClip);
                    actionClip.Delete();
                    var actionClipManager = Global.MainWindow.ActionClipManager;
                    actionClipManager.RemoveClip(actionClip);
                }
            }
        }

        public static void Import(String actionClipFileName)
        {
            var actionClipNode = ExtractActionClipNode(actionClipFileName);
            if (actionClipNode == null)
            {
                throw new InvalidDataException("Invalid actionClip file");
            }

            var pageName = actionClipNode.GetAttribute(PageAttr);
            // A missing Page attribute returns without error. A missing ActionClip element instead
            // throws, which makes the caller delete the clip.
            if (String.IsNullOrEmpty(pageName))
            {
                return;
            }

            Global.MainWindow.GetPageByName(pageName);

            // The element goes to whatever Global.CurrentPage is once GetPageByName has been
            // called with the stored name.
            Global.CurrentPage.ImportActionClip(actionClipNode);
        }

        public static void ExportActionClip(String actionClipFileName, XmlDocument xmlDoc)
        {
            // The file is written before registration, so a save that throws adds nothing to the
            // manager.
            xmlDoc.Save(actionClipFileName);
            var actionClip = new SellanexActionClip();
            actionClip.FullName = actionClipFileName;
            Global.MainWindow.ActionClipManager.AddActionClip(actionClip);
        }

        public static XmlElement CreateActionClipNode(out XmlDocument xmlDoc)
        {
            xmlDoc = Helper.CreateXmlDocument();
            var actionClipNode = xmlDoc.CreateElement(ActionClipTag);
            // The page name is recorded first so import can find the same page; the page then
            // fills the element with its own data.
            actionClipNode.SetAttribute(PageAttr, Global.CurrentPage.Name);
            xmlDoc.AppendChild(actionClipNode);

            Global.CurrentPage.ExportActionClip(actionClipNode);
            return actionClipNode;
        }

        public static bool IsEqualActionClipNode(XmlElement actionClipNode1, XmlElement actionClipNode2)
        {
            // Compares the serialized XML strings, so a difference in attribute order or
            // whitespace makes two nodes unequal.
            return actionClipNode1.OuterXml == actionClipNode2.OuterXml;
        }
    }
}
