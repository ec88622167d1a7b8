using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using NLog;
using BatchPDFPro.Properties;
using ZetaLongPaths;
using FileAttributes = ZetaLongPaths.Native.FileAttributes;

namespace BatchPDFPro
{

	/// <summary>
	/// Recursively retrieves the searched items(s) from a specified folder
	/// </summary>
	internal class ItemRetrievor
	{
		#region Events & Callbacks

		public delegate void FindingComplete();

		public delegate void FoundItem(String item, String rootDirectory);

		#endregion

		#region Private members

		#region Data vars

		///<summary> The queue that contains all the directories that need to be searched </summary>
		private readonly Queue<String> _directoryQueue = new Queue<String>();

		/// <summary> The format(s) to search for </summary>
		private List<FileFormat> _formats;

		/// <summary> User's last selected search option </summary>
		private SearchOption _searchOption;

		#endregion

		#region Behavior vars

		/// <summary> The background operation that searches for files </summary>
		private readonly BackgroundWorker _worker;

		/// <summary> Indicates if user had cancelled operation </summary>
		private bool _userCancelled;

		/// <summary>
		/// Occurs whenever the search for file(s) completed or users cancels the file(s) search operation
		/// </summary>
		private readonly FindingComplete _onComplete;

		/// <summary>
		/// Occurs when an item is found
		/// </summary>
		private readonly FoundItem _onItemFound;

		/// <summary>
		/// Indicates whether the file(s) searching process is being carried out
		/// </summary>
		public static bool IsBusy { get; private set; }

		#endregion

		#region UI vars

		/// <summary>
		/// Reports the searching progress
		/// </summary>
		private readonly ProgressDialog _progressDialog;

		#endregion

		///<summary> The directory currently being searched </summary>
		private String _currentDirectory = String.Empty;

		#endregion
		#region Properties

		/// <summary>
		/// Gets or sets a <see cref="List{FileFormat}"/> that defines the format(s) to search for in the given directory
		/// </summary>
		public List<FileFormat> Formats
		{
			get { return _formats; }
			set { _formats = value; }
		}
		#endregion
		#region Constructors
		#region Instance constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ItemRetrievor"/> class
		/// </summary>
		public ItemRetrievor()
			: this(FileFormat.PdfFiles)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ItemRetrievor"/> class
		/// </summary>
		private ItemRetrievor(FileFormat fmt)
			: this(fmt, null, null)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ItemRetrievor"/> class
		/// </summary>
		/// <param name="fmt">The format to search for</param>
		/// <param name="onComplete"><see cref="FindingComplete"/> callback function</param>
		/// <param name="onItemFound"><see cref="FoundItem"/> callback function</param>
		public ItemRetrievor(FileFormat fmt, FindingComplete onComplete, FoundItem onItemFound)
			: this(new[] { fmt }, onComplete, onItemFound)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ItemRetrievor"/> class
		/// </summary>
		/// <param name="fmts">The format to search for</param>
		/// <param name="onComplete"><see cref="FindingComplete"/> callback function</param>
		/// <param name="onItemFound"><see cref="FoundItem"/> callback function</param>
		public ItemRetrievor(IEnumerable<FileFormat> fmts, FindingComplete onComplete, FoundItem onItemFound)
		{
			this._formats = new List<FileFormat>();
			this._formats.AddRange(fmts);
			this._onComplete = onComplete;
			this._onItemFound = onItemFound;
			this._worker = new BackgroundWorker();
			_worker.RunWorkerCompleted += OnFindingComplete;
			_worker.DoWork += FindInFolder;
			_worker.WorkerSupportsCancellation = true;
			this._progressDialog = new ProgressDialog();
			this._progressDialog.UserCancelled += CancelSearching;
		}

		#endregion

		#region Static constructor

		static ItemRetrievor()
		{
			IsBusy = false;
		}
		#endregion
		#endregion
		#region Methods

		#region 1 Search

		/// <summary>
		/// Retrieves files from <paramref name="dirInfo"/> folder
		/// </summary>
		/// <param name="dirInfo">The folder to retrieve files from</param>
		private void FindFilesInFolder(ZlpDirectoryInfo dirInfo)
		{
			// With AllDirectories, subfolders are searched depth-first before this folder's own
			// files, so deeper items are reported first. Errors while listing subfolders are
			// swallowed, so one unreadable subfolder does not stop the search of the rest.
			if (_searchOption == SearchOption.AllDirectories)
			{
				try
				{
					ZlpDirectoryInfo[] dirs = dirInfo.GetDirectories();
					foreach (ZlpDirectoryInfo dir in dirs)
					{
						if (_worker.CancellationPending)
							return;
						try
						{
							FindFilesInFolder(dir);
						}
						catch
						{

						}
					}
				}
				catch
				{

				}
			}

			// Extensions are merged across all formats without duplicates, so a shared extension
			// is matched only once per folder.
			List<String> extensions = new List<String>();
			foreach (FileFormat fmt in _formats)
			{
				foreach (String ext in fmt.Extensions)
				{
					if (!extensions.Contains(ext))
						extensions.Add(ext);
				}
			}
			List<ZlpFileInfo> files = new List<ZlpFileInfo>();
			files.AddRange(dirInfo.GetFiles());
			// The total counts every file in the folder, whether or not it matches an extension.
			_totalFilesCount += files.Count;
			foreach (String ext in extensions)
			{
				try
				{
					var pattern = ext.ToLower();
					if (_worker.CancellationPending)
						return;
					// Matched files are collected and removed after the loop, because removing
					// from a list while enumerating it throws. Removing them also means a file
					// matching several extensions is handled once.
					List<ZlpFileInfo> filesToRemove = new List<ZlpFileInfo>();
					foreach (ZlpFileInfo item in files)
					{
						if (item.FullName.ToLower().EndsWith(pattern))
						{
							filesToRemove.Add(item);
							// A file with any of these attributes is counted as excluded and never
							// reported, even when its extension matches.
							const FileAttributes notSuitables =
								FileAttributes.Offline |
								FileAttributes.Encrypted | FileAttributes.SparseFile | FileAttributes.System | FileAttributes.Temporary | FileAttributes
									.Compressed
								| FileAttributes.Device;
							FileAttributes attrs = item.Attributes;
							if ((attrs & notSuitables) != 0)
							{
								_filesExcludedCount++;
								logger.Trace(Resources.FileNotIncluded, item.FullName);
								continue;
							}
							if (_onItemFound != null)
							{
								_filesIncludedCount++;
								_onItemFound(item.FullName, _currentDirectory);
							}
						}
					}
					foreach (ZlpFileInfo file in filesToRemove)
					{
						files.Remove(file);
					}
				}
				catch
				{

				}
			}
			// Whatever is left matched no extension and is counted as excluded. For example, with
			// 10 files, 6 matching, 1 of those flagged System: 5 included, 1 + 4 = 5 excluded,
			// total 10.
			_filesExcludedCount += files.Count;
		}

		/// <summary>
		/// Performs the operations needed to retrieve files from a specified directory
		/// </summary>
		private void FindInFolder(object sender, DoWorkEventArgs e)
		{
			// The argument is the root passed to RunWorkerAsync. It stays the root during
			// recursion, so found items are reported against the root, not the subfolder they were
			// found in.
			_currentDirectory = (String)e.Argument;
			var dirInfo = new ZlpDirectoryInfo(_currentDirectory);
			logger.Trace(Resources.SearchingFolder, _currentDirectory);
			FindFilesInFolder(dirInfo);
		}

		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Cancels the search operation
		/// </summary>
		private void CancelSearching()
		{
			// CancelAsync only sets CancellationPending, so the search stops at its next check.
			// The flag makes OnFindingComplete skip the remaining queued roots.
			_worker.CancelAsync();
			_userCancelled = true;
		}

		#endregion
		#region 2 Retrieving Items

		private int _filesIncludedCount,
					_filesExcludedCount,
					_totalFilesCount;

		/// <summary>
		/// Counters accumulate over all queued roots and are reset once per RetrieveFolders call.
		/// </summary>
		private void ResetCounters()
		{
			_filesIncludedCount = 0;
			_filesExcludedCount = 0;
			_totalFilesCount = 0;
		}

		/// <summary>
		/// Retrieves files from the specified <paramref name="directories"/>
		/// </summary>
		/// <param name="searchOption">Search option , possible values are <see cref="SearchOption.AllDirectories"/> 
		/// or <see cref="SearchOption.TopDirectoryOnly"/></param>
		/// <param name="directories">The path(s) to find files at</param>
		public void RetrieveFolders(SearchOption searchOption, String[] directories)
		{
			ResetCounters();
			foreach (var dir in directories)
				this._directoryQueue.Enqueue(dir);
			this._searchOption = searchOption;
			// Only the first root starts here. The rest start one at a time from
			// OnFindingComplete, because a BackgroundWorker cannot run twice at once. An empty
			// array makes Dequeue throw.
			StartSearching(this._directoryQueue.Dequeue());
		}

		/// <summary>
		/// Starts searching for files
		/// </summary>
		/// <param name="directory">The directory to search in</param>
		private void StartSearching(String directory)
		{
			_progressDialog.Show(Global.MainWindow);
			this._worker.RunWorkerAsync(directory);
			// IsBusy is static, so it is shared by every instance.
			IsBusy = true;
		}

		/// <summary>
		/// Occurs whenever processing of the current directory has completed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnFindingComplete(object sender, RunWorkerCompletedEventArgs e)
		{
			//First, deal with the currently completed operation, then go ahead 
			//with the rest of the queue
			if (_directoryQueue.Count != 0 && !_userCancelled)
			{
				// The worker has finished, so it can be restarted. The dialog stays open and
				// IsBusy stays true until the queue is drained.
				_worker.RunWorkerAsync(_directoryQueue.Dequeue());
				return;
			}
			logger.Trace(Resources.FindingCompleted, _totalFilesCount, _filesIncludedCount, _filesExcludedCount);
			//Finished all work or user has cancelled operation
			if (this._onComplete != null)
				this._onComplete();
			_progressDialog.Close();
			IsBusy = false;
			// Reset here so the next run is not treated as cancelled.
			_userCancelled = false;
			_directoryQueue.Clear();
			Global.MainWindow.EnableRibbon(true);
		}
		#endregion
		#endregion
	}
}
