using System;
using System.Collections.Generic;
using System.IO;
using System.util;
using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.pdf;
using BatchPDFPro;
using BatchPDFPro.Actors;
using BatchPDFPro.Utilities;
using NLog;
using TeltaDex.Controls;
using TeltaDex.Properties;
using ZetaLongPaths;

namespace TeltaDex
{
	/// <summary>
	/// This class merges multiple PDF.
	/// </summary>
	internal sealed class PdfMerger : Actor<ActionItem, BaseOption>
	{
		#region Methods

		protected override void Prepare()
		{
			base.Prepare();

			var fileName = string.Empty;

			Helper.ActOnControl(Global.MainWindow, delegate
			{
				var getter = new FileNameGetter();

				// Show dialog
				if (getter.ShowDialog() == DialogResult.OK)
				{
					fileName = getter.FileName;

					if (fileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
					{
						fileName = fileName.Substring(0, fileName.Length - ".pdf".Length);
					}
				}
				else
				{
					fileName = Global.MainWindow.FileNamePrefix
					         + Resources.PdfMerger_Merged
					         + Helper.TimeStamp
					         + Global.MainWindow.FileNameSuffix;
				}				
			});

			_path = ZlpPathHelper.Combine(Global.MainWindow.OutputFolder, fileName + ".pdf");

			int i = 2;
			var name1 = fileName;
			
			if (!Global.MainWindow.OverwriteExistingFile)
			{
				while (ZlpIOHelper.FileExists(_path))
				{
					fileName = name1 + i;
					_path = ZlpPathHelper.Combine(Global.MainWindow.OutputFolder, fileName + ".pdf");

					i++;
				}
			}

			_outputStream = ZlpIOHelper.CreateFile(_path);
			_bookmarks = new List<INullValueDictionary<string, object>>();
			_totalNumOfPages = 0;
			_copyCat = null;
		}

		protected override void Finish()
		{
			if (_bookmarks.Count > 0) _copyCat.Outlines = _bookmarks;
			SharpHelper.ClosePdf(_document, _copyCat, _outputStream);
		}

		protected override void Work()
		{
			Helper.VerifyFile(WorkItem.Source);

			if (_copyCat == null)
			{
				// Create document
				_document = new Document();

				// Initialize copier
				_copyCat = new PdfCopy(_document, _outputStream);

				// Open document for writing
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


				var num = AddPages(reader);

				try
				{
					var namedDes = PdfPageRearranger.GetNamedDestinations(reader);

					IList<INullValueDictionary<string, object>> bookmark = SimpleBookmark.GetBookmark(reader);

					var bookmarks = PdfPageRearranger.ProcessBookmarks(bookmark, namedDes, 1, num, _totalNumOfPages);

					if (bookmarks != null && bookmarks.Count > 0)
					{
						foreach (INullValueDictionary<string, object> dic in bookmarks)
						{
							_bookmarks.Add(dic);
						}
					}
				}
				catch (Exception ex)
				{
					_logger.ErrorException(ex.Message, ex);
				}

				_totalNumOfPages += num;
			}
			finally
			{
				SharpHelper.ClosePdf(reader);
			}
		}

		private int AddPages(PdfReader reader)
		{
			PdfPageRearranger.AddPages(reader, _copyCat, 1, reader.NumberOfPages);

			return reader.NumberOfPages;
		}

		#endregion

		#region Logging

		private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

		#endregion

		void OpenOutputFile()
		{
			Helper.StartFile(_path);
		}

		PdfCopy _copyCat;
		string _path;
		Document _document;
		FileStream _outputStream;
		IList<INullValueDictionary<string, object>> _bookmarks;
		int _totalNumOfPages;
	}
}
