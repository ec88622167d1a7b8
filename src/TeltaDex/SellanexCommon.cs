/*
 * Models files on disk and, in particular, action clips: XML files that each hold an ActionClip
 * element naming a ribbon page, kept in one shared directory. SellanexFile gives case-insensitive
 * path equality and an indexed display name. SellanexActionClip adds the clip directory, a
 * one-time copy of clips from a folder under the startup path, and the round trip of export (the
 * current page fills a new node, which is saved and registered) and import (the file is loaded and
 * its node handed to the current page). A failed import deletes the clip and drops it from the
 * manager.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using BatchPDFPro;
using BatchPDFPro.SellanexRibbonPages;
using BatchPDFPro.Utilities;
using NLog;
using PdfSharpCore.Fonts;
using PdfSharpCore.Pdf.IO;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Xml;
using ZetaLongPaths;

namespace TeltaDex
{
	class SellanexFile
	{
        public string FullName { get; set; }
        public int Index { get; set; }

        protected string IndexString
        {
            get
            {
                string indexNoString = Helper.GetIndexNo(Index);
                // A non-empty index string from Helper becomes "&" + value + " " and prefixes
                // display names; an empty one stays empty.
                if (indexNoString != string.Empty)
                    indexNoString = "&" + indexNoString + " ";
                return indexNoString;
            }
        }

        public virtual bool IsValid
        {
            get { return ZlpIOHelper.FileExists(FullName); }
        }

        public SellanexFile()
        {
            // An empty FullName rather than null keeps Equals and GetHashCode from throwing on a
            // new instance.
            FullName = string.Empty;
        }

        public SellanexFile(string fileName)
        {
            FullName = fileName;
        }

		public override string ToString()
		{
			return IndexString + ZlpPathHelper.GetFileNameWithoutExtension(FullName) + ZlpPathHelper.GetExtension(FullName);
		}

		/// <summary>
		/// Accepts either a path string or another SellanexFile, both compared by FullName ignoring
		/// case; any other type is unequal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is string )
				return Equals((string)obj);
			else
			    return obj is SellanexFile && Equals((SellanexFile)obj);
		}

		public bool Equals(string fileName)
		{
			return FullName.Equals(fileName, StringComparison.OrdinalIgnoreCase);
		}

		public bool Equals(SellanexFile rhs)
		{
			return Equals(rhs.FullName);
		}

		public override int GetHashCode()
		{
			// Uses the same case-insensitive comparer as Equals, so paths differing only in case
			// hash alike and compare equal.
			return StringComparer.OrdinalIgnoreCase.GetHashCode(FullName);
		}
	}


	/// <summary>
	/// the action clips used in page view
	/// </summary>
	class SellanexActionClip : SellanexFile
	{
        private const string ActionClipTag = "ActionClip";
        private const string PageAttr = "Page";
        public const int MaxActionClipsCount = 100;

		private static string actionClipsDir;
        private static string oldActionClipsDir;

        private SellanexRibbonPage actionClipPage;

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		public static bool HasActionClips
		{
			get
			{
                // Searches the clip directory and its subdirectories for the clip wildcard; it
                // reads actionClipsDir directly, so unlike ActionClipsDir it does not create the
                // folder.
                return ZlpIOHelper.GetFiles(actionClipsDir, Wildcard, SearchOption.AllDirectories).Length > 0;
			}
		}

		public static string ActionClipsDir
		{
			get
			{
                if (!ZlpIOHelper.DirectoryExists(actionClipsDir))
                    ZlpIOHelper.CreateDirectory(actionClipsDir);

				return actionClipsDir;
			}
		}

        public SellanexRibbonPage Page
        {
            get
            {
                // Resolved once and cached; a file without an ActionClip node leaves the cache
                // null, so the file is read again on each later access.
                if (actionClipPage == null)
                {
                    XmlElement actionClipNode = ExtractActionClipNode(FullName);
                    if (actionClipNode == null)
                        actionClipPage = null;
                    else
                        actionClipPage = Global.MainWindow.GetPageByName(actionClipNode.GetAttribute(PageAttr), false);
                }

                return actionClipPage;
            }
        }

        public bool ImportingEnabled
        {
            get { return !Global.MainWindow.IsBusy && (!ItemRetrievor.IsBusy); }
        }

        public string Name
        {
            get { return ZlpPathHelper.GetFileNameWithoutExtension(FullName); }
        }

        public static FileFormat ActionClipFormat
        {
            get { return FileFormat.XmlFormat; }
        }

        public static string Wildcard { get { return ActionClipFormat.Wildcards[0]; } }
        public static string Extension { get { return ActionClipFormat.Extensions[0]; } }

		/// <summary>
		/// Runs once before first use: copies each .xml in the old startup-path folder into the
		/// clip directory, leaving any clip that already exists there untouched.
		/// </summary>
		static SellanexActionClip()
		{
			actionClipsDir = Helper.ActionClipsDirectory;

            // copy action clips kept in the old location
            oldActionClipsDir = Path.Combine(Application.StartupPath, "ActionClips\\");
            if (!ZlpIOHelper.DirectoryExists(oldActionClipsDir))
                return;

            ZlpFileInfo[] oldFiles = ZlpIOHelper.GetFiles(oldActionClipsDir, "*.xml");
            foreach (ZlpFileInfo oldFile in oldFiles)
            {
                string oldFileName = oldFile.FullName;
                string fileName = ZlpPathHelper.GetFileNameFromFilePath(oldFileName);
                string newFileName = Path.Combine(actionClipsDir, fileName);
                if (!ZlpIOHelper.FileExists(newFileName))
                    File.Copy(oldFileName, newFileName);
            }
		}

        public SellanexActionClip()
        {
            // The clip directory is created on demand so later saves and renames have a folder to
            // write into.
            if (!ZlpIOHelper.DirectoryExists(actionClipsDir))
                ZlpIOHelper.CreateDirectory(actionClipsDir);

            FullName = string.Empty;
        }

		public SellanexActionClip(string actionClipName) : this()
		{
            // The name is appended directly to actionClipsDir with a .xml suffix, so the result
            // lies inside that folder only when actionClipsDir ends in a separator.
            FullName = actionClipsDir + actionClipName + ".xml";
		}

        public override string ToString()
        {
            return IndexString + Name;
        }

        #region Actions

        /// <summary>
        /// import the action clip into the master tataform
        /// </summary>
        public void Click()
        {
            Import();
        }

        #endregion

        public void Delete()
        {
            Helper.DeleteFile(FullName);
        }

        public void Rename(string newName)
        {
            // Renaming happens only for a clip whose file exists; the new path is built as in the
            // constructor, and FullName follows the moved file.
            if (IsValid)
            {
                string newFullName = actionClipsDir + newName + ".xml";
                ZlpIOHelper.MoveFile(FullName, newFullName);
                FullName = newFullName;
            }
        }

        /// <summary>
        /// extract the actionClip node from the action clip
        /// </summary>
        /// <param name="actionClipFileName">the full action clip file name(include path)</param>
        /// <returns>the actionClip node or null if no actionClip could be found</returns>
        public static XmlElement ExtractActionClipNode(string actionClipFileName)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // Load throws on a missing or malformed file; of the callers here only the clip-level
            // Import catches it.
            xmlDoc.Load(actionClipFileName);

            XmlNodeList actionClipNodeList = xmlDoc.GetElementsByTagName(ActionClipTag);
            if (actionClipNodeList == null || actionClipNodeList.Count == 0)
                return null;

            // Only the first ActionClip element in the document is used.
            return (XmlElement)actionClipNodeList[0];
        }

        public void Import()
        {
            Import(this);
        }

        public static void Import(SellanexActionClip actionClip)
        {
            // Import is skipped entirely while the main window or ItemRetrievor is busy.
            if (!actionClip.ImportingEnabled)
                return;

            try
            {
                Import(actionClip.FullName);
            }
            catch (Exception ex)
            {
                // Any failure, including malformed XML or a missing node, is treated as a bad
                // clip: it is logged, reported, its file deleted and the clip removed from the
                // manager.
                logger.Error("Error importing action clip: " + ex.Message + "\r\n" + ex.StackTrace);

                Global.MainWindow.ShowError(Properties.Resources.Error_InvalidActionClip);
                actionClip.Delete();

                ActionClipsManager mgr = Global.MainWindow.ActionClipManager;

                mgr.RemoveClip(actionClip);
            }
        }

        public static void Import(string actionClipFileName)
        {
            XmlElement actionClipNode = ExtractActionClipNode(actionClipFileName);
            // A file with no ActionClip node throws here, which the clip-level Import turns into
            // deletion of the clip.
            if (actionClipNode == null)
                throw new InvalidDataException("Invalid actionClip file");

            string pageName = actionClipNode.GetAttribute(PageAttr);
            // A missing or empty Page attribute is accepted and silently imports nothing.
            if (string.IsNullOrEmpty(pageName))
                return;

            // The return value is discarded; the node is then imported into whatever
            // Global.CurrentPage is after this call.
            Global.MainWindow.GetPageByName(pageName);

            Global.CurrentPage.ImportActionClip(actionClipNode);
        }

        public static void ExportActionClip(string actionClipFileName, XmlDocument xmlDoc)
        {
            // The file is saved before the clip object is built and registered, so a failed save
            // never reaches the manager.
            xmlDoc.Save(actionClipFileName);

            SellanexActionClip actionClip = new SellanexActionClip { FullName = actionClipFileName };

            Global.MainWindow.ActionClipManager.AddActionClip(actionClip);
        }

        public static XmlElement CreateActionClipNode(out XmlDocument xmlDoc)
        {
            xmlDoc = Helper.CreateXmlDocument();
            XmlElement actionClipNode = xmlDoc.CreateElement(ActionClipTag);
            // The Page attribute holds the current page's name, which Import later reads back to
            // choose the page.
            actionClipNode.SetAttribute(PageAttr, Global.CurrentPage.Name);
            xmlDoc.AppendChild(actionClipNode);

            // The page writes its content into the node once it is attached, and the caller gets
            // the node plus, through xmlDoc, the document to pass to ExportActionClip.
            Global.CurrentPage.ExportActionClip(actionClipNode);

            return actionClipNode;
        }

        public static bool IsEqualActionClipNode(XmlElement actionClipNode1, XmlElement actionClipNode2)
        {
            // Compares serialized XML text, so differences in attribute order or whitespace make
            // nodes unequal even when equivalent.
            return actionClipNode1.OuterXml == actionClipNode2.OuterXml;
        }
	}
}
