using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using Elegant.Ui;

namespace TeltaDex
{
	/// <summary>
	/// Base class for the pages in Ribbon.
	/// </summary>
	[Obfuscation(Feature = "renaming", ApplyToMembers = true)]
	abstract partial class SellanexRibbonPage : RibbonTabPage
	{
		/// <summary>
		/// Whether the members representing the components in this page are initialized.
		/// </summary>
		protected bool ComponentsInitialized;

		/// <summary>
		/// The default handler to the events (like <see cref="Shown"/>, <see cref="Leave"/>) that need to be handler.
		/// </summary>
		protected readonly EventHandler DefaultHandler;

		/// <summary>
		/// Load some objects in background, in order to avoid blocking the UI thread.
		/// </summary>
		private BackgroundWorker _backgroundLoader;

		/// <summary>
		/// Whether the loading is done.
		/// </summary>
		private volatile bool _backgroundLoadingFinished;

		#region Members that must be implemented

		/// <summary>
		/// Start the work.
		/// </summary>
		protected abstract void Act();

		#endregion Members that must be implemented

		#region Members that can be re-defined

		/// <summary>
		/// Whether the action allows the outputted file to recreate the same name as the original one.
		/// </summary>
		public virtual bool AllowRedundancy
		{
			get { return false; }
		}

		/// <summary>
		/// The additional string that will be appended to the filename of the processed file.
		/// Notice: The inputted string must not contain the character '.' .
		/// </summary>
		protected virtual string DestinationSuffix
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// The original file's desired format.
		/// </summary>
		public virtual FileFormat SourceFormat
		{
			get { return FileFormat.PdfFormat; }
		}

		/// <summary>
		/// The file formats that original file can belong to.
		/// </summary>
		public virtual FileFormat[] SourceFormats
		{
			get { return new[] { SourceFormat }; }
		}

		/// <summary>
		/// The desired format of the processed file.
		/// </summary>
		public virtual FileFormat DestinationFormat
		{
			get { return FileFormat.PdfFormat; }
		}

		/// <summary>
		/// Whether current page is ready to act (i.e. to process the inputted files).
		/// </summary>
		public virtual bool ReadyToAct
		{
			get
			{
				return Global.Grid.HasItems;
			}
		}

		/// <summary>
		/// Whether current page works only for selected files.
		/// </summary>
		public virtual bool SelectionSensitive
		{
			get { return false; }
		}

		/// <summary>
		/// Whether takes background loading.
		/// </summary>
		protected virtual bool NeedBackgroundLoading
		{
			get { return false; }
		}

		/// <summary>
		/// Tip string shown on act button.
		/// </summary>
		protected virtual string ActionTip
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// The name of current page, i.e. current converting type.
		/// </summary>
		public virtual string ActionName
		{
			get { return Properties.Resources.DefaultActionName; }
		}

		#endregion Members that can be re-defined

        #region Members/Methods for Common Use

        private void StartBackgroundLoader()
        {
            if (!NeedBackgroundLoading)
            {
                return;
            }
            _backgroundLoader = new BackgroundWorker();
            _backgroundLoader.DoWork += delegate
            {
                try
                {
                    DoBackgroundLoading();
                    NewUpObjects();
                }
                finally
                {
                    _backgroundLoadingFinished = true;
                }
            };
            _backgroundLoader.RunWorkerAsync();
        }

        // Default Constructor
        public SellanexRibbonPage() : this(false) { }

        public SellanexRibbonPage(bool initialize)
        {
            // Called from the base constructor, so NeedBackgroundLoading overrides must not rely
            // on fields the subclass sets in its own constructor. The loader starts here so it is
            // already running when Initialize waits for it.
            StartBackgroundLoader();
            DefaultHandler = (sender, e) => UpdatePage();
            VisibleColumns = new Collection<SellanexGridBase<string>.SellanexGridColumnInfo> 
			{ 
				Global.Grid.Id, 
				Global.Grid.Source, 
				Global.Grid.Status 
			};

            if (initialize)
            {
                Initialize();
            }
        }

        protected virtual void DoBackgroundLoading()
        {
            // This runs on the loader's worker thread. Lowering its priority keeps it from
            // competing with the UI thread.
            Thread.CurrentThread.Priority = ThreadPriority.Lowest;
        }

        protected virtual void InstallEventHandlers()
        {
        }

        /// <summary>
        /// NewUpObjects must finish before InitializeComponent, which may use the objects it
        /// creates. With background loading, this waits until the loader's finally block sets the
        /// flag, which also happens if loading throws.
        /// </summary>
        protected virtual void Initialize()
        {
            if (NeedBackgroundLoading)
            {
                do
                    Thread.Sleep(1);
                while (!_backgroundLoadingFinished);
            }
            else
            {
                NewUpObjects();
            }

            InitializeComponent();
            ComponentsInitialized = true;

            InstallEventHandlers();
        }

        // Subclass page will use these to initialize members if needed.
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

        /// <summary>
        /// Update stuff on current page.
        /// </summary>
        public virtual void UpdatePage()
        {
            Global.MainWindow.UpdateActButton();
        }

        /// <summary>
        /// Whether the passed in <paramref name="item"/> is valid for the desired type, defined by current page.
        /// </summary>
        /// <param name="item">Item should be the full name of a file.</param>
        public virtual bool IsValidItem(string item)
        {
            if (String.IsNullOrEmpty(item) || !File.Exists(item))
            {
                return false;
            }
            var info = new FileInfo(item);
            // A file without an extension is rejected even if it exists, e.g. "C:\docs\readme".
            return (!string.IsNullOrEmpty(info.Extension)) && SourceFormat.IsOneOf(item);
        }

        /// <summary>
        /// Whether the specified <paramref name="colHead"/> is visible.
        /// </summary>
        public bool IsColumnVisible(SellanexGridBase<string>.SellanexGridColumnInfo colHead)
        {
            return VisibleColumns.Contains(colHead);
        }

        public virtual string GetDestination(string item)
        {
            // Only the file name is kept. For "C:\docs\a.txt", suffix "-1" and Extension ".pdf",
            // this gives "a-1.pdf".
            return Path.GetFileNameWithoutExtension(item) + DestinationSuffix + DestinationFormat.Extension;
        }

        /// <summary>
        /// Start working.
        /// </summary>
        public void StartAction()
        {
            if (!ReadyToAct)
            {
                return;
            }
            // The status is set before UpdateRibbon so the ribbon reflects the busy state. Cells
            // are frozen before Act so rows cannot change while items are read from them.
            Global.MainWindow.Status = WorkStatus.Busy;

            Global.MainWindow.UpdateRibbon();

            Global.Grid.FreezeCells(freeze: true);
            Act();
        }

        public virtual void OnTabPageChanged()
        {
        }

        public static void InstallHandlersForActor(EventHandler<ProcessItemEventArgs> itemStartedHandler, EventHandler<ProcessItemEventArgs> itemFinishedHandler, EventHandler<ProcessItemEventArgs> allItemsFinishedHandler)
        {
            VirtualActor.ItemStarted += itemStartedHandler;
            VirtualActor.ItemFinished += itemFinishedHandler;
            VirtualActor.AllItemsFinished += allItemsFinishedHandler;
        }

        /// <summary>
        /// The real things happened in this method might not be known at designing time.
        /// </summary>
        public virtual void Load()
        {
            // Builds the page only on first use; later calls do nothing because Initialize sets
            // ComponentsInitialized.
            if (!ComponentsInitialized)
            {
                Initialize();
            }
        }

        #endregion Members/Methods for Common Use
    }
}
