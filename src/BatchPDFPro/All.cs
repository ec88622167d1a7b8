/*
 * Works out where an element of a given size sits on a page and returns that placement as a
 * transform. There are two kinds of transform: an XMatrix for the preview page, where y grows
 * downward, and a System.Drawing Matrix for a PDF page box, where y grows upward. SellanexLayout
 * holds the shared settings and a set of ready-made static instances, and CreateLayout chooses the
 * type. BuiltInLayout derives the offsets and angle from its Kind, while SellanexCustomLayout
 * reads them from a SellanexPosition. Both PDF paths first compute a top-down offset as the
 * preview does, then flip it against the page height and negate the angle. In every transform the
 * element is rotated about its own centre first and only then moved into place.
 */
using System;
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
using System.Xml.Linq;
using Microsoft.VisualBasic;
using ZetaLongPaths;
using Framework;
using System.Resources;
using BatchPDFPro.Properties;
using Syncfusion.OCRProcessor;
using Syncfusion.Windows.Forms;
using Syncfusion.ExcelToPDFConverter;
using static iTextSharp.text.Font;
using Syncfusion.DocIORenderer;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.XlsIO;
using Elegant.Ui.Common;
using Must;
using FormatExceptions;

namespace BatchPDFPro
{
  public abstract partial class SellanexLayout
  {
    /// <summary>
    /// There is one shared instance per built-in kind, and the galleries hand out these same
    /// objects, so changing a public field on one changes it for every user.
    /// </summary>
    public static readonly SellanexLayout UpperLeftLayout = SellanexLayout.CreateLayout(SellanexLayoutKind.UpperLeft);
    public static readonly SellanexLayout UpperMiddleLayout = SellanexLayout.CreateLayout(SellanexLayoutKind.UpperMiddle);
    public static readonly SellanexLayout UpperRightLayout = SellanexLayout.CreateLayout(SellanexLayoutKind.UpperRight);
    public static readonly SellanexLayout CenterLayout = SellanexLayout.CreateLayout(SellanexLayoutKind.Center);
    public static readonly SellanexLayout LowerLeftLayout = SellanexLayout.CreateLayout(SellanexLayoutKind.LowerLeft);
    public static readonly SellanexLayout LowerMiddleLayout = SellanexLayout.CreateLayout(SellanexLayoutKind.LowerMiddle);
    public static readonly SellanexLayout LowerRightLayout = SellanexLayout.CreateLayout(SellanexLayoutKind.LowerRight);
    public static readonly SellanexLayout UpperLeftToLowerRightLayout = SellanexLayout.CreateLayout(SellanexLayoutKind.UpperLeftToLowerRight);
    public static readonly SellanexLayout LowerLeftToUpperRightLayout = SellanexLayout.CreateLayout(SellanexLayoutKind.LowerLeftToUpperRight);
    /// <summary>
    /// The cast holds because CreateLayout returns a SellanexCustomLayout for the Custom kind.
    /// </summary>
    public static SellanexCustomLayout CustomLayout = (SellanexCustomLayout) SellanexLayout.CreateLayout(SellanexLayoutKind.Custom);
    /// <summary>
    /// LayoutGallery.SelectedLayout matches items on Kind, and BuiltInLayout maps Kind to its
    /// position and angle.
    /// </summary>
    public SellanexLayoutKind Kind;
    /// <summary>
    /// Opacity starts at 1 for both subclasses; SellanexCustomLayout never sets it, so it keeps
    /// this initializer.
    /// </summary>
    public float Opacity = 1f;
    /// <summary>
    /// Both subclass constructors set EmbeddingLayer to Underlay and MarkOnPage to AllPages.
    /// </summary>
    public MarkEmbeddingLayer EmbeddingLayer;
    public MarkOnPage MarkOnPage;

    /// <summary>
    /// Only Custom gives a SellanexCustomLayout. Every other kind gives a BuiltInLayout, and a kind
    /// with no mapping below falls to LocationType.None and sits at 0,0 with no rotation.
    /// </summary>
    public static SellanexLayout CreateLayout(SellanexLayoutKind kind)
    {
      SellanexLayoutKind sellanexLayoutKind = kind;
      if (sellanexLayoutKind == SellanexLayoutKind.Custom)
        return (SellanexLayout) new SellanexCustomLayout();
      return (SellanexLayout) new SellanexLayout.BuiltInLayout(kind);
    }

    /// <summary>
    /// Returns a transform in preview space, where the origin is the page's upper-left corner and y
    /// grows downward; pageSize and elementSize must be in the same unit.
    /// </summary>
    public abstract XMatrix PerformLayoutOnPreviewPage(SizeF pageSize, SizeF elementSize);

    /// <summary>
    /// Handles placement for every kind except Custom, using only Kind, the page size and the
    /// element size. The margins are 1.25% of the matching page side.
    /// </summary>
    private class BuiltInLayout : SellanexLayout
    {
      /// <summary>
      /// This is the fraction of the page width kept clear at the left or right edge; for a page
      /// 612 wide it is 7.65.
      /// </summary>
      private const float HorizontalMarginRatio = 0.0125f;
      private const float VerticalMarginRatio = 0.0125f;

      public BuiltInLayout(SellanexLayoutKind kind)
      {
        this.Kind = kind;
        this.Opacity = 1f;
        this.EmbeddingLayer = MarkEmbeddingLayer.Underlay;
        this.MarkOnPage = MarkOnPage.AllPages;
      }

      /// <summary>
      /// Returns the element's left edge. With page width 612 and element width 100: Left gives
      /// 7.65, Rigtht gives 612 - 100 - 7.65 = 504.35, Center gives 306 - 50 = 256, and any
      /// vertical value or None gives 0.
      /// </summary>
      protected static float CalculateHorizontalPosition(
        SizeF pageSize,
        SizeF elementSize,
        SellanexLayout.BuiltInLayout.LocationType type)
      {
        SellanexLayout.BuiltInLayout.LocationType locationType = type;
        switch (locationType)
        {
          case SellanexLayout.BuiltInLayout.LocationType.Left:
            return pageSize.Width * 0.0125f;
          case SellanexLayout.BuiltInLayout.LocationType.Rigtht:
            return pageSize.Width - elementSize.Width - pageSize.Width * 0.0125f;
          case SellanexLayout.BuiltInLayout.LocationType.Center:
            return (float) ((double) pageSize.Width / 2.0) - elementSize.Width / 2f;
          default:
            return 0.0f;
        }
      }

      /// <summary>
      /// Returns the element's top edge, measured down from the page top. With page height 792 and
      /// element height 50: Top gives 9.9, Bottom gives 792 - 9.9 - 50 = 732.1, Middle gives 396 -
      /// 25 = 371, and any horizontal value or None gives 0.
      /// </summary>
      protected static float CalculateVerticalPosition(
        SizeF pageSize,
        SizeF elementSize,
        SellanexLayout.BuiltInLayout.LocationType type)
      {
        SellanexLayout.BuiltInLayout.LocationType locationType = type;
        switch (locationType)
        {
          case SellanexLayout.BuiltInLayout.LocationType.Top:
            return pageSize.Height * 0.0125f;
          case SellanexLayout.BuiltInLayout.LocationType.Bottom:
            return pageSize.Height - pageSize.Height * 0.0125f - elementSize.Height;
          case SellanexLayout.BuiltInLayout.LocationType.Middle:
            return (float) ((double) pageSize.Height / 2.0) - elementSize.Height / 2f;
          default:
            return 0.0f;
        }
      }

      /// <summary>
      /// Returns radians. The base angle is the slope of the page diagonal; for a 612 by 792 page,
      /// atan2(792, 612) is about 0.91 rad, or 52.3 degrees.
      /// </summary>
      protected static double CalculateRotation(
        SizeF pageSize,
        SellanexLayout.BuiltInLayout.RotationType type)
      {
        double num = Math.Atan2((double) pageSize.Height, (double) pageSize.Width);
        SellanexLayout.BuiltInLayout.RotationType rotationType = type;
        switch (rotationType)
        {
          case SellanexLayout.BuiltInLayout.RotationType.TopLeftToBottomRight:
            return num;
          case SellanexLayout.BuiltInLayout.RotationType.BottomLeftToTopRight:
            // Subtracting from 2π gives the same turn in the opposite direction: about 307.7
            // degrees in the 612 by 792 example, which equals -52.3 degrees.
            return 6.283185307179586 - num;
          case SellanexLayout.BuiltInLayout.RotationType.None:
            return 0.0;
          default:
            return 0.0;
        }
      }

      /// <summary>
      /// The diagonal kinds are centred on both axes, so rotating about the element's centre leaves
      /// that centre in the middle of the page. Custom and any kind not listed give None.
      /// </summary>
      protected SellanexLayout.BuiltInLayout.LocationType GetHorizontalLocationTypeByLayoutKind()
      {
        switch (this.Kind)
        {
          case SellanexLayoutKind.UpperLeft:
          case SellanexLayoutKind.LowerLeft:
            return SellanexLayout.BuiltInLayout.LocationType.Left;
          case SellanexLayoutKind.UpperMiddle:
          case SellanexLayoutKind.Center:
          case SellanexLayoutKind.LowerMiddle:
          case SellanexLayoutKind.UpperLeftToLowerRight:
          case SellanexLayoutKind.LowerLeftToUpperRight:
            return SellanexLayout.BuiltInLayout.LocationType.Center;
          case SellanexLayoutKind.UpperRight:
          case SellanexLayoutKind.LowerRight:
            return SellanexLayout.BuiltInLayout.LocationType.Rigtht;
          default:
            return SellanexLayout.BuiltInLayout.LocationType.None;
        }
      }

      protected SellanexLayout.BuiltInLayout.LocationType GetVerticalLocationTypeByLayoutKind()
      {
        switch (this.Kind)
        {
          case SellanexLayoutKind.UpperLeft:
          case SellanexLayoutKind.UpperMiddle:
          case SellanexLayoutKind.UpperRight:
            return SellanexLayout.BuiltInLayout.LocationType.Top;
          case SellanexLayoutKind.LowerLeft:
          case SellanexLayoutKind.LowerMiddle:
          case SellanexLayoutKind.LowerRight:
            return SellanexLayout.BuiltInLayout.LocationType.Bottom;
          case SellanexLayoutKind.Center:
          case SellanexLayoutKind.UpperLeftToLowerRight:
          case SellanexLayoutKind.LowerLeftToUpperRight:
            return SellanexLayout.BuiltInLayout.LocationType.Middle;
          default:
            return SellanexLayout.BuiltInLayout.LocationType.None;
        }
      }

      /// <summary>
      /// Only the two diagonal kinds rotate; every other kind gets None and a zero angle.
      /// </summary>
      protected SellanexLayout.BuiltInLayout.RotationType GetRotationTypeByLayoutKind()
      {
        switch (this.Kind)
        {
          case SellanexLayoutKind.UpperLeftToLowerRight:
            return SellanexLayout.BuiltInLayout.RotationType.TopLeftToBottomRight;
          case SellanexLayoutKind.LowerLeftToUpperRight:
            return SellanexLayout.BuiltInLayout.RotationType.BottomLeftToTopRight;
          default:
            return SellanexLayout.BuiltInLayout.RotationType.None;
        }
      }

      /// <summary>
      /// Because both calls prepend, element points are rotated about the element centre (in
      /// element coordinates) before the translation moves them. The offset is therefore where the
      /// unrotated box would start.
      /// </summary>
      public override XMatrix PerformLayoutOnPreviewPage(SizeF pageSize, SizeF elementSize)
      {
        XMatrix xmatrix = new XMatrix();
        float num1 = SellanexLayout.BuiltInLayout.CalculateHorizontalPosition(pageSize, elementSize, this.GetHorizontalLocationTypeByLayoutKind());
        float num2 = SellanexLayout.BuiltInLayout.CalculateVerticalPosition(pageSize, elementSize, this.GetVerticalLocationTypeByLayoutKind());
        xmatrix.TranslatePrepend((double) num1, (double) num2);
        // The angle passes through float, so it carries only single precision.
        double num3 = (double) (float) Helper.RadiansToDegrees(SellanexLayout.BuiltInLayout.CalculateRotation(pageSize, this.GetRotationTypeByLayoutKind()));
        xmatrix.RotateAtPrepend(num3, new XPoint((double) elementSize.Width / 2.0, (double) elementSize.Height / 2.0));
        return xmatrix;
      }

      /// <summary>
      /// Produces the same placement for a PDF page, where y grows upward from the box's lower-left
      /// corner; that corner need not be at 0,0.
      /// </summary>
      public override System.Drawing.Drawing2D.Matrix PerformLayoutOnPdfPage(iTextSharp.text.Rectangle actualBox, SizeF elementSize)
      {
        System.Drawing.Drawing2D.Matrix matrix1 = new System.Drawing.Drawing2D.Matrix();
        // Translate and RotateAt prepend by default, so element points are rotated first, then
        // moved to the position, and finally shifted by this box origin.
        matrix1.Translate(actualBox.Left, actualBox.Bottom);
        SizeF pageSize = new SizeF(actualBox.Width, actualBox.Height);
        float num1 = SellanexLayout.BuiltInLayout.CalculateHorizontalPosition(pageSize, elementSize, this.GetHorizontalLocationTypeByLayoutKind());
        float y = SellanexLayout.BuiltInLayout.CalculateVerticalPosition(pageSize, elementSize, this.GetVerticalLocationTypeByLayoutKind());
        // Turns the top-down offset into a bottom edge. For example, with page height 792, element
        // height 50 and a Top offset of 9.9, the result is 792 - 9.9 - 50 = 732.1.
        float num2 = pageSize.Height - y - elementSize.Height;
        matrix1.Translate(num1, num2);
        double num3 = (double) (float) Helper.RadiansToDegrees(SellanexLayout.BuiltInLayout.CalculateRotation(pageSize, this.GetRotationTypeByLayoutKind()));
        // The sign is negated because the y axis is flipped; keeping the same on-page turning
        // direction as the preview needs the opposite sign.
        float angle = (float) -num3;
        PointF pointF = new PointF(elementSize.Width / 2f, elementSize.Height / 2f);
        matrix1.RotateAt(angle, pointF);
        return matrix1;
      }

      /// <summary>
      /// Left, Rigtht and Center are horizontal values, and Top, Bottom and Middle are vertical; a
      /// value passed to the other axis's calculation falls to the default of 0.
      /// </summary>
      protected enum LocationType
      {
        None,
        Left,
        Rigtht,
        Center,
        Top,
        Bottom,
        Middle,
      }

      protected enum RotationType
      {
        None,
        TopLeftToBottomRight,
        BottomLeftToTopRight,
      }
    }
  }

  /// <summary>
  /// Places the element from a user-set Position in the same two spaces as BuiltInLayout.
  /// Position.Rotation is passed straight to the rotate calls, which take degrees, with no
  /// conversion.
  /// </summary>
  public class SellanexCustomLayout : SellanexLayout
  {
    /// <summary>
    /// Position is read on every layout call, so a change takes effect on the next call;
    /// LayoutGallery.SetupCustomLayout assigns it on the gallery's shared instance.
    /// </summary>
    public SellanexPosition Position;

    public SellanexCustomLayout()
    {
      this.Kind = SellanexLayoutKind.Custom;
      this.EmbeddingLayer = MarkEmbeddingLayer.Underlay;
      this.MarkOnPage = MarkOnPage.AllPages;
    }

    /// <summary>
    /// Uses the same order as the built-in preview: rotate about the element centre, then translate
    /// to the converted X and Y.
    /// </summary>
    public override XMatrix PerformLayoutOnPreviewPage(SizeF pageSize, SizeF elementSize)
    {
      Tuple<float, float> position = this.ProcessPositionUnit(pageSize, elementSize);
      float rotation = this.Position.Rotation;
      XMatrix xmatrix = new XMatrix();
      xmatrix.TranslatePrepend((double) position.Item1, (double) position.Item2);
      xmatrix.RotateAtPrepend((double) rotation, new XPoint((double) (elementSize.Width / 2f), (double) (elementSize.Height / 2f)));
      return xmatrix;
    }

    public override System.Drawing.Drawing2D.Matrix PerformLayoutOnPdfPage(iTextSharp.text.Rectangle actualBox, SizeF elementSize)
    {
      SizeF pageSize = new SizeF(actualBox.Width, actualBox.Height);
      Tuple<float, float> position = this.ProcessPositionUnit(pageSize, elementSize);
      float rotation = this.Position.Rotation;
      System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
      matrix.Translate(actualBox.Left, actualBox.Bottom);
      // Applies the same flip as the built-in PDF path: the converted Y is a top offset, turned
      // into a bottom edge against the page height.
      float y = pageSize.Height - position.Item2 - elementSize.Height;
      matrix.Translate(position.Item1, y);
      matrix.RotateAt(-rotation, new PointF(elementSize.Width / 2f, elementSize.Height / 2f));
      return matrix;
    }

    /// <summary>
    /// Converts Position into top-left offsets. Inch values go through Helper.InchToPoints.
    /// Percentage puts the element's centre at that share of the page; for example, page width 600,
    /// element width 100 and X of 50 give 300 - 50 = 250. Any other unit leaves X and Y as stored.
    /// </summary>
    private Tuple<float, float> ProcessPositionUnit(SizeF pageSize, SizeF elementSize)
    {
      float x = this.Position.X;
      float y = this.Position.Y;
      switch (this.Position.Unit)
      {
        case PositionUnit.Inch:
          x = Helper.InchToPoints(x);
          y = Helper.InchToPoints(y);
          break;
        case PositionUnit.Percentage:
          x = pageSize.Width * x / 100f - elementSize.Width / 2f;
          y = pageSize.Height * y / 100f - elementSize.Height / 2f;
          break;
      }
      return new Tuple<float, float>(x, y);
    }
  }
}
