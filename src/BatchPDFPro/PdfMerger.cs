using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.pdf;
using NLog;
using ZetaLongPaths;
using MethodInvoker = System.Windows.Forms.MethodInvoker;

namespace BatchPDFPro
{
    sealed partial class PdfMerger : Actor<ActionItem, BaseOption>
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private string _path;
        private FileStream _outputStream;
        private IList<Dictionary<string, object>> _bookmarks;
        private int _totalNumOfPages;

        protected override void Prepare()
        {
            base.Prepare();
            var fileName = string.Empty;
            Helper.ActOnControl(Global.MainWindow, (MethodInvoker) delegate
            {
                var dlg = new Controls.FileNameGetter();
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    fileName = dlg.FileName;
                    if (fileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                        fileName = fileName.Substring(0, fileName.Length - ".pdf".Length);
                }
                else
                    fileName = (Global.MainWindow.FileNamePrefix + Properties.Resources.PdfMerger_Merged +
                               Helper.TimeStamp + Global.MainWindow.FileNameSuffix);
            });
            _path = ZlpPathHelper.Combine(Global.MainWindow.OutputFolder, fileName + ".pdf");
            int suffixNumber = 2;
            string baseName = fileName;
            if (!Global.MainWindow.OverwriteExistingFile)
            {
                while (IoUtils.FileExists(_path))
                {
                    fileName = baseName + suffixNumber.ToString();
                    _path = ZlpPathHelper.Combine(Global.MainWindow.OutputFolder, fileName + ".pdf");
                    suffixNumber++;
                }
            }
            _outputStream = IoUtils.CreateFile(_path);
            _bookmarks = new List<Dictionary<string, object>>();
            _totalNumOfPages = 0;
        }

        protected override void Work()
        {
            Helper.VerifyFile(WorkItem.Source);
            if (_copyCat == null)
            {
                _document = new Document();
                _copyCat = new PdfCopy(_document, _outputStream);
                _document.Open();
            }
            MergePDF();
        }

        private void MergePDF()
        {
            PdfReader reader = null;
            try
            {
                reader = SharpHelper.GetPdfReader(WorkItem.Source);
                int numOfPages = AddPages(reader);

                try //ignore error
                {
                    Dictionary<string, string> namedDestinations = PdfPageRearranger.GetNamedDestinations(reader);
                    IList<Dictionary<string, object>> el = SimpleBookmark.GetBookmark(reader);
                    IList<Dictionary<string, object>> newBookmarks =
                        PdfPageRearranger.ProcessBookmarks(el, namedDestinations, 1,
                            numOfPages, _totalNumOfPages);
                    if (newBookmarks != null && newBookmarks.Count > 0)
                        foreach (Dictionary<string, object> newBookmark in newBookmarks)
                            _bookmarks.Add(newBookmark);
                }
                catch (Exception ex)
                {
                    _logger.ErrorException(ex.Message, ex);
                }
                _totalNumOfPages += numOfPages;
            }
            finally
            {
                SharpHelper.ClosePdf(reader, null);
            }
        }

        private int AddPages(PdfReader reader)
        {
            PdfPageRearranger.AddPages(reader, _copyCat, 1, reader.NumberOfPages);
            return reader.NumberOfPages;
        }

        void OpenMergedFile()
        {
            Helper.StartFile(_path);
        }
    }
}
