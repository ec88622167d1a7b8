using System;
using System.Collections.Generic;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using NLog;
using ZetaLongPaths;

namespace BatchPDFPro
{
    internal class PdfSplitter : Actor<SplitItem, SplitOption>
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private int SplitAt
        {
            get { return Option.SplitAt; }
        }

        private string GetDestination(string destination, ref int index)
        {
            lock (locker)
            {
                if (index <= 0)
                    index = 1;
                var main = Helper.RemoveFileExt(destination);
                var ext = ZlpPathHelper.GetExtension(destination);
                var destination1 = main + " - " + string.Format("{0:00}", index) + ext;
                index++;
                if (IoUtils.FileExists(destination1))
                {
                    return GetDestination(destination, ref index);
                }
                else
                {
                    return destination1;
                }
            }
        }

        protected override void Work()
        {
            var source = WorkItem.Source;
            Helper.VerifyFile(source);
            var destination = WorkItem.Destination;

            var start = Math.Min(WorkItem.Start, WorkItem.End);
            var end = Math.Max(WorkItem.Start, WorkItem.End);

            var startPageNo = start;
            int endPageNo;
            var index = 1;

            PdfReader reader = null;
            var buf = ZlpIOHelper.ReadAllBytes(source);
            reader =  new PdfReader(buf);
            while (startPageNo <= end)
            {
                endPageNo = CalculateEndPageNo(end, startPageNo);
                PdfCopy copy = null;
                Document document = null;
                FileStream stream = null;
                try
                {
                    if (startPageNo == start && endPageNo == end)
                    {
                        Helper.VerifyItem(WorkItem.Source, ref destination);
                    }
                    else
                    {
                        destination = GetDestination(WorkItem.Destination, ref index);
                    }
                    stream = IoUtils.OpenWrite(destination);
                    document = new Document();
                    copy = new PdfCopy(document, stream);
                    document.Open();
                    try
                    {
                        Dictionary<string, string> namedDestinations = PdfPageRearranger.GetNamedDestinations(reader);
                        var el = SimpleBookmark.GetBookmark(reader);
                        var newBookmarks = PdfPageRearranger.ProcessBookmarks(el, namedDestinations, startPageNo,
                            endPageNo, 1 - startPageNo);
                        if (newBookmarks != null)
                            copy.Outlines = newBookmarks;
                    }
                    catch (Exception ex)
                    {
                        logger.ErrorException(ex.Message, ex);
                    }
                    PdfPageRearranger.AddPages(reader, copy, startPageNo, endPageNo);
                    SharpHelper.ClosePdf(document, copy, stream);
                    document = null;
                    copy = null;
                    stream = null;
                    startPageNo = endPageNo + 1;
                }
                catch
                {
                    try
                    {
                        SharpHelper.ClosePdf(document, copy, stream, reader);
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorException("Unable to close document", ex);
                    }
                    throw;
                }
            }
            SharpHelper.ClosePdf(null, null, null, reader);
        }

        private int CalculateEndPageNo(int end, int startPageNo)
        {
            int endPageNo;

            if (SplitAt == 0)
            {
                endPageNo = end;
            }
            else if (startPageNo + SplitAt - 1 <= end)
            {
                endPageNo = startPageNo + SplitAt - 1;
            }
            else
            {
                endPageNo = end;
            }
            return endPageNo;
        }

        private readonly object locker = new object();
    }
}
