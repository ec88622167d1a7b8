/*
 * A base gallery that maps its selected item to a SellanexLayout and back. The getter reads the
 * layout from the item's Data, and the setter finds an item by Kind. A single static custom layout
 * is shared by every derived gallery, so calling SetupCustomLayout on any instance changes the
 * position that every gallery's custom item uses.
 */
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
using System.Collections;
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
  internal class LayoutGallery : Gallery
  {
    protected static SellanexCustomLayout customLayout = new SellanexCustomLayout();

    public bool IsCustomLayoutSelected
    {
        get
        {
            // This compares references, so only this shared instance counts as custom, not
            // SellanexLayout.CustomLayout.
            return this.SelectedLayout != null && this.SelectedLayout == LayoutGallery.customLayout;
        }
    }

    public SellanexLayout SelectedLayout
    {
        get
        {
            GalleryItem selectedItem = (GalleryItem) this.SelectedItem;
            // Each item's Data is cast straight to SellanexLayout; when nothing is selected, the
            // result is null.
            return selectedItem == null ? (SellanexLayout) null : (SellanexLayout) selectedItem.Data;
        }
        set
        {
            // Items are matched by Kind, not by reference. An item whose Data is not a SellanexLayout
            // also matches and ends the search. value must not be null.
            foreach (GalleryItem galleryItem in (CollectionBase) this.Items)
            {
                SellanexLayout data = galleryItem.Data as SellanexLayout;
                // Since the match is by Kind, assigning SellanexLayout.CustomLayout still selects
                // the custom item; if no item matches, the selection stays as it was.
                if (data == null || data.Kind == value.Kind)
                {
                    this.SelectedItem = (object) galleryItem;
                    this.EnsureItemVisible((object) galleryItem);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The constructor is protected, so only derived galleries are built, and each derived
    /// constructor fills Items afterwards.
    /// </summary>
    protected LayoutGallery()
    {
      this.MaximumItemsInRowCount = 3;
      this.MinimumItemsInRowCount = 1;
      this.ItemWidth = 78;
      this.ItemHeight = 62;
      // default gives the enum's zero value.
      this.InteractionMode = default(GalleryInteractionMode);
      this.InformativenessMinimumLevel = "Elegant.Ui.RibbonGroupGalleryInformativenessLevel:Expanded";
    }

    /// <summary>
    /// Stores the position on the shared custom layout, not on a copy for this gallery.
    /// </summary>
    public void SetupCustomLayout(SellanexPosition position)
    {
      LayoutGallery.customLayout.Position = position;
    }
  }
}
