/*
 * Searches one or more folders, on a BackgroundWorker, for files whose names end in the given
 * formats' extensions, with a progress dialog the user can cancel. RetrieveFolders queues the
 * folders and starts the first. Each search reports accepted files through the FoundItem callback
 * together with the queued folder they came from. OnFindingComplete starts the next queued folder
 * until the queue empties or the user cancels, then logs total, included and excluded counts,
 * calls FindingComplete, closes the dialog and re-enables the ribbon.
 */
using BatchPDFPro.Controls;
using BatchPDFPro.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NLog;
using SearchOption = System.IO.SearchOption;
using FileAttributes = ZetaLongPaths.Native.FileAttributes;
using ZetaLongPaths;
using BatchPDFPro.SellanexRibbonPages;
using TeltaDex;

namespace BatchPDFPro.Utilities
{
    internal class ItemRetrievor
    {
        public delegate void FindingComplete();

        public delegate void FoundItem(string item, string rootDirectory);

        private List<FileFormat> _formats;

        private readonly ProgressDialog _progressDialog;
        private readonly FindingComplete _onComplete;
        private readonly FoundItem _onItemFound;
        private readonly BackgroundWorker _worker;
        private SearchOption _searchOption;
        private bool _userCancelled;
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public List<FileFormat> Formats
        {
            get { return _formats; }
            set { _formats = value; }
        }

        /// <summary>
        /// Static, so it reflects whichever instance last started or finished a search.
        /// </summary>
        public static bool IsBusy { get; private set; }

        private int _filesIncludedCount;
        private int _filesExcludedCount;
        private int _totalFilesCount;

        /// <summary>
        /// Searches for PDF files only and has no callbacks, so files are scanned but none are
        /// counted as included.
        /// </summary>
        public ItemRetrievor() : this(FileFormat.PdfFiles)
        {
        }

        private ItemRetrievor(FileFormat fmt) : this(fmt, null, null)
        {
        }

        public ItemRetrievor(FileFormat fmt, FindingComplete onComplete, FoundItem onItemFound) : this(
            new[] {fmt}, onComplete, onItemFound)
        {
        }

        private readonly Queue<string> _directoryQueue = new Queue<string>();

        /// <summary>
        /// Set per queued folder and passed to every callback from it, including for files found in
        /// its subfolders.
        /// </summary>
        private string _currentDirectory = string.Empty;

        public ItemRetrievor(IEnumerable<FileFormat> fmts, FindingComplete onComplete, FoundItem onItemFound)
        {
            _formats = new List<FileFormat>();
            _formats.AddRange(fmts);
            _onComplete = onComplete;
            _onItemFound = onItemFound;
            _worker = new BackgroundWorker();
            _worker.RunWorkerCompleted += OnFindingComplete;
            _worker.DoWork += FindInFolder;
            _worker.WorkerSupportsCancellation = true;
            _progressDialog = new ProgressDialog();
            _progressDialog.UserCancelled += CancelSearching;
        }

        /// <summary>
        /// When searching all directories, it recurses into subfolders before handling this
        /// folder's files. A failing subfolder or listing is skipped silently so the rest of the
        /// search continues. Cancellation is checked between subfolders and between extensions.
        /// </summary>
        private void FindFilesInFolder(ZlpDirectoryInfo dirInfo)
        {
            if (_searchOption == SearchOption.AllDirectories)

            {
                try
                {
                    foreach (ZlpDirectoryInfo directory in dirInfo.GetDirectories())
                    {
                        if (_worker.CancellationPending)
                            return;
                        try
                        {
                            FindFilesInFolder(directory);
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

            // Distinct extensions across all formats, so a file is not reported twice when formats
            // share an extension.
            List<string> extensions = new List<string>();
            foreach (FileFormat fmt in _formats)
            foreach (string ext in fmt.Extensions)
                if (!extensions.Contains(ext))
                    extensions.Add(ext);

            List<ZlpFileInfo> files = new List<ZlpFileInfo>();
            files.AddRange(dirInfo.GetFiles());
            // Counts every file in the folder, whether matched or not.
            _totalFilesCount += files.Count;

            foreach (string ext in extensions)
            {
                try
                {
                    // The suffix match ignores case, so ".pdf" matches "Report.PDF".
                    string extToCompare = ext.ToLower();
                    if (_worker.CancellationPending)
                        return;
                    List<ZlpFileInfo> matchedFiles = new List<ZlpFileInfo>();

                    foreach (ZlpFileInfo file in files)
                        if (file.FullName.ToLower().EndsWith(extToCompare))
                        {
                            matchedFiles.Add(file);
                            FileAttributes attributes = file.Attributes;
                            // Files with any of these attributes are counted as excluded and are
                            // never reported.
                            if ((attributes & FileAttributes.Compressed) != 0 ||
                                (attributes & FileAttributes.Device) != 0 ||
                                (attributes & FileAttributes.Encrypted) != 0 ||
                                (attributes & FileAttributes.Offline) != 0 ||
                                (attributes & FileAttributes.SparseFile) != 0 ||
                                (attributes & FileAttributes.System) != 0 ||
                                (attributes & FileAttributes.Temporary) != 0
                            )
                            {
                                _filesExcludedCount++;
                                logger.Trace(Resources.FileNotIncluded, file.FullName);
                                continue;
                            }

                            // Included files are counted only when a callback is set.
                            if (_onItemFound != null)
                            {
                                _filesIncludedCount++;
                                _onItemFound(file.FullName, _currentDirectory);
                            }
                        }


                    // Matched files are removed so a later extension cannot match them again; the
                    // files left at the end matched nothing and are counted as excluded below.
                    foreach (ZlpFileInfo matchedFile in matchedFiles)
                        files.Remove(matchedFile);
                }
                catch
                {
                }
            }

            _filesExcludedCount += files.Count;
        }

        private void FindInFolder(object sender, DoWorkEventArgs e)
        {

            // Runs on the worker thread, so _onItemFound is called from there as well.
            _currentDirectory = (string)e.Argument;
            ZlpDirectoryInfo directoryInfo = new ZlpDirectoryInfo(_currentDirectory);
            logger.Trace(Resources.SearchingFolder, _currentDirectory);
           FindFilesInFolder(directoryInfo);
        }

        private void CancelSearching()
        {
            // Setting _userCancelled also stops OnFindingComplete from starting the next queued
            // folder.
            _worker.CancelAsync();
            _userCancelled = true;
        }

        private void ResetCounters()
        {
            _filesIncludedCount = 0;
            _filesExcludedCount = 0;
            _totalFilesCount = 0;
        }

        public void RetrieveFolders(SearchOption searchOption, string[] directories)
        {
            // Counters reset once here, not per folder, so the final log covers the whole batch.
            ResetCounters();

            foreach (string directory in directories)
                _directoryQueue.Enqueue(directory);
            _searchOption = searchOption;
            StartSearching(_directoryQueue.Dequeue());
        }

        private void StartSearching(string directory)
        {
            _progressDialog.Show(Global.MainWindow);
            _worker.RunWorkerAsync(directory);
            IsBusy = true;
        }

        /// <summary>
        /// Runs after each folder's search; returning right after RunWorkerAsync keeps the dialog
        /// open and IsBusy set across folders.
        /// </summary>
        private void OnFindingComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_directoryQueue.Count != 0 &&
                !_userCancelled)

            {
                _worker.RunWorkerAsync(_directoryQueue.Dequeue());
                return;
            }

            // Drops folders left over after a cancel; _userCancelled is reset below so the next
            // RetrieveFolders starts fresh.
            _directoryQueue.Clear();
            logger.Trace(Resources.FindingCompleted, _totalFilesCount, _filesIncludedCount, _filesExcludedCount);
            if (_onComplete != null) _onComplete();
            _progressDialog.Close();
            IsBusy = false;
            _userCancelled = false;
            Global.MainWindow.EnableRibbon(true);
        }
    }
}
