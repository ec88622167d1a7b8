/*
 * Abstract base for ribbon tab pages that each run one batch action on the grid's files. A page
 * may load data on a background worker started from its constructor. Initialize, reached through
 * Load on first use, waits for that work, then creates objects, builds controls and installs event
 * handlers in that order. StartAction checks ReadyToAct, saves an action clip, marks the main
 * window busy and hands off to the derived Act. Importing and exporting action clips share a
 * Common element of output options, which derived pages extend with their own settings.
 */
using Elegant.Ui;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Xml;
using BatchPDFPro.Actors;
using BatchPDFPro.SellanexGrid;
using BatchPDFPro.Utilities;
using System.Linq;
using ZetaLongPaths;
using TeltaDex;

namespace BatchPDFPro.SellanexRibbonPages
{
    internal abstract partial class SellanexRibbonPage : RibbonTabPage
    {
        #region Properties
        public abstract bool IsParallel { get; }
        /// <summary>
        /// Set by Initialize once the controls exist. Load uses it to initialize only once, and
        /// derived UpdatePage overrides return early while it is false.
        /// </summary>
        protected bool ComponentsInitialized;
        /// <summary>
        /// The grid columns shown while this page is current.
        /// </summary>
        protected Collection<SellanexGridBase<string>.SellanexGridColumnInfo> VisibleColumns;
        #endregion

        #region Members
        /// <summary>
        /// Shared handler that just calls UpdatePage.
        /// </summary>
        protected readonly EventHandler DefaultHandler;

        private BackgroundWorker _backgroundLoader;
        /// <summary>
        /// Written on the worker thread and polled by Initialize on another thread, hence volatile.
        /// Both the DoWork finally block and RunWorkerCompleted set it.
        /// </summary>
        private volatile bool _backgroundLoadingFinished;
        /// <summary>
        /// Starts true in the constructor and is cleared only when background loading throws, which
        /// makes Initialize repeat the work.
        /// </summary>
        private bool _backgroundLoadingSucceeded;
        private bool _helpTipShown;

        private const string CommonTag = "Common";
        private const string OverwriteExistingFileAttr = "OverwriteExistingFile";
        private const string MirrorFolderStructureAttr = "MirrorFolderStructure";
        private const string FileNamePrefixAttr = "FileNamePrefix";
        private const string FileNameSuffixAttr = "FileNameSuffix";
        #endregion

        #region Methods
        protected abstract void Act();
        #endregion

        #region Public Properties
        public virtual bool AllowRedundancy
        {
            get { return false; }
        }

        public virtual FileFormat SourceFormat
        {
            get { return FileFormat.PdfFiles; }
        }
        public virtual FileFormat[] SourceFormats
        {
            get
            {
                return new[] {SourceFormat};
            }
        }
        public virtual FileFormat DestinationFormat
        {
            get { return FileFormat.PdfFiles; }
        }
        public virtual bool ReadyToAct
        {
            get { return Global.Grid.HasItems; }
        }
        public virtual bool SelectionSensitive
        {
            get { return false; }
        }
        protected virtual bool NeedBackgroundLoading
        {
            get { return false; }
        }
        protected virtual string ActionTip
        {
            get { return string.Empty; }
        }
        public virtual string ActionName
        {
            get { return Properties.Resources.DefaultActionName; }
        }
        protected virtual string HelpTip
        {
            get { return null; }
        }
        public virtual bool ActionClipEnabled
        {
            get { return false; }
        }
        /// <summary>
        /// Removes every occurrence of Page from the control name, swaps each invalid file-name
        /// character for an underscore and appends a time stamp, so SplitPage becomes Split
        /// followed by the stamp.
        /// </summary>
        public string DefaultActionClipName
        {
            get
            {
                var result = Name.Replace("Page", string.Empty);
                var invalidChars = Path.GetInvalidFileNameChars();
                foreach (var invalidChar in invalidChars)
                    result = result.Replace(invalidChar, '_');

                return result + Helper.TimeStamp;
            }
        }
        #endregion

        #region Backgound Loading
        /// <summary>
        /// Runs DoBackgroundLoading and then NewUpObjects on a worker, the same order Initialize
        /// uses when retrying. Any exception is caught and recorded as a failure rather than
        /// raised.
        /// </summary>
        private void StartBackgroundLoader()
        {
            if (!NeedBackgroundLoading) return;
            _backgroundLoader = new BackgroundWorker();
            _backgroundLoader.DoWork += (sender, args) =>
                {
                    try
                    {
                        DoBackgroundLoading();
                        NewUpObjects();
                    }
                    catch
                    {
                        _backgroundLoadingSucceeded = false;
                    }
                    finally
                    {
                        _backgroundLoadingFinished = true;
                    }
                };
            _backgroundLoader.RunWorkerCompleted += (sender, args) => _backgroundLoadingFinished = true;
            _backgroundLoader.RunWorkerAsync();
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Runs during base construction, so a derived NeedBackgroundLoading override is evaluated
        /// before the derived constructor body and must not depend on it. The success flag is set
        /// before the worker starts so that it cannot overwrite a failure the worker has already
        /// recorded.
        /// </summary>
        protected SellanexRibbonPage()
        {
            _backgroundLoadingSucceeded = true;
            StartBackgroundLoader();
            DefaultHandler = (sender, e) => UpdatePage();
            // Every page shows Id, Source and Status; derived constructors add more columns.
            VisibleColumns = new Collection<SellanexGridBase<string>.SellanexGridColumnInfo>
                {
                    Global.Grid.Id, Global.Grid.Source, Global.Grid.Status
                };
        }
        #endregion

        #region Virtual Methods
        protected virtual void DoBackgroundLoading()
        {
            Thread.CurrentThread.Priority = ThreadPriority.Lowest;
        }
        protected virtual void InstallEventHandlers()
        { }
        /// <summary>
        /// Blocks the calling thread, spinning until the worker finishes. If loading failed, it is
        /// repeated here together with object creation, so exceptions now reach the caller.
        /// Controls are built only after the objects exist, and handlers are installed last, after
        /// ComponentsInitialized is set.
        /// </summary>
        public virtual void Initialize()
        {
            #region Initializding
            if (NeedBackgroundLoading)
            {
                do
                {
                } while (!_backgroundLoadingFinished);

                if (!_backgroundLoadingSucceeded)
                {
                    DoBackgroundLoading();
                    NewUpObjects();
                }
            }
            else
            {
                NewUpObjects();
            }
            InitializeComponent();
            ComponentsInitialized = true;
            #endregion
            #region Handling Events
            InstallEventHandlers();
            #endregion
        }
        protected virtual void NewUpObjects()
        {
            InitializeActor();
        }
        protected virtual void InitializeComponent()
        {}
        protected virtual void InitializeActor()
        {}
        #endregion

        #region Protected Methods
        /// <summary>
        /// Skips saving when any stored clip's node equals the current one, so repeating the same
        /// settings adds no new file. Otherwise it writes a new clip named from
        /// DefaultActionClipName.
        /// </summary>
        protected void SaveActionClip()
        {
            if (!ActionClipEnabled) return;
            XmlDocument doc;
            var currentActionNode = SellanexActionClip.CreateActionClipNode(out doc);
            foreach (var ac in Global.MainWindow.ActionClipManager.ActionClipsList)
            {
                var node = SellanexActionClip.ExtractActionClipNode(ac.FullName);
                if (SellanexActionClip.IsEqualActionClipNode(node, currentActionNode))
                    return;
            }
            SellanexActionClip.ExportActionClip(SellanexActionClip.ActionClipsDir + DefaultActionClipName + ".xml", doc);
        }
        #endregion

        #region Public Methods
        public virtual void UpdatePage()
        {
            Global.MainWindow.UpdateActButton();
        }
        /// <summary>
        /// An item is accepted only if the path is non-empty, the file exists, it has an extension
        /// and at least one of SourceFormats matches it.
        /// </summary>
        public virtual bool IsValidItem(string item)
        {
            return
                !string.IsNullOrEmpty(item)
                && IoUtils.FileExists(item)
                && !string.IsNullOrEmpty(new ZlpFileInfo(item).Extension)
                && SourceFormats.Any(format => format.IsOneOf(item));
        }
        public bool IsColumnVisible(SellanexGridBase<string>.SellanexGridColumnInfo colHead)
        {
            return VisibleColumns.Contains(colHead);
        }
        /// <summary>
        /// Keeps only the file name: C:\docs\report.pdf gives report followed by
        /// DestinationFormat.Extension, and the folder is not part of the result.
        /// </summary>
        public virtual string GetDestination(string item)
        {
            return ZlpPathHelper.GetFileNameWithoutExtension(item) + DestinationFormat.Extension;
        }
        /// <summary>
        /// Starts this page's action
        /// </summary>
        public void StartAction()
        {
            // The clip is saved and the window marked busy before Act starts, so the saved
            // settings are the ones the action runs with, and grid cells are frozen before the
            // work begins.
            if (!ReadyToAct) return;
            if (Global.MainWindow.IsPreviewerOn) Global.MainWindow.Previewer.Hide();
            SaveActionClip();
            Global.MainWindow.WorkStatus = WorkStatus.Busy;
            Global.MainWindow.UpdateRibbon();
            Global.Grid.FreezeCells(true);
            Act();
        }
        public virtual void OnTabPageChanged()
        {}
        /// <summary>
        /// Subscribes to VirtualActor's static events; each call adds another subscription of the
        /// same handlers.
        /// </summary>
        public static void InstallHandlersForActor(EventHandler<ProcessItemEventArgs> itemStartedHandler, EventHandler<ProcessItemEventArgs> itemFinishedHandler, EventHandler<ProcessItemEventArgs> allItemsFinishedHandler)
        {
            VirtualActor.ItemStarted += itemStartedHandler;
            VirtualActor.ItemFinished += itemFinishedHandler;
            VirtualActor.AllItemsFinished += allItemsFinishedHandler;
        }
        public virtual void Load()
        {
            if (!ComponentsInitialized) Initialize();
        }
        /// <summary>
        /// Shows the tip at most once per page instance, and never when the tip is null or empty.
        /// </summary>
        public void ShowHelpTip()
        {
            var helpTip = HelpTip;
            if (string.IsNullOrEmpty(helpTip) || _helpTipShown) return;
            Global.MainWindow.ShowInformation(helpTip);
            _helpTipShown = true;
        }
        /// <summary>
        /// A clip without a Common element resets overwrite and mirroring to false and the prefix
        /// and suffix to empty. Otherwise bool.Parse reads the True or False text written by
        /// ExportActionClip and throws FormatException on anything else, including a missing
        /// attribute.
        /// </summary>
        public virtual void ImportActionClip(XmlElement actionClipNode)
        {
            var fo = Global.MainWindow;
            var commonNodes = actionClipNode.GetElementsByTagName(CommonTag);
            
            if (commonNodes.Count == 0)
            {
                fo.OverwriteExistingFile = false;
                fo.MirrorFolderStructure = false;
                fo.FileNamePrefix = string.Empty;
                fo.FileNameSuffix = string.Empty;
                return;
            }

            var common = (XmlElement) commonNodes[0];
            var overwriteExistingFile = bool.Parse(common.GetAttribute(OverwriteExistingFileAttr));
            var mirrorFolderStructure = bool.Parse(common.GetAttribute(MirrorFolderStructureAttr));
            var fileNamePrefix = common.GetAttribute(FileNamePrefixAttr);
            var fileNameSuffix = common.GetAttribute(FileNameSuffixAttr);
            fo.OverwriteExistingFile = overwriteExistingFile;
            fo.MirrorFolderStructure = mirrorFolderStructure;
            fo.FileNamePrefix = fileNamePrefix;
            fo.FileNameSuffix = fileNameSuffix;
        }
        /// <summary>
        /// Appends a Common element holding the four output options; derived pages call this first
        /// and add their own element after it.
        /// </summary>
        public virtual void ExportActionClip(XmlElement actionClipNode)
        {
            var xmlDoc = actionClipNode.OwnerDocument;
            var commonElement = xmlDoc.CreateElement(CommonTag);
            var fo = Global.MainWindow;
            commonElement.SetAttribute(OverwriteExistingFileAttr, fo.OverwriteExistingFile.ToString());
            commonElement.SetAttribute(MirrorFolderStructureAttr, fo.MirrorFolderStructure.ToString());
            commonElement.SetAttribute(FileNamePrefixAttr, fo.FileNamePrefix);
            commonElement.SetAttribute(FileNameSuffixAttr, fo.FileNameSuffix);
            actionClipNode.AppendChild(commonElement);
        }
        #endregion
    }
}
