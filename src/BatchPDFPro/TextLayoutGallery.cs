/*
 * Fills a gallery with text-placement choices, ten items in all: the seven positions the image
 * gallery has, the two diagonal layouts and the shared custom layout last. InitializeLayouts must
 * run before any instance is built, because each constructor copies the static array it fills. The
 * constructor then selects the first item.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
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
  internal class TextLayoutGallery : LayoutGallery
  {
    /// <summary>
    /// This array is shared by every instance, so all text galleries hold the same item objects
    /// and, through them, the same layout objects.
    /// </summary>
    private static GalleryItem[] _textLayouts;

    public static void InitializeLayouts()
    {
      // The diagonal items come right after Center; choosing one gives a BuiltInLayout centred on
      // the page and turned along its diagonal. The custom item again uses
      // LayoutGallery.customLayout, so IsCustomLayoutSelected recognises it.
      TextLayoutGallery._textLayouts = new GalleryItem[10]{ new GalleryItem((object) SellanexLayout.UpperLeftLayout, (System.Drawing.Image) Resources.UpperLeftText, (System.Drawing.Image) null, Resources.UpperLeftLayoutTip), new GalleryItem((object) SellanexLayout.UpperMiddleLayout, (System.Drawing.Image) Resources.UpperMiddleText, (System.Drawing.Image) null, Resources.UpperMiddleLayoutTip), new GalleryItem((object) SellanexLayout.UpperRightLayout, (System.Drawing.Image) Resources.UpperRightText, (System.Drawing.Image) null, Resources.UpperRightLayoutTip), new GalleryItem((object) SellanexLayout.CenterLayout, (System.Drawing.Image) Resources.CenterText, (System.Drawing.Image) null, Resources.CenterLayoutTip), new GalleryItem((object) SellanexLayout.UpperLeftToLowerRightLayout, (System.Drawing.Image) Resources.UpperLeftToLowerRightText, (System.Drawing.Image) null, Resources.UpperLeftToLowerRightLayoutTip), new GalleryItem((object) SellanexLayout.LowerLeftToUpperRightLayout, (System.Drawing.Image) Resources.LowerLeftToUpperRightText, (System.Drawing.Image) null, Resources.LowerLeftToUpperRightLayoutTip), new GalleryItem((object) SellanexLayout.LowerLeftLayout, (System.Drawing.Image) Resources.LowerLeftText, (System.Drawing.Image) null, Resources.LowerLeftLayoutTip), new GalleryItem((object) SellanexLayout.LowerMiddleLayout, (System.Drawing.Image) Resources.LowerMiddleText, (System.Drawing.Image) null, Resources.LowerMiddleLayoutTip), new GalleryItem((object) SellanexLayout.LowerRightLayout, (System.Drawing.Image) Resources.LowerRightText, (System.Drawing.Image) null, Resources.LowerRightLayoutTip), new GalleryItem((object) LayoutGallery.customLayout, (System.Drawing.Image) Resources.CustomLayout, (System.Drawing.Image) null, Resources.CustomLayoutTip) };
    }

    public TextLayoutGallery()
    {
      // The popup shows at least five items per row, compared with four in the image gallery.
      this.PopupMinimumItemsInRowCount = 5;
      this.Items.AddRange((object[]) TextLayoutGallery._textLayouts);
      this.SelectedItem = this.Items[0];
    }
  }
}
