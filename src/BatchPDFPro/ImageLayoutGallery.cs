/*
 * Fills a gallery with image-placement choices: the seven built-in positions followed by the
 * shared custom layout, with no diagonal kinds. InitializeLayouts builds the item array once into
 * a static field, and every gallery constructed afterwards copies those same items, so it has to
 * run before the first instance is created.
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
  internal class ImageLayoutGallery : LayoutGallery
  {
    /// <summary>
    /// This array is shared by all instances, and each item's Data is one of the static
    /// SellanexLayout objects, so galleries never own separate layouts.
    /// </summary>
    private static GalleryItem[] _imageLayouts;

    public static void InitializeLayouts()
    {
      // The last item uses LayoutGallery.customLayout rather than SellanexLayout.CustomLayout,
      // because that is the instance IsCustomLayoutSelected compares against by reference.
      ImageLayoutGallery._imageLayouts = new GalleryItem[8]{ new GalleryItem((object) SellanexLayout.UpperLeftLayout, (System.Drawing.Image) Resources.UpperLeftImage, (System.Drawing.Image) null, Resources.UpperLeftLayoutTip), new GalleryItem((object) SellanexLayout.UpperMiddleLayout, (System.Drawing.Image) Resources.UpperMiddleImage, (System.Drawing.Image) null, Resources.UpperMiddleLayoutTip), new GalleryItem((object) SellanexLayout.UpperRightLayout, (System.Drawing.Image) Resources.UpperRightImage, (System.Drawing.Image) null, Resources.UpperRightLayoutTip), new GalleryItem((object) SellanexLayout.CenterLayout, (System.Drawing.Image) Resources.CenterImage, (System.Drawing.Image) null, Resources.CenterLayoutTip), new GalleryItem((object) SellanexLayout.LowerLeftLayout, (System.Drawing.Image) Resources.LowerLeftImage, (System.Drawing.Image) null, Resources.LowerLeftLayoutTip), new GalleryItem((object) SellanexLayout.LowerMiddleLayout, (System.Drawing.Image) Resources.LowerMiddleImage, (System.Drawing.Image) null, Resources.LowerMiddleLayoutTip), new GalleryItem((object) SellanexLayout.LowerRightLayout, (System.Drawing.Image) Resources.LowerRightImage, (System.Drawing.Image) null, Resources.LowerRightLayoutTip), new GalleryItem((object) LayoutGallery.customLayout, (System.Drawing.Image) Resources.CustomLayout, (System.Drawing.Image) null, Resources.CustomLayoutTip) };
    }

    public ImageLayoutGallery()
    {
      this.PopupMinimumItemsInRowCount = 4;
      this.Items.AddRange((object[]) ImageLayoutGallery._imageLayouts);
      // Each new gallery starts on the first item, the upper-left layout.
      this.SelectedItem = this.Items[0];
    }
  }
}
