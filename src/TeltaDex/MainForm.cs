/*
 * Runs the main window of a batch PDF tool. It builds a ribbon with one page per operation, a file
 * grid, an action clips panel, a hidden previewer and, once the window is first shown, a bottom
 * command panel, then routes the application commands to the grid and to the current page. Files
 * enter through the Add Files and Add Folder commands or by drag and drop. Folder scans report
 * back through ItemRetrievor callbacks that are marshalled to the UI thread. Start flips the Act
 * button to Stop and hands the work to the current page. Actor events then add and remove loading
 * circles, and the final event reports the counts, sets Status back to Idle and clears the static
 * cancel flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using BatchPDFPro;
using BatchPDFPro.Actors;
using BatchPDFPro.Controls;
using BatchPDFPro.ErrorHandling;
using BatchPDFPro.Previewer;
using BatchPDFPro.SellanexDropDown;
using BatchPDFPro.SellanexGrid;
using BatchPDFPro.SellanexRibbonPages;
using BatchPDFPro.Utilities;
using Elegant.Ui;
using TeltaDex.Properties;
using Button = Elegant.Ui.Button;
using Control = System.Windows.Forms.Control;

namespace TeltaDex
{
    partial class MainForm : Form
    {
        /// <summary>
        /// Subtracted from the form width when the grid is sized, leaving a margin beside the
        /// action clips panel.
        /// </summary>
        const int GridVerticalScrollbarWidth = 20;
        /// <summary>
        /// The width of the action clips panel at the right of the grid: its designer's width, which
        /// its tool strip needs.
        /// </summary>
        const int ActionClipManagerWidth = 489;
        /// <summary>
        /// Static cancel flag, read and written through ActionCancelled. StopAction sets it;
        /// ActionDone reads it to choose the message and then clears it.
        /// </summary>
        static bool _cancelAction;
        /// <summary>
        /// Created in InitializeComponent and disposed in Dispose.
        /// </summary>
        IContainer components;

        FormFrameSkinner formFrameSkinner;

        /// <summary>
        /// This field and the buttons below are created only in InitializeCommandPanel during
        /// OnShown, so they are null until the window is first shown.
        /// </summary>
        TransparentPanel CommandPanel;
        Button AddFilesButton;
        Button AddFolderButton;
        Button FeedbackButton;
        Button MoveUp;
        Button MoveDown;
        Button RemoveSelection;
        /// <summary>
        /// Supplies OutputFolder and is the only state persisted by Save when the form closes.
        /// </summary>
        OutputFolderHistoryDropDown OutputFolderButton;
        PopupMenu OutputFolderHistory;
        /// <summary>
        /// One button serves both Start and Stop; SwitchAction swaps its command, label and images.
        /// </summary>
        Button Act;
        /// <summary>
        /// Created directly by InitializeComponent and made CurrentPage by the constructor; every
        /// other page is added through AddRibbonPage.
        /// </summary>
        TextToPdfPage TextToPdfPage;
        internal SellanexGrid DataGrid;

        public WorkStatus Status { get; set; }
        /// <summary>
        /// Second name for Status; both read and write the same auto-property.
        /// </summary>
        public WorkStatus WorkStatus { get { return Status; } set { Status = value; } }
        public bool IsBusy { get { return (Status == WorkStatus.Busy); } }

        /// <summary>
        /// The single source format of the current page, which drag and drop passes to its folder
        /// scan.
        /// </summary>
        public FileFormat Format
        {
            get { return CurrentPage.SourceFormat; }
        }

        /// <summary>
        /// All source formats of the current page, used by the file dialog filter and by
        /// AddFolder's scan.
        /// </summary>
        FileFormat[] Formats
        {
            get { return CurrentPage.SourceFormats; }
        }

        string FormatsFilterString
        {
            get { return FileFormat.MergeFilterString(Formats); }
        }

        /// <summary>
        /// The page that is currently active on RibbonBar.
        /// </summary>
        public SellanexRibbonPage CurrentPage { get; private set; }

        /// <summary>
        /// The page that was active on RibbonBar before the current page.
        /// </summary>
        public SellanexRibbonPage PreviousPage { get; private set; }

        /// <summary>
        /// True while the grid is updated for a newly selected page.
        /// </summary>
        public bool TabPageChanging { get; private set; }

        public bool OverwriteExistingFile { get; set; }
        public bool MirrorFolderStructure { get; set; }
        public string FileNamePrefix { get; set; } = string.Empty;
        public string FileNameSuffix { get; set; } = string.Empty;

        internal Previewer Previewer { get; private set; }
        public bool IsPreviewerOn { get { return Previewer.Visible; } }
        internal ActionClipsManager ActionClipManager { get; private set; }

        public static bool ActionCancelled
        {
            get { return _cancelAction; }
            set { _cancelAction = value; }
        }

        /// <summary>
        /// Compares the operating system's foreground window handle with this form's handle.
        /// </summary>
        bool IsForegroundWindow { get { return (WinApi.GetForegroundWindow() == this.Handle); } }

        public string OutputFolder
        {
            get { return OutputFolderButton.DefaultOutputFolder; }
        }

        bool IsRunningInBackground { get { return !IsForegroundWindow; } }

        /// <summary>
        /// Gets the RibbonBar of the MainForm.
        /// </summary>
        public Ribbon RibbonBar { get; private set; }

        /// <summary>
        /// Called once from the constructor, after InitializeComponent, because it subscribes to
        /// DataGrid and RibbonBar, which must exist by then.
        /// </summary>
        void InstallHandlers()
        {
            ApplicationCommands.AddFiles.Executed += AddFilesExecuted;
            ApplicationCommands.AddFolder.Executed += AddFolderExecuted;
            ApplicationCommands.Start.Executed += StartExecuted;
            ApplicationCommands.Stop.Executed += StopExecuted;
            ApplicationCommands.RemoveSelection.Executed += RemoveSelectionExecuted;
            ApplicationCommands.MoveUp.Executed += MoveUpExecuted;
            ApplicationCommands.MoveDown.Executed += MoveDownExecuted;

            DataGrid.DragDrop += DataGridDragDrop;
            DataGrid.DragEnter += DataGridDragEnter;

            // A ribbon resize changes the ribbon height, so the grid and panels below it are
            // refitted.
            RibbonBar.Resize += (sender, args) => AdjustControls();
            RibbonBar.SelectedTabPageChanged += RibbonBarSelectedTabPageChanged;
        }

        public MainForm()
        {
            // Assigned before the controls are built, so Global.MainWindow already refers to this
            // form while InitializeComponent runs.
            Global.MainWindow = this;

            InitializeComponent();

            InstallHandlers();

            // The first page is current from the start; PreviousPage stays null until the first
            // page change.
            CurrentPage = TextToPdfPage;
            PreviousPage = null;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Fitted before the grid lays out its columns, after the form's font scaling.
            AdjustControls();
            // The grid loads first, then the current page, then the action clips list.
            DataGrid.Load();
            CurrentPage.Load();
            ActionClipManager.ReloadGrid();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // Order matters: the command panel buttons are created in InitializeCommandPanel, so
            // UpdateCommandBarControls must run after it. The previewer is fitted once the panel
            // exists.
            CloseSplashScreen();
            ShowMainWindow();
            // Registers the three actor callbacks through a static method on the page class, which
            // then raises ActorItemStarted, ActorItemFinished and ActorAllItemsFinished.
            SellanexRibbonPage.InstallHandlersForActor(ActorItemStarted, ActorItemFinished, ActorAllItemsFinished);

            InitializeCommandPanel();
            AdjustControls();
            UpdateCommandBarControls();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);

            // Only a user close is refused while work runs; closes for any other CloseReason go
            // ahead.
            if ((e.CloseReason == CloseReason.UserClosing) && IsBusy)
            {
                e.Cancel = true;
                return;
            }

            // base.OnFormClosing has already raised FormClosing, so clearing Cancel here overrides
            // any handler that set it.
            e.Cancel = false;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);

            // Runs after the form has closed, so the output folder history is saved on every close
            // that goes through.
            Save();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // A minimized window has no usable client area to fit controls into; the next resize
            // after restoring refits them.
            if (WindowState == FormWindowState.Minimized)
                return;

            AdjustControls();
        }

        /// <summary>
        /// Returns the page of RibbonBar with this Name and makes it the current page; a caller that
        /// only looks the page up (an action clip's Page) passes select false.
        /// </summary>
        public SellanexRibbonPage GetPageByName(string name, bool select = true)
        {
            // Linear search that stops at the first page whose Name matches. For pages added by
            // AddRibbonPage that Name is the type name.
            foreach (SellanexRibbonPage page in RibbonBar.TabPages)
            {
                if (page.Name != name) continue;
                if (select) RibbonBar.SelectedTabPage = page;
                return page;
            }
            // No page has that name; the selection is left unchanged.
            return null;
        }

        void RibbonBarSelectedTabPageChanged(object sender, EventArgs e)
        {
            var page = RibbonBar.SelectedTabPage as SellanexRibbonPage;
            // Ignores tab pages that are not SellanexRibbonPage and a reselection of the page that
            // is already current.
            if (page == null || page == CurrentPage) return;

            // The old page is kept in PreviousPage before the switch so that it can be notified
            // below.
            PreviousPage = CurrentPage;
            CurrentPage = page;
            CurrentPage.Load();
            // The previewer shows the previous page's mark; hiding it releases every Preview toggle.
            if (IsPreviewerOn) Previewer.Hide();

            // The grid drops or replaces the rows that don't fit the new page and shows its columns.
            TabPageChanging = true;
            UpdateGrid();
            TabPageChanging = false;

            // Both pages are told about the change only after the grid has been updated for the
            // new page.
            PreviousPage.OnTabPageChanged();
            CurrentPage.OnTabPageChanged();
            ActionClipManager.ReloadGrid();
            UpdateRibbon();
            CurrentPage.ShowHelpTip();
        }

        /// <summary>
        /// Fits the client controls, then reapplies the shared minimum window size.
        /// </summary>
        void AdjustControls()
        {
            FitClientControls();
            MinimumSize = Global.MinimumSizeOfMainForm;
        }

        void AddFilesExecuted(object sender, CommandExecutedEventArgs e)
        {
            AddFiles();
        }

        void AddFiles()
        {
            // Opens the file dialog filtered to the current page's formats and adds the chosen
            // files in one batch through the callback.
            FilesSelectorWrapper.GetFiles(FormatsFilterString, true, items => AddItemsToGrid(items));
        }

        void AddFolderExecuted(object sender, CommandExecutedEventArgs e)
        {
            AddFolder();
        }

        void AddFolder()
        {
            // The callback receives the chosen folders and scans them with every subdirectory for
            // any of the current page's formats.
            FolderSelectorWrapper.GetFolder(items =>
            {
                var itemRetrievor = new ItemRetrievor(Formats, OnFindingComplete, OnItemFound);

                itemRetrievor.RetrieveFolders(SearchOption.AllDirectories, items);

                // Called right after the scan starts, so UpdateCommandBarControls can disable the
                // panel while ItemRetrievor.IsBusy holds.
                UpdateRibbon();
            });
        }

        void StartExecuted(object sender, CommandExecutedEventArgs e)
        {
            // The button is switched to Stop before the work starts, so the same button can cancel
            // the run.
            SwitchAction(ActionType.Stop);

            StartAction();
        }

        void StartAction()
        {
            CurrentPage.StartAction();
        }

        void StopExecuted(object sender, CommandExecutedEventArgs e)
        {
            // Disabling Act prevents a second stop request. ActionDone later re-enables it through
            // UpdateRibbon, UpdateCommandBarControls and UpdateActButton.
            Act.Enabled = false;

            StopAction();
        }

        void StopAction()
        {
            // Stopping only shows a notice and raises the flag; nothing is interrupted here. The
            // flag is exposed through ActionCancelled, and ActionDone clears it.
            string message = Resources.CancellingAction;

            ShowInformation(message);

            _cancelAction = true;
        }

        void RemoveSelectionExecuted(object sender, CommandExecutedEventArgs e)
        {
            DataGrid.RemoveSelection();
            // Removing or moving rows changes their order, so the Id column is refreshed
            // afterwards.
            DataGrid.UpdateColumn(DataGrid.Id);
        }

        void MoveUpExecuted(object sender, CommandExecutedEventArgs e)
        {
            DataGrid.MoveUpSelection();
            DataGrid.UpdateColumn(DataGrid.Id);
        }

        void MoveDownExecuted(object sender, CommandExecutedEventArgs e)
        {
            DataGrid.MoveDownSelection();
            DataGrid.UpdateColumn(DataGrid.Id);
        }

        void DataGridDragDrop(object sender, DragEventArgs e)
        {
            IDataObject data = e.Data;

            if (!data.GetDataPresent(DataFormats.FileDrop)) return;

            // FileDrop data is an array of paths, which may mix files and folders.
            var paths = (string[])data.GetData(DataFormats.FileDrop, false);

            var folders = new List<string>();
            var files = new List<string>();

            // Each path goes to the list matching what exists on disk. For example, dropping a.txt
            // and folder D gives files [a.txt] and folders [D]; a path that no longer exists is
            // dropped.
            foreach (string path in paths)
            {
                if (File.Exists(path))
                    files.Add(path);

                if (Directory.Exists(path))
                    folders.Add(path);
            }

            // Files are added in one batch and Act is refreshed; AddItemsToGrid does nothing while
            // work is running.
            AddItemsToGrid(files.ToArray());

            if (folders.Count > 0)
            {
                // Folders are scanned with every subdirectory, filtered by the current page's
                // single Format, with the same callbacks as AddFolder.
                var itemRetrievor = new ItemRetrievor(Format, OnFindingComplete, OnItemFound);

                itemRetrievor.RetrieveFolders(SearchOption.AllDirectories, folders.ToArray());

                UpdateRibbon();
            }
        }

        void DataGridDragEnter(object sender, DragEventArgs e)
        {
            // A drop is accepted, shown as a copy, only when no work or folder scan is running and
            // the data holds file paths. Otherwise the cursor shows that no drop is possible.
            if (!IsBusy && !ItemRetrievor.IsBusy && e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
                return;
            }

            e.Effect = DragDropEffects.None;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the ribbon with TextToPdfPage plus 18 further pages, then the grid below the
        /// ribbon, the action clips manager and a hidden previewer at the ribbon's bottom edge. The
        /// command panel is not built here. TextToPdfPage gets the fixed name "TextToPdfPage";
        /// every other page is named after its type, and GetPageByName looks pages up by that name.
        /// </summary>
        void InitializeComponent()
        {
            components = new Container();

            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));

            RibbonBar = new Ribbon();
            DataGrid = new SellanexGrid();
            TextToPdfPage = new TextToPdfPage();

            formFrameSkinner = new FormFrameSkinner();
            ((ISupportInitialize)(RibbonBar)).BeginInit();
            ((ISupportInitialize)(TextToPdfPage)).BeginInit();
            SuspendLayout();

            RibbonBar.AllowMinimizing = true;
            RibbonBar.MinimizeButtonVisible = false;
            RibbonBar.ApplicationButtonVisible = false;
            RibbonBar.Dock = DockStyle.Top;
            RibbonBar.HelpButtonVisible = false;
            RibbonBar.Id = "56eb00f4-b322-4624-ba74-6437b2fbe83f";
            RibbonBar.Location = new System.Drawing.Point(0, 0);
            RibbonBar.Name = "RibbonBar";
            RibbonBar.QuickAccessToolbarPlacementMode = QuickAccessToolbarPlacementMode.BelowRibbon;
            RibbonBar.Size = new System.Drawing.Size(884, 151);
            RibbonBar.TabIndex = 0;

            RibbonBar.TabPages.AddRange(new RibbonTabPage[] { TextToPdfPage });

            InitializeRibbonPage(TextToPdfPage, "TextToPdfPage", Resources.MainForm_DefaultTabText);
            AddRibbonPage(new HtmlToPdfPage(), Resources.MainForm_HtmlToPdf);
            AddRibbonPage(new OfficeToPdfPage(), Resources.MainForm_OfficeToPdf);
            AddRibbonPage(new ImageRtfXpsToPdfPage(), Resources.MainForm_ImageToPdf);
            AddRibbonPage(new MergePage(), Resources.MainForm_Merge);
            AddRibbonPage(new SplitPage(), Resources.MainForm_Split);
            AddRibbonPage(new CompressPage(), Resources.MainForm_Compress);
            AddRibbonPage(new EncryptPage(), Resources.MainForm_Encrypt);
            AddRibbonPage(new DecryptPage(), Resources.MainForm_Decrypt);
            AddRibbonPage(new UnlockPage(), Resources.MainForm_Unlock);
            AddRibbonPage(new SignPage(), Resources.MainForm_Sign);
            AddRibbonPage(new MetadataPage(), Resources.MainForm_Metadata);
            AddRibbonPage(new TextWatermarkPage(), Resources.MainForm_TextWatermark);
            AddRibbonPage(new ImageWatermarkPage(), Resources.MainForm_ImageWatermark);
            AddRibbonPage(new StampPage(), Resources.MainForm_Stamp);
            AddRibbonPage(new AttachPage(), Resources.MainForm_Attach);
            AddRibbonPage(new TextExtractionPage(), Resources.MainForm_TextExtraction);
            AddRibbonPage(new ImageExportPage(), Resources.MainForm_ImageExport);
            AddRibbonPage(new OcrPage(), Resources.MainForm_Ocr);

            DataGrid.AllowDrop = true;
            DataGrid.AutoStretchColumnsToFitWidth = true;
            DataGrid.BorderStyle = BorderStyle.FixedSingle;
            DataGrid.Location = new System.Drawing.Point(0, RibbonBar.Height);
            DataGrid.Name = "DataGrid";
            DataGrid.OptimizeMode = SourceGrid.CellOptimizeMode.ForRows;
            DataGrid.SelectionMode = SourceGrid.GridSelectionMode.Row;
            DataGrid.Size = new System.Drawing.Size(Width, 600);
            DataGrid.TabIndex = 1;
            DataGrid.TabStop = true;

            formFrameSkinner.Form = this;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(227, 230, 232);
            WindowState = FormWindowState.Maximized;
            Previewer = new Previewer { Visible = false, Location = new System.Drawing.Point(0, RibbonBar.Height) };
            ActionClipManager = new ActionClipsManager();

            Controls.Add(RibbonBar);
            Controls.Add(DataGrid);
            Controls.Add(ActionClipManager);
            Controls.Add(Previewer);
            Icon = (System.Drawing.Icon)resources.GetObject("TeltaDex");
            Name = "MainForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Batch Text to PDF";

            ((ISupportInitialize)(RibbonBar)).EndInit();
            ((ISupportInitialize)(TextToPdfPage)).EndInit();

            ResumeLayout(false);
            PerformLayout();
        }

        void AddLoadingCircle(ProcessItemEventArgs e)
        {
            // Shows a busy marker on the grid row with the event's index.
            DataGrid.AddLoadingCircle(e.Index);
        }

        void ActorItemStarted(object sender, ProcessItemEventArgs e)
        {
            // Actor events may arrive on a worker thread. Control.Invoke runs the update on the UI
            // thread and blocks the worker until it finishes.
            if (this.InvokeRequired)
            {
                this.Invoke(new ProcessEventConsumer(AddLoadingCircle), e);
                return;
            }

            AddLoadingCircle(e);
        }

        void RemoveLoadingCircle(ProcessItemEventArgs e)
        {
            // Passes the whole event to the grid, which removes the marker of the finished item.
            DataGrid.RemoveLoadingCircle(e);
        }

        void ActorItemFinished(object sender, ProcessItemEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new ProcessEventConsumer(RemoveLoadingCircle), e);
                return;
            }

            RemoveLoadingCircle(e);
        }

        void ActionDone(ProcessItemEventArgs e)
        {
            // The button returns to Start before the report is shown.
            SwitchAction(ActionType.Start);

            var report = e.Report;

            // Read before _cancelAction is cleared further down, so a cancelled run reports as
            // cancelled.
            var message = ActionCancelled ? Resources.ActionCancelled : Resources.ActionDone;

            message += "\r\n";

            var reportText = Resources.ActionReport;

            // Fills the placeholders of the report template. With 5 done, 1 error and 0 undone,
            // {done} becomes 5, {error} becomes "1 " with a trailing space, {undone} becomes 0,
            // and one space is appended to the end of the text.
            reportText = reportText.Replace("{done}", report.DoneItemsCount.ToString()) + " ";
            reportText = reportText.Replace("{error}", report.ErrorItemsCount.ToString() + " ");
            reportText = reportText.Replace("{undone}", report.UndoneItemsCount.ToString());

            message += reportText;

            // A line about errors is added only when at least one item failed.
            if (report.ErrorItemsCount > 0)
            {
                message += "\r\n" + Resources.ErrorsOccurred;
            }

            ShowInformation(message);

            // Status must be Idle before UpdateRibbon, so that UpdateCommandBarControls takes its
            // enabling branch and refreshes Act.
            Status = WorkStatus.Idle;

            _cancelAction = false;

            UpdateRibbon();

            // Unfreezes the grid cells.
            DataGrid.FreezeCells(false);
        }

        void ActorAllItemsFinished(object sender, ProcessItemEventArgs e)
        {
            if (this.InvokeRequired)
            {
                // The final event is also marshalled. Invoke waits, so the worker resumes only
                // after the report is shown and the UI is reset.
                this.Invoke(new ProcessEventConsumer(ActionDone), e);
                return;
            }

            ActionDone(e);
        }

        void OnItemFound(string item, string rootDirectory)
        {
            // The root folder lets the output mirror the folder structure below it.
            RootFolderTable.Add(item, rootDirectory);

            // The root table is filled on the calling thread; only the grid update is marshalled
            // to the UI thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<string>(AddItemToGrid), item);
                return;
            }

            AddItemToGrid(item);
        }

        void OnFindingComplete()
        {
            // The found items were added one by one; only the Act button is left to refresh.
            if (this.InvokeRequired)
            {
                this.Invoke(new ItemRetrievor.FindingComplete(UpdateActButton));
                return;
            }

            UpdateActButton();
        }

        /// <summary>
        /// Adds a single item without refreshing Act. OnFindingComplete does that once at the end
        /// of a scan, and nothing is added while work runs.
        /// </summary>
        void AddItemToGrid(string item)
        {
            if (IsBusy) return;

            DataGrid.AddItem(item);
        }

        /// <summary>
        /// The batch path used by the file dialog and by drop; Act is refreshed once after all
        /// items are added.
        /// </summary>
        void AddItemsToGrid(string[] items)
        {
            if (IsBusy) return;

            DataGrid.AddItems(items);

            UpdateActButton();
        }

        /// <summary>
        /// Disabling touches only the ribbon. Enabling goes through UpdateRibbon, so the
        /// per-control states are recomputed instead of everything being enabled.
        /// </summary>
        public void EnableRibbon(bool enable)
        {
            if (!enable)
            {
                Helper.EnableControl(RibbonBar, false);

                return;
            }

            Helper.EnableControl(RibbonBar, true);

            UpdateRibbon();
        }

        void UpdateGrid()
        {
            DataGrid.UpdateCells();
        }

        public void UpdateActButton()
        {
            // Act is enabled only when the current page reports ReadyToAct.
            Helper.EnableControl(Act, CurrentPage.ReadyToAct);

            // While work runs, the button keeps its Stop label and command.
            if (!IsBusy)
            {
                SwitchAction(ActionType.Start);
            }
        }

        void UpdateCommandBarControls()
        {
            // A running action or a folder scan disables the current page's parent and the command
            // panel.
            if (ItemRetrievor.IsBusy || IsBusy)
            {
                Helper.EnableControl(CurrentPage.Parent, false, false);

                Helper.EnableControl(CommandPanel, false, true);

                // During a run, Act is refreshed so the Stop button follows ReadyToAct; during a
                // scan alone, Act is left as it is.
                if (IsBusy)
                {
                    UpdateActButton();

                    return;
                }
            }
            else
            {
                // When idle, the fixed buttons are enabled, while the move and remove buttons
                // follow the grid selection.
                Helper.EnableControl(RibbonBar, true);
                Helper.EnableControl(AddFilesButton, true);
                Helper.EnableControl(AddFolderButton, true);
                Helper.EnableControl(OutputFolderButton, true);
                Helper.EnableControl(FeedbackButton, true);

                UpdateMoveGroup();
                UpdateActButton();
            }
        }

        public void UpdateMoveGroup()
        {
            // While work runs, these buttons keep their state.
            if (IsBusy) return;

            // Each button is enabled only when the grid reports that its operation applies to the
            // current selection.
            Helper.EnableControl(MoveUp, DataGrid.CanSelectionMoveUp);
            Helper.EnableControl(MoveDown, DataGrid.CanSelectionMoveDown);
            Helper.EnableControl(RemoveSelection, DataGrid.SelectionExists);
        }

        public void UpdateRibbon()
        {
            UpdateCommandBarControls();

            // The page refreshes its own controls only when neither an action nor a scan is
            // running.
            if (IsBusy || ItemRetrievor.IsBusy) return;

            CurrentPage.UpdatePage();
        }

        public void ShowInformation(string text)
        {
            ShowInformation(text, (MethodInvoker)null);
        }

        public void ShowInformation(string text, int delay)
        {
            ShowInformation(text, null, delay);
        }

        /// <summary>
        /// Can be called from any thread. Off the UI thread, the arguments are packed in parameter
        /// order and Helper's matching overload runs through Invoke, which blocks until it returns.
        /// </summary>
        public void ShowInformation(string text, MethodInvoker messageClickEventCallback)
        {
            if (this.InvokeRequired)
            {
                object[] args = { text, messageClickEventCallback };

                this.Invoke(new NotifierWithEvent(Helper.ShowInformation), args);

                return;
            }

            Helper.ShowInformation(text, messageClickEventCallback);
        }

        /// <summary>
        /// Same marshalling as above for the overload with a display delay. The public
        /// ShowInformation(text, delay) reaches it with no click callback.
        /// </summary>
        void ShowInformation(string text, MethodInvoker messageClickEventCallback, int delay)
        {
            if (this.InvokeRequired)
            {
                object[] args = { text, messageClickEventCallback, delay };

                this.Invoke(new Action<string, MethodInvoker, int>(Helper.ShowInformation), args);

                return;
            }

            Helper.ShowInformation(text, messageClickEventCallback, delay);
        }

        /// <summary>
        /// The warning overloads follow the same pattern as ShowInformation: the short forms pass a
        /// null callback, and each full form marshals to the UI thread when needed.
        /// </summary>
        public void ShowWarning(string text)
        {
            ShowWarning(text, (MethodInvoker)null);
        }

        public void ShowWarning(string text, int delay)
        {
            ShowWarning(text, null, delay);
        }

        void ShowWarning(string text, MethodInvoker messageClickEventCallback)
        {
            if (this.InvokeRequired)
            {
                object[] args = { text, messageClickEventCallback };

                this.Invoke(new NotifierWithEvent(Helper.ShowWarning), args);

                return;
            }

            Helper.ShowWarning(text, messageClickEventCallback);
        }

        void ShowWarning(string text, MethodInvoker messageClickEventCallback, int delay)
        {
            if (this.InvokeRequired)
            {
                object[] args = { text, messageClickEventCallback, delay };

                this.Invoke(new Action<string, MethodInvoker, int>(Helper.ShowWarning), args);

                return;
            }

            Helper.ShowWarning(text, messageClickEventCallback, delay);
        }

        /// <summary>
        /// The error overloads follow the same pattern, each calling the matching Helper.ShowError
        /// overload.
        /// </summary>
        public void ShowError(string text)
        {
            ShowError(text, (MethodInvoker)null);
        }

        public void ShowError(string text, int delay)
        {
            ShowError(text, null, delay);
        }

        void ShowError(string text, MethodInvoker messageClickEventCallback)
        {
            if (this.InvokeRequired)
            {
                object[] args = { text, messageClickEventCallback };

                this.Invoke(new NotifierWithEvent(Helper.ShowError), args);

                return;
            }

            Helper.ShowError(text, messageClickEventCallback);
        }

        void ShowError(string text, MethodInvoker messageClickEventCallback, int delay)
        {
            if (this.InvokeRequired)
            {
                object[] args = { text, messageClickEventCallback, delay };

                this.Invoke(new Action<string, MethodInvoker, int>(Helper.ShowError), args);

                return;
            }

            Helper.ShowError(text, messageClickEventCallback, delay);
        }

        /// <summary>
        /// Passes the exception itself to Helper.ShowError through the ErrorReporter delegate when
        /// called off the UI thread.
        /// </summary>
        public void ShowError(SellanexException ex)
        {
            if (this.InvokeRequired)
            {
                object[] args = { ex };

                this.Invoke(new ErrorReporter(Helper.ShowError), args);

                return;
            }

            Helper.ShowError(ex);
        }

        public void Save()
        {
            OutputFolderButton.Save();
        }

        void ShowMainWindow()
        {
            // Does nothing when the form is already the foreground window. Otherwise it shows the
            // form and asks the OS to bring it to the front.
            if (!IsRunningInBackground)
                return;

            Show();

            WinApi.ShowToFront(Handle);
        }

        void FitClientControl(Control clientControl)
        {
            if (clientControl == null) return;

            // Controls span the ribbon's width, and their height reaches down to the command
            // panel's top.
            int width = RibbonBar.Width;

            if (clientControl == DataGrid)
            {
                // Only the horizontal position of the grid is reset; its top is kept.
                DataGrid.Location = new System.Drawing.Point(0, DataGrid.Top);
            }

            // A zero width, or a panel top at or above the control's top, leaves the size
            // unchanged so it never goes zero or negative. Example: a control at 151 with the
            // panel at 700 gets height 549.
            if ((width > 0) && (CommandPanel.Top - clientControl.Top > 0))
                clientControl.Size = new System.Drawing.Size(width, CommandPanel.Top - clientControl.Top);
        }

        void FitClientControls()
        {
            DataGrid.Location = new System.Drawing.Point(0, RibbonBar.Height);
            // The grid fills the space between the ribbon and the 100-pixel command panel, less a
            // scrollbar margin and the action clips panel. It uses the outer Width and the client
            // height. Example: a 1260-pixel-wide form with an 800-pixel-high client area and a
            // 151-pixel ribbon gives a 751 by 549 grid.
            DataGrid.Size = new System.Drawing.Size(Width - GridVerticalScrollbarWidth - ActionClipManagerWidth, ClientSize.Height - RibbonBar.Height - 100);
            // Placed right of the grid, with the same top and height and a fixed width. With a
            // 751-wide grid it spans x 751 to 1240.
            ActionClipManager.Bounds = new System.Drawing.Rectangle(DataGrid.Right, DataGrid.Top, ActionClipManagerWidth, DataGrid.Height);

            // The previewer covers the grid while it is shown; the command panel exists once the
            // window is shown.
            Previewer.Top = RibbonBar.Height;
            if (CommandPanel != null) FitClientControl(Previewer);
        }

        void AddRibbonPage(SellanexRibbonPage page, string text)
        {
            // Added to the ribbon before it is initialized. Its Name becomes the type name, so
            // MergePage is found by "MergePage".
            RibbonBar.TabPages.Add(page);
            InitializeRibbonPage(page, page.GetType().Name, text);
        }

        static void InitializeRibbonPage(RibbonTabPage page, string name, string text)
        {
            page.Dock = DockStyle.Fill;
            // Each page gets its Id from Helper.GenerateGuid each time the form is built.
            page.Id = Helper.GenerateGuid();
            page.Location = new System.Drawing.Point(0, 0);
            page.Name = name;
            page.Size = new System.Drawing.Size(1212, 101);
            page.TabIndex = 0;
            page.Text = text;
        }

        void SwitchAction(ActionType act)
        {
            // Start and Stop are the only cases handled; any other value leaves Act unchanged. The
            // label puts the current page's action name on a second line.
            switch (act)
            {
                case ActionType.Start:
                    Act.Command = ApplicationCommands.Start;
                    Act.Text = Resources.MainForm_Start + "\r\n" + CurrentPage.ActionName;
                    Act.LargeImages.SetImage(ControlState.Normal, Resources.Start);
                    Act.SmallImages.SetImage(ControlState.Normal, Resources.Start);
                    break;

                case ActionType.Stop:
                    Act.Command = ApplicationCommands.Stop;
                    Act.Text = Resources.MainForm_Stop + "\r\n" + CurrentPage.ActionName;
                    Act.LargeImages.SetImage(ControlState.Normal, Resources.Stop);
                    Act.SmallImages.SetImage(ControlState.Normal, Resources.Stop);
                    break;
            }
        }

        static void CloseSplashScreen()
        {
            // Opens or creates the named manual-reset event and signals it, which releases
            // anything waiting on that name; the handle is closed at once.
            using (EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset, "CloseSplashScreenEventSplashScreenStarter")) ewh.Set();
        }

        /// <summary>
        /// Builds the bottom button bar when the window is first shown. Buttons are 80 by 88
        /// pixels, with wider gaps between groups. Each CommandName binds its button to the
        /// application command of that name, which InstallHandlers routes to this form.
        /// </summary>
        void InitializeCommandPanel()
        {
            CommandPanel = new TransparentPanel();
            AddFilesButton = new Button();
            AddFolderButton = new Button();
            OutputFolderButton = new OutputFolderHistoryDropDown();
            OutputFolderHistory = new PopupMenu();
            MoveUp = new Button();
            MoveDown = new Button();
            RemoveSelection = new Button();
            Act = new Button();
            FeedbackButton = new Button();
            SuspendLayout();

            // Anchored to the bottom, left and right, so the bar follows resizes without being
            // refitted.
            CommandPanel.Anchor =  AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            CommandPanel.BackColor = System.Drawing.Color.Transparent;
            CommandPanel.Controls.Add(AddFilesButton);
            CommandPanel.Controls.Add(AddFolderButton);
            CommandPanel.Controls.Add(OutputFolderButton);
            CommandPanel.Controls.Add(MoveUp);
            CommandPanel.Controls.Add(MoveDown);
            CommandPanel.Controls.Add(RemoveSelection);
            CommandPanel.Controls.Add(Act);
            CommandPanel.Controls.Add(FeedbackButton);
            CommandPanel.Controls.Add(FeedbackButton);
            CommandPanel.Size = new System.Drawing.Size(Width, 100);
            // Its 100-pixel height matches the 100 pixels that FitClientControls keeps free under
            // the grid.
            CommandPanel.Location = new System.Drawing.Point(0, ClientSize.Height - 100);
            CommandPanel.Name = "CommandPanel";

            AddFilesButton.CommandName = "AddFiles";
            AddFilesButton.Id = "13b3a3ce-d1c3-47ba-9cf0-cd7c18f7b4e2";
            AddFilesButton.InformativenessMinimumLevel = "Elegant.Ui.ButtonInformativenessLevel:LargeImage";
            AddFilesButton.LargeImages.Images.AddRange(new[] { new ControlImage("Normal", Resources.AddFiles) });
            AddFilesButton.Location = new System.Drawing.Point(10, 6);
            AddFilesButton.Name = "AddFilesButton";
            AddFilesButton.Size = new System.Drawing.Size(80, 88);
            AddFilesButton.SmallImages.Images.AddRange(new[] { new ControlImage("Normal", Resources.AddFiles) });
            AddFilesButton.TabIndex = 1;
            AddFilesButton.Text = Resources.MainForm_AddFiles;
            AddFilesButton.TextImageRelation = TextImageRelation.ImageAboveText;

            AddFolderButton.CommandName = "AddFolder";
            AddFolderButton.Id = "e54c158b-15e7-4ac1-b4f7-ef4e5985f9a2";
            AddFolderButton.InformativenessMinimumLevel = "Elegant.Ui.ButtonInformativenessLevel:LargeImage";
            AddFolderButton.LargeImages.Images.AddRange(new[] { new ControlImage("Normal", Resources.AddFolder) });
            AddFolderButton.Location = new System.Drawing.Point(100, 6);
            AddFolderButton.Name = "AddFolderButton";
            AddFolderButton.Size = new System.Drawing.Size(80, 88);
            AddFolderButton.SmallImages.Images.AddRange(new[] { new ControlImage("Normal", Resources.AddFolder) });
            AddFolderButton.TabIndex = 2;
            AddFolderButton.Text = Resources.MainForm_AddFolder;
            AddFolderButton.TextImageRelation = TextImageRelation.ImageAboveText;

            OutputFolderButton.Id = "9fa42668-a9bf-408d-b8cc-7cf789233fbc";
            OutputFolderButton.InformativenessMinimumLevel = "Elegant.Ui.ButtonInformativenessLevel:LargeImage";
            OutputFolderButton.LargeImages.Images.AddRange(new[] { new ControlImage("Normal", Resources.SetFolder) });
            OutputFolderButton.Location = new System.Drawing.Point(230, 6);
            OutputFolderButton.Name = "OutputFolderButton";
            OutputFolderButton.Popup = OutputFolderHistory;
            OutputFolderButton.ScreenTip.Caption = Resources.MainForm_OutputFolderButton;
            OutputFolderButton.ScreenTip.Text = Resources.MainForm_OutputFolderButtonTip;
            OutputFolderButton.Size = new System.Drawing.Size(80, 88);
            OutputFolderButton.SmallImages.Images.AddRange(new[] { new ControlImage("Normal", Resources.SetFolder) });
            OutputFolderButton.TabIndex = 3;
            OutputFolderButton.Text = Resources.MainForm_OutputFolderButton;
            OutputFolderButton.TextImageRelation = TextImageRelation.ImageAboveText;

            OutputFolderHistory.PlacementMode = PopupPlacementMode.AbovePlacementTarget;
            OutputFolderHistory.Size = new System.Drawing.Size(100, 100);

            MoveUp.CommandName = "MoveUp";
            MoveUp.Id = "c0e765e0-415d-42a5-9eed-d7106522666c";
            MoveUp.InformativenessMinimumLevel = "Elegant.Ui.ButtonInformativenessLevel:LargeImage";
            MoveUp.LargeImages.Images.AddRange(new[] { new ControlImage("Normal", Resources.MoveUp) });
            MoveUp.Location = new System.Drawing.Point(360, 6);
            MoveUp.Name = "MoveUp";
            MoveUp.ScreenTip.Caption = Resources.MainForm_MoveUp;
            MoveUp.ScreenTip.Text =
                Resources.MainForm_MoveUpTip;
            MoveUp.Size = new System.Drawing.Size(80, 88);
            MoveUp.TabIndex = 0;
            MoveUp.Text = Resources.MainForm_MoveUp;
            MoveUp.TextImageRelation = TextImageRelation.ImageAboveText;

            MoveDown.CommandName = "MoveDown";
            MoveDown.Id = "65fa08ec-20f0-4e6a-8649-adb9d3a9b2a8";
            MoveDown.InformativenessMinimumLevel = "Elegant.Ui.ButtonInformativenessLevel:LargeImage";
            MoveDown.LargeImages.Images.AddRange(new[] { new ControlImage("Normal", Resources.MoveDown) });
            MoveDown.Location = new System.Drawing.Point(450, 6);
            MoveDown.Name = "MoveDown";
            MoveDown.ScreenTip.Caption = Resources.MainForm_MoveDown;
            MoveDown.ScreenTip.Text = Resources.MainForm_MoveDownTip;
            MoveDown.Size = new System.Drawing.Size(80, 88);
            MoveDown.SmallImages.Images.AddRange(new[] { new ControlImage("Normal", Resources.MoveDown) });
            MoveDown.TabIndex = 1;
            MoveDown.Text = Resources.MainForm_MoveDown;
            MoveDown.TextImageRelation = TextImageRelation.ImageAboveText;

            RemoveSelection.CommandName = "RemoveSelection";
            RemoveSelection.LargeImages.Images.AddRange(new[] { new ControlImage("Normal", Resources.Remove) });
            RemoveSelection.Id = "aeab6639-6a92-406b-92e9-9aa8c7ebb174";
            RemoveSelection.InformativenessMinimumLevel = "Elegant.Ui.ButtonInformativenessLevel:LargeImage";
            RemoveSelection.Location = new System.Drawing.Point(540, 6);
            RemoveSelection.Name = "RemoveSelection";
            RemoveSelection.ScreenTip.Caption = Resources.MainForm_RemoveSelection;
            RemoveSelection.ScreenTip.Text = Resources.MainForm_RemoveSelectionTip;
            RemoveSelection.Size = new System.Drawing.Size(80, 88);
            RemoveSelection.SmallImages.Images.AddRange(new[] { new ControlImage("Normal", Resources.Remove) });
            RemoveSelection.TabIndex = 2;
            RemoveSelection.Text = Resources.MainForm_RemoveSelection;
            RemoveSelection.TextImageRelation = TextImageRelation.ImageAboveText;

            Act.CommandName = "Start";
            Act.Id = "d980a991-af2f-4ef4-b1f2-f96fabe1b905";
            Act.InformativenessMinimumLevel = "Elegant.Ui.ButtonInformativenessLevel:LargeImage";
            Act.LargeImages.Images.AddRange(new[] { new ControlImage("Normal", Resources.Start) });
            Act.Location = new System.Drawing.Point(670, 6);
            Act.Name = "Start";
            Act.Size = new System.Drawing.Size(80, 88);
            Act.SmallImages.Images.AddRange(new[] { new ControlImage("Normal", Resources.Start) });
            Act.TabIndex = 0;
            // Act starts as Start and carries the current page's action name.
            Act.Text = Resources.MainForm_Start + "\r\n" + CurrentPage.ActionName;
            Act.TextImageRelation = TextImageRelation.ImageAboveText;

            // Opens a non-modal feedback window owned by the main window.
            FeedbackButton.Click += (sender, e) =>
                    {
                        var feedback = new FeedbackWindow();

                        feedback.Show(Global.MainWindow);
                    };
            FeedbackButton.InformativenessMinimumLevel = "Elegant.Ui.ButtonInformativenessLevel:LargeImage";
            FeedbackButton.Id = "2adb9288-888c-4e95-b8b8-331a4895f938";
            FeedbackButton.LargeImages.Images.AddRange(new[] { new ControlImage("Normal", Resources.Feedback) });
            FeedbackButton.Location = new System.Drawing.Point(800, 6);
            FeedbackButton.Name = "FeedbackButton";
            FeedbackButton.Size = new System.Drawing.Size(80, 88);
            FeedbackButton.SmallImages.Images.AddRange(new[] { new ControlImage("Normal", Resources.Feedback) });
            FeedbackButton.TabIndex = 3;
            FeedbackButton.Text = Resources.MainForm_Feedback;
            FeedbackButton.TextImageRelation = TextImageRelation.ImageAboveText;

            Controls.Add(CommandPanel);

            ResumeLayout(false);
            PerformLayout();

            // The panel is added after the grid and previewer; bringing it to the front keeps it
            // drawn on top of them.
            CommandPanel.BringToFront();
        }

        /// <summary>
        /// Delegate types with the same signatures as Helper's overloads, so Control.Invoke can
        /// call them with a positional argument array.
        /// </summary>
        delegate void ErrorReporter(SellanexException ex);

        delegate void Notifier(string text);

        delegate void NotifierWithEvent(string text, MethodInvoker messageClickEventCallback);

        /// <summary>
        /// Carries actor events across to the UI thread in the three actor callbacks.
        /// </summary>
        delegate void ProcessEventConsumer(ProcessItemEventArgs e);
    }
}
