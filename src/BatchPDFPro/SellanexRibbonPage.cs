/*
 * Base for every ribbon tab page: it declares what formats a page accepts and produces, builds its
 * controls lazily, and runs the shared steps before an action. Construction may start a background
 * worker that calls DoBackgroundLoading and NewUpObjects. Initialize, reached through Load on
 * first use, waits for that worker and repeats the work on the calling thread if it threw. It then
 * calls InitializeComponent and InstallEventHandlers. StartAction checks readiness, saves an
 * action clip, marks the window busy and freezes the grid before the subclass's Act runs.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Xml;
using Elegant.Ui;
using NLog;
using System.Linq;
using ZetaLongPaths;

namespace BatchPDFPro
{
    abstract class SellanexRibbonPage : RibbonTabPage
    {
        /// <summary>
        /// ImportActionClip and ExportActionClip must agree on this element name and on the four
        /// attribute names below, or exported clips will not import.
        /// </summary>
        private const string commonTag = "Common";

        // Common attributes
        private const string overwriteExistingFileAttr = "OverwriteExistingFile";
        private const string mirrorFolderStructureAttr = "MirrorFolderStructure";
        private const string fileNamePrefixAttr = "FileNamePrefix";
        private const string fileNameSuffixAttr = "FileNameSuffix";

        /// <summary>
        /// Set once InitializeComponent finishes; Load checks it to skip Initialize after the page
        /// is built.
        /// </summary>
        protected bool ComponentsInitialized;

        /// <summary>
        /// Subclasses can attach this to control events so that any change refreshes the act button
        /// through UpdatePage.
        /// </summary>
        protected readonly EventHandler DefaultHandler;

        private BackgroundWorker _backgroundLoader;
        /// <summary>
        /// Volatile so the polling loop in Initialize sees the worker thread's write.
        /// </summary>
        private volatile bool _backgroundLoadingFinished;
        /// <summary>
        /// Starts true; the worker clears it only when loading throws, which makes Initialize redo
        /// the loading.
        /// </summary>
        private bool _backgroundLoadingSucceeded;
        /// <summary>
        /// Limits ShowHelpTip to one display per page instance.
        /// </summary>
        private bool _helpTipShown;

        public abstract bool IsParallel { get; }

        protected abstract void Act();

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
            // Defaults to a single format; IsValidItem accepts a path if any listed format matches
            // it.
            get { return new[] {SourceFormat}; }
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

        public string DefaultActionClipName
        {
            get
            {
                // Example: a page named "CompressPage" gives "Compress" plus Helper.TimeStamp;
                // every occurrence of "Page" is removed, and any character invalid in a file name
                // becomes '_'.
                string name = Name.Replace("Page", string.Empty);
                foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                {
                    name = name.Replace(c, '_');
                }

                return name + Helper.TimeStamp;
            }
        }

        protected SellanexRibbonPage()
        {
            _backgroundLoadingSucceeded = true;

            // Runs from the base constructor, so NeedBackgroundLoading is read through a virtual
            // call before derived constructors run; an override must not depend on derived-class
            // fields.
            StartBackgroundLoader();

            DefaultHandler = (sender, e) => UpdatePage();

            // Every page shows the id, source and status columns; DestinationPage adds the
            // destination column.
            VisibleColumns = new System.Collections.ObjectModel.Collection<SellanexGridBase<string>.SellanexGridColumnInfo>
                {
                    Global.Grid.Id, Global.Grid.Source, Global.Grid.Status
                };
        }

        private void StartBackgroundLoader()
        {
            if (!NeedBackgroundLoading)
            {
                return;
            }

            _backgroundLoader = new BackgroundWorker();
            // NewUpObjects runs here, on the worker thread, creating controls and the actor off
            // the window thread.
            _backgroundLoader.DoWork += (sender, args) =>
                {
                    try
                    {
                        DoBackgroundLoading();
                        NewUpObjects();
                    }
                    catch
                    {
                        // The exception is swallowed; Initialize sees the flag and repeats both
                        // calls.
                        _backgroundLoadingSucceeded = false;
                    }
                    finally
                    {
                        // Set on the worker thread so a waiting window thread is released.
                        _backgroundLoadingFinished = true;
                    }
                };
            _backgroundLoader.RunWorkerCompleted += (sender, args) => _backgroundLoadingFinished = true;
            _backgroundLoader.RunWorkerAsync();
        }

        protected virtual void DoBackgroundLoading()
        {
            // When Initialize retries after a failed background load, this lowers the priority of
            // the calling thread as well.
            Thread.CurrentThread.Priority = ThreadPriority.Lowest;
        }

        protected virtual void InstallEventHandlers()
        {
        }

        public virtual void Initialize()
        {
            if (NeedBackgroundLoading)
            {
                // Spins until the worker's finally block sets the flag, keeping the calling thread
                // busy meanwhile.
                while (!_backgroundLoadingFinished)
                {
                    // Waiting for heavy resource loading to complete.
                }
                // Retried on this thread; an exception here propagates to the caller of
                // Initialize.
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

            // The controls must exist before this; InstallEventHandlers comes last so handlers
            // attach to built controls.
            InitializeComponent();
            ComponentsInitialized = true;

            InstallEventHandlers();
        }

        protected virtual void NewUpObjects()
        {
            InitializeActor();
        }

        protected virtual void InitializeComponent()
        {
        }

        protected virtual void InitializeActor()
        {
        }

        protected void SaveActionClip()
        {
            if (!ActionClipEnabled)
            {
                return;
            }

            XmlDocument doc;
            // Returns a node and its owning document; if any listed clip file holds an equal node,
            // no duplicate is written.
            XmlElement actionClipNode = SellanexActionClip.CreateActionClipNode(out doc);

            foreach (SellanexActionClip actionClip in Global.MainWindow.ActionClipManager.ActionClipsList)
            {
                if (SellanexActionClip.IsEqualActionClipNode(SellanexActionClip.ExtractActionClipNode(actionClip.FullName),
                                                         actionClipNode))
                {
                    return;
                }
            }

            // The file lives in ActionClipsDir and is named from DefaultActionClipName, so each
            // name carries a timestamp.
            string fullName = SellanexActionClip.ActionClipsDir + DefaultActionClipName + ".xml";
            SellanexActionClip.ExportActionClip(fullName, doc);
        }

        public virtual void UpdatePage()
        {
            // Update the state of act button according to the current page/state.
            Global.MainWindow.UpdateActButton();
        }

        /// <summary>
        /// Check the validity of an source item.
        /// </summary>
        /// <param name="item">Source item to be checked.</param>
        public virtual bool IsValidItem(string item)
        {
            // Empty or missing paths fail before ZlpFileInfo is built.
            if (string.IsNullOrEmpty(item) || !IoUtils.FileExists(item))
            {
                return false;
            }

            var itemInfo = new ZlpFileInfo(item);
            // A file with no extension fails even when a format might match; otherwise at least
            // one entry of SourceFormats must accept the path.
            return !string.IsNullOrEmpty(itemInfo.Extension) &&
                   SourceFormats.Any(format => format.IsOneOf(item));
        }

        public bool IsColumnVisible(SellanexGridBase<string>.SellanexGridColumnInfo colHead)
        {
            return VisibleColumns.Contains(colHead);
        }

        public virtual string GetDestination(string item)
        {
            // Example: "C:\in\a.pdf" gives "a" plus DestinationFormat.Extension; the folder part
            // is dropped.
            return ZlpPathHelper.GetFileNameWithoutExtension(item) + DestinationFormat.Extension;
        }

        public void StartAction()
        {
            // With no grid items the user gets a tip and nothing else changes.
            if (!ReadyToAct)
            {
                Global.MainWindow.ShowInformation(Properties.Resources.Tip_AddFileFirst);
                return;
            }

            if (Global.MainWindow.IsPreviewerOn)
            {
                Global.MainWindow.Previewer.Hide();
            }

            // The clip is saved before the window is marked busy and the grid frozen; Act is the
            // last step.
            SaveActionClip();

            Global.MainWindow.WorkStatus = WorkStatus.Busy;
            Global.MainWindow.UpdateRibbon();
            Global.Grid.FreezeCells(true);

            Act();
        }

        public virtual void OnTabPageChanged()
        {
        }

        public static void InstallHandlersForActor(EventHandler<ProcessItemEventArgs> itemStartedHandler,
                                                   EventHandler<ProcessItemEventArgs> itemFinishedHandler,
                                                   EventHandler<ProcessItemEventArgs> allItemsFinishedHandler)
        {
            // These are static events, so each call adds another subscription that receives events
            // from every actor; this class never removes them.
            VirtualActor.ItemStarted += itemStartedHandler;
            VirtualActor.ItemFinished += itemFinishedHandler;
            VirtualActor.AllItemsFinished += allItemsFinishedHandler;
        }

        public virtual void Load()
        {
            if (!ComponentsInitialized) Initialize();
        }

        public void ShowHelpTip()
        {
            string tip = HelpTip;
            if (string.IsNullOrEmpty(tip) || _helpTipShown)
            {
                return;
            }

            Global.MainWindow.ShowInformation(tip);
            _helpTipShown = true;
        }

        public virtual void ImportActionClip(XmlElement actionClipNode)
        {
            MainForm mainForm = Global.MainWindow;

            var commonNodeList = actionClipNode.GetElementsByTagName(commonTag);
            // A clip with no Common element resets all four settings to false or empty rather than
            // keeping the current values.
            if (commonNodeList.Count == 0)
            {
                mainForm.OverwriteExistingFile = false;
                mainForm.MirrorFolderStructure = false;
                mainForm.FileNamePrefix = string.Empty;
                mainForm.FileNameSuffix = string.Empty;
                return;
            }

            var common = (XmlElement) commonNodeList[0];
            // bool.Parse throws FormatException when the attribute is absent, because GetAttribute
            // then returns an empty string, or when it is not a boolean literal; prefix and suffix
            // accept any string.
            var overwriteExistingFile = bool.Parse(common.GetAttribute(overwriteExistingFileAttr));
            var mirrorFolderStructure = bool.Parse(common.GetAttribute(mirrorFolderStructureAttr));
            var filenamePrefix = common.GetAttribute(fileNamePrefixAttr);
            var filenameSuffix = common.GetAttribute(fileNameSuffixAttr);

            // All values are read before any is assigned, so a bad attribute leaves the window's
            // settings unchanged.
            mainForm.OverwriteExistingFile = overwriteExistingFile;
            mainForm.MirrorFolderStructure = mirrorFolderStructure;
            mainForm.FileNamePrefix = filenamePrefix;
            mainForm.FileNameSuffix = filenameSuffix;
        }

        public virtual void ExportActionClip(XmlElement actionClipNode)
        {
            XmlElement common = actionClipNode.OwnerDocument.CreateElement(commonTag);

            MainForm mainForm = Global.MainWindow;
            // bool.ToString writes "True" or "False", which bool.Parse in ImportActionClip reads
            // back.
            common.SetAttribute(overwriteExistingFileAttr, mainForm.OverwriteExistingFile.ToString());
            common.SetAttribute(mirrorFolderStructureAttr, mainForm.MirrorFolderStructure.ToString());
            common.SetAttribute(fileNamePrefixAttr, mainForm.FileNamePrefix);
            common.SetAttribute(fileNameSuffixAttr, mainForm.FileNameSuffix);

            actionClipNode.AppendChild(common);
        }
    }
}
