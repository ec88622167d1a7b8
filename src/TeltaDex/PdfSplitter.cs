using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;
using ZetaLongPaths;
using NLog;

namespace TeltaDex
{
	/// <summary>
	///  This class splits a PDF into many PDFs.
	/// </summary>
	internal class PdfSplitter : Actor<SplitItem, SplitOption>
	{
		#region Fields

		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		object locker = new object();

		#endregion Fields

		#region Methods

		private int SplitAt
		{
			get
			{
				return PageOption.SplitAt;
			}
		}

		// get available file name
		private string GetDestination(string destination, ref int index)
		{
			string res;

			lock (locker)
			{
				if (index <= 0)
				{
					index = 1;
				}

				var pureName = Helper.RemoveFileExt(destination);
				var signature = ZlpPathHelper.GetExtension(destination);

				var target = pureName + " - " + string.Format("{0:00}", index) + signature;

				index = index + 1;

				if (ZlpIOHelper.FileExists(target))
				{
					res = GetDestination(destination, ref index);
				}
				else
				{
					res = target;
				}
			}

			return res;
		}

		protected override void Work()
		{
			#region Prepare parameters

			var source = WorkItem.Source;
			Helper.VerifyFile(source);
			var destination = WorkItem.Destination;

			var start = Math.Min(WorkItem.Start, WorkItem.End);
			var end = Math.Max(WorkItem.Start, WorkItem.End);

			#endregion

			var startPageNo = start;
			int endPageNo;
			var newDocId = 1;

			PdfReader reader = null;

			// Note: iTextSharp cannot access a file opened by another FileStream.
			// So we have to read the file by File.ReadAllBytes.
			var fileSource = ZlpIOHelper.ReadAllBytes(source);
			reader = new PdfReader(fileSource);

			while (startPageNo <= end)
			{
				endPageNo = CalculateEndPageNo(end, startPageNo);

				PdfCopy pdfCopy = null;
				Document document = null;
				FileStream outputStream = null;

				try
				{
					// get available file name
					if (startPageNo == start && endPageNo == end)
					{
						Helper.VerifyItem(WorkItem.Source, ref destination);
					}
					else
					{
						destination = GetDestination(WorkItem.Destination, ref newDocId);
					}

					outputStream = ZlpIOHelper.OpenWrite(destination);
					document = new Document();
					pdfCopy = new PdfCopy(document, outputStream);
					document.Open();

					try
					{
						var namedDes = PdfPageRearranger.GetNamedDestinations(reader);
						IList<Dictionary<string, object>> bookmark = SimpleBookmark.GetBookmark(reader);
						var bookmarks = PdfPageRearranger.ProcessBookmarks(bookmark, namedDes, startPageNo, endPageNo, 1 - startPageNo);

						if (bookmarks != null)
						{
							pdfCopy.Outlines = bookmarks;
						}
					}
					catch (Exception ex)
					{
						logger.ErrorException(ex.Message, ex);
					}

					PdfPageRearranger.AddPages(reader, pdfCopy, startPageNo, endPageNo);

					SharpHelper.ClosePdf(document, pdfCopy, outputStream);
					document = null;
					pdfCopy = null;
					outputStream = null;

					startPageNo = endPageNo + 1;
				}
				catch
				{
					try
					{
						SharpHelper.ClosePdf(document, pdfCopy, outputStream, reader);
					}
					catch (Exception ex)
					{
						Logger.ErrorException(
							 "Unable to close document",
							 ex);
					}

					throw;
				}
			}

			SharpHelper.ClosePdf(document: null,
					writer: null,
					outputStream: null,
					reader: reader);
		}

		/// <summary>
		/// Obtain the end page no of a split output file.
		/// </summary>
		/// <param name="end">The last page number of the range to be split.</param>
		/// <param name="startPageNo">The start page number of current split file.</param>
		private int CalculateEndPageNo(int end, int startPageNo)
		{
			int endPageNo;

			if (SplitAt == 0)
			{
				// Don't need to split it.
				endPageNo = end;
			}
			else if (startPageNo + SplitAt - 1 <= end)
			{
				// Usual case.
				// 1 <= startPageNo <= startPageNo + SplitAt - 1.
				endPageNo = startPageNo + SplitAt - 1;
			}
			else
			{
				// end < startPageNo + SplitAt - 1.
				endPageNo = end;
			}

			return endPageNo;
		}

		#endregion Methods
	}
}
