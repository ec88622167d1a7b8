/*
 * Reads a PDF from a path and records its page count and each page's size as returned by
 * SharpHelper.GetActualPageSize. The first page's size is read during construction, and the rest
 * are read on a background task. That task then closes the reader and adds the informer to the
 * shared cache, keyed by path. If reading or parsing the file fails, the reader stays null,
 * IsValid is false and no sizes are read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Elegant.Ui;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Libraries.General.String;
using MigraDoc.DocumentObjectModel;
using MigraDoc.Rendering;
using NLog;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using Microsoft.VisualBasic;
using ZetaLongPaths;
using System.Diagnostics.Eventing.Reader;
using Capl.Extensions;
using Capl.Algorithms;
using BatchPDFPro.Properties;
using Syncfusion.OCRProcessor;
using Framework;
using Framework.Global;
using static iTextSharp.text.Font;
using Elegant.Ui.Common;
using System.Net.Mail;
using Network.SendEmail;
using Syncfusion.ExcelToPDFConverter;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocIORenderer;
using Syncfusion.XlsIO.Implementation;
using Syncfusion.Layouting;
using Framework.GoogleDrive;
using Libraries.General;
using Syncfusion.XlsIO;
using System.Runtime.ExceptionServices;
using Must;
using FormatExceptions;
using MigraDoc.DocumentObjectModel.Shapes;
using Iesi.Collections.Generic;
using Syncfusion.XlsIO.Parser.Biff_Records;
using Syncfusion.DocIO;
using Framework.BasicStyle;
using Syncfusion.Pdf.Parsing;
using OCREngine.Utilities;
using Syncfusion.Pdf;
using MigraDoc.DocumentObjectModel.Tables;

namespace BatchPDFPro
{
  internal partial class PdfPageInformer
  {
    /// <summary>
    /// The cache is filled only by the background task, after every page size is set, and access is
    /// locked on the dictionary itself.
    /// </summary>
    public static readonly Dictionary<string, PdfPageInformer> PdfPageInformerCache = 
        new Dictionary<string,PdfPageInformer>();

    public string Path { get; private set; }

    public bool IsValid
    {
        get
        {
            return this._reader != null;
        }
    }

    public PdfPageInformer(string path)
    {
      this.Path = path;
      try
      {
        this._reader = new PdfReader(ZlpIOHelper.ReadAllBytes(path));
      }
      catch
      {
        this._reader = (PdfReader) null;
        return;
      }
      this.Initialize();
    }

    public int NumberOfPages { get; private set; }

    /// <summary>
    /// pageNo is 1-based. Page 1 is ready once the constructor returns; later pages can still be
    /// null while the task runs.
    /// </summary>
    public iTextSharp.text.Rectangle GetPageRectange(int pageNo)
    {
      return this._pageSizes[pageNo - 1];
    }

    private void GetPageSizes()
    {
      // The loop starts at index 1 because Initialize already set index 0. For a one-page file it
      // is skipped, and the informer is closed and cached straight away.
      for (int index = 1; index < this._pageSizes.Length; ++index)
      {
        lock (this._pageSizes)
          this._pageSizes[index] = SharpHelper.GetActualPageSize(this._reader, index + 1);
      }
      this._reader.Close();
      // Dictionary.Add throws if the path is already cached, and that happens inside the task.
      lock (PdfPageInformer.PdfPageInformerCache)
        PdfPageInformer.PdfPageInformerCache.Add(this.Path, this);
    }

    private void Initialize()
    {
      this.NumberOfPages = this._reader.NumberOfPages;
      this._pageSizes = new iTextSharp.text.Rectangle[this.NumberOfPages];
      this._pageSizes[0] = SharpHelper.GetActualPageSize(this._reader, 1);
      // The task is not awaited, so the constructor returns before the later pages are sized.
      Task.Run(new Action(this.GetPageSizes));
    }
  }
}
