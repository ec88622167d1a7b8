using System;
using System.Collections.Generic;
using System.IO;
using System.util;
using BatchPDFPro.Utilities;
using iTextSharp.text;
using iTextSharp.text.pdf;
using ZetaLongPaths;
namespace BatchPDFPro.Actors
{
	/// <summary>
	/// Copies the source page range into parts of SplitAt pages each, keeping bookmarks that fall
	/// inside each part.
	/// </summary>
	internal class PdfSplitter : Actor<SplitItem, SplitOption>
	{
		private int SplitAt
		{
			get { return Option.SplitAt; }
		}

		static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

		private Object locker = new Object();
		/// <summary>
		/// Tries "name - 01.ext", "name - 02.ext" and so on until one is free. index moves past
		/// every name tried, so the next part continues from there.
		/// </summary>
		private string GetDestination(String destination, ref int index)
		{
			lock (locker)
			{
				if (index <= 0) index = 1;
				var destinationName = Helper.RemoveFileExt(destination);
				var extension = ZlpPathHelper.GetExtension(destination);
				var newDestination = String.Concat(destinationName, " - ", String.Format("{0:00}", index), extension);
				index = index + 1;
				if (IoUtils.FileExists(newDestination))
					return GetDestination(destination, ref index);
				else
					return newDestination;
			}
		}

		protected override void Work()
		{
			string src = WorkItem.Source;
			Helper.VerifyFile(src);
			string destination = WorkItem.Destination;
			//makes sure start < end
			int start = Math.Min(WorkItem.Start, WorkItem.End);
			int end = Math.Max(WorkItem.Start, WorkItem.End);

			int startIndex = start;
			int endIndex;
			int index = 1;
			PdfReader reader = null;
			reader = new PdfReader(ZlpIOHelper.ReadAllBytes(src));
			while (startIndex <= end)
			{
				endIndex = CalculateEndPageNo(end, startIndex);
				PdfCopy writer = null;
				Document document = null;
				FileStream fileStream = null;
				try
				{
					// Only when one part covers the whole range does the output keep the plain
					// destination name.
					if (startIndex == start && endIndex == end)
					{
						Helper.VerifyItem(WorkItem.Source, ref destination);
					}
					else
					{
						destination = GetDestination(WorkItem.Destination, ref index);
					}
					fileStream = IoUtils.OpenWrite(destination);
					document = new Document();
					writer = new PdfCopy(document, fileStream);
					document.Open();
					//add page bookmark 
					try
					{
						// Bookmarks are reread for every part because ProcessBookmarks edits the
						// list in place. Any failure is only logged, and the pages are still
						// copied.
						Dictionary<String, String> namedDestinations = PdfPageRearranger.GetNamedDestinations(reader);
						// get all of the root outlines
						IList<INullValueDictionary<String, Object>> outlines = SimpleBookmark.GetBookmark(reader);
						// shift all of the page references
						// so that the pages 5-7 are shifted to 1-3.
						IList<INullValueDictionary<String, Object>> postExtract = PdfPageRearranger.ProcessBookmarks(outlines, namedDestinations, startIndex, endIndex, 1 - startIndex);
						// if there are any root outlines then set them on the writer.
						if (postExtract != null)
							writer.Outlines = postExtract;
					}
					catch (Exception e)
					{
						logger.ErrorException(e.Message, e);
					}
					PdfPageRearranger.AddPages(reader, writer, startIndex, endIndex);
					SharpHelper.ClosePdf(document, writer, fileStream);
					// Set to null so the catch block does not close them a second time.
					document = null;
					writer = null;
					fileStream = null;
					startIndex = endIndex + 1;
				}
				catch
				{
					try
					{
						// The reader is shared by all parts, so it is closed here on failure or
						// after the last part.
						SharpHelper.ClosePdf(document, writer, fileStream, reader);
					}
					catch (Exception exception)
					{
						Logger.ErrorException("Unable to close document", exception);
					}
					throw;
				}
			}
			SharpHelper.ClosePdf(null, null, null, reader);
		}

		/// <summary>
		/// SplitAt 0 gives one part. With range 1..10 and SplitAt 4 the parts are 1-4, 5-8 and
		/// 9-10.
		/// </summary>
		private int CalculateEndPageNo(int end, int startPageNo)
		{
			int endIndex;
			if (SplitAt == 0)
			{
				endIndex = end;
			}
			else if (startPageNo + SplitAt - 1 <= end)
			{
				endIndex = startPageNo + SplitAt - 1;
			}
			else
			{
				endIndex = end;
			}
			return endIndex;
		}
	}
}
