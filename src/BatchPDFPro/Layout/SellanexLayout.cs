/*
 * Turns a chosen mark placement into a transform matrix in two forms. One is a PdfSharpCore
 * XMatrix for the preview, where y grows downward. The other is a System.Drawing Matrix for a PDF
 * page box, where y grows upward from the box's lower-left corner. Built-in kinds share preset
 * instances whose corner, centre or diagonal spot is computed from the page size with a small
 * margin; the custom kind reads a user-entered SellanexPosition. In both outputs the element is
 * first rotated about its own centre and then moved to its spot.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using BatchPDFPro.SellanexRibbonPages;
using BatchPDFPro.Utilities;
using iTextSharp.text.pdf;
using PdfSharpCore.Drawing;
using XMatrix = PdfSharpCore.Drawing.XMatrix;

namespace BatchPDFPro.Layout
{
    //The SellanexPosition lets the user precisely input position values like 0.5in.
    public struct SellanexPosition
    {
        public float X;
        public float Y;
        /// <summary>
        /// Chooses how SellanexCustomLayout.ProcessPositionUnit reads X and Y: percentages place
        /// the element's centre, inches are converted to points, and any other unit is used as
        /// given.
        /// </summary>
        public PositionUnit Unit;
        /// <summary>
        /// In degrees, applied about the element's centre; the PDF matrix applies it negated.
        /// </summary>
        public float Rotation;

        /// <summary>
        /// Reads and writes X and Y together; Unit and Rotation are left untouched.
        /// </summary>
        public PointF Spot {
            get { return new PointF(X, Y);}
            set
            {
                X = value.X; 
                Y = value.Y;
            }
        }
    }

    public abstract partial class SellanexLayout
    {
        /// <summary>
        /// Every placement choice in BuiltInLayout is switched on this value.
        /// </summary>
        public SellanexLayoutKind Kind;
        public MarkEmbeddingLayer EmbeddingLayer;
        public MarkOnPage MarkOnPage;

        /// <summary>
        /// These are shared preset instances, one per built-in kind, and every caller gets the same
        /// object. Changing Opacity, EmbeddingLayer or MarkOnPage on one of them therefore affects
        /// every user of it.
        /// </summary>
        public static readonly SellanexLayout UpperLeftLayout = CreateLayout(SellanexLayoutKind.UpperLeft);
        public static readonly SellanexLayout UpperMiddleLayout = CreateLayout(SellanexLayoutKind.UpperMiddle);
        public static readonly SellanexLayout UpperRightLayout = CreateLayout(SellanexLayoutKind.UpperRight);
        public static readonly SellanexLayout CenterLayout = CreateLayout(SellanexLayoutKind.Center);
        public static readonly SellanexLayout LowerLeftLayout = CreateLayout(SellanexLayoutKind.LowerLeft);
        public static readonly SellanexLayout LowerMiddleLayout = CreateLayout(SellanexLayoutKind.LowerMiddle);
        public static readonly SellanexLayout LowerRightLayout = CreateLayout(SellanexLayoutKind.LowerRight);
        public static readonly SellanexLayout UpperLeftToLowerRightLayout = CreateLayout(SellanexLayoutKind.UpperLeftToLowerRight);
        public static readonly SellanexLayout LowerLeftToUpperRightLayout = CreateLayout(SellanexLayoutKind.LowerLeftToUpperRight);
        /// <summary>
        /// Not readonly, and a different object from the LayoutGallery.customLayout that the
        /// galleries carry.
        /// </summary>
        public static SellanexCustomLayout CustomLayout = (SellanexCustomLayout)CreateLayout(SellanexLayoutKind.Custom);

        public abstract XMatrix PerformLayoutOnPreviewPage(SizeF pageSize, SizeF elementSize);
        /// <summary>
        /// actualBox is the page box in PDF space; the result includes the box's Left and Bottom
        /// offset, so it also places marks correctly on boxes that do not start at the origin.
        /// </summary>
        public abstract Matrix PerformLayoutOnPdfPage(iTextSharp.text.Rectangle actualBox, SizeF elementSize);

        /// <summary>
        /// Custom yields a SellanexCustomLayout and every other kind a BuiltInLayout.
        /// </summary>
        public static SellanexLayout CreateLayout(SellanexLayoutKind kind)
        {
            if (kind == SellanexLayoutKind.Custom)
            {
                return new SellanexCustomLayout();
            }
            else
            {
                return new BuiltInLayout(kind);
            }
        }

        public float Opacity = 1.0f;

        protected SellanexLayout()
        {
        }

        //Nested class
        private class BuiltInLayout : SellanexLayout
        {
            protected enum LocationType
            {
                None,
                Left,
                Rigtht,
                Center,
                Top,
                Bottom,
                Middle
            }

            protected enum RotationType
            {
                None,
                TopLeftToBottomRight,
                BottomLeftToTopRight
            }

            /// <summary>
            /// Margins are a fraction of the page dimension: 0.0125 of a 612-wide page puts the
            /// element 7.65 units from the edge.
            /// </summary>
            private const float HorizontalMarginRatio = 0.0125f;
            private const float VerticalMarginRatio = 0.0125f;

            public BuiltInLayout(SellanexLayoutKind kind)
            {
                Kind = kind;
                Opacity = 1.0f;
                EmbeddingLayer = MarkEmbeddingLayer.Underlay;
                MarkOnPage = MarkOnPage.AllPages;
            }

            /// <summary>
            /// Returns the element's left edge. For a 612-wide page and a 100-wide element: Left
            /// gives 7.65, Rigtht gives 612 - 100 - 7.65 = 504.35, and Center gives 256. None
            /// yields 0.
            /// </summary>
            protected static float CalculateHorizontalPosition(SizeF pageSize, SizeF elementSize, LocationType type)
            {
                switch (type)
                {
                    case LocationType.Left:
                        return pageSize.Width*HorizontalMarginRatio;
                    case LocationType.Rigtht:
                        return pageSize.Width - elementSize.Width - pageSize.Width*HorizontalMarginRatio;
                    case LocationType.Center:
                        return pageSize.Width/2 - elementSize.Width/2;
                    default:
                        return 0;
                }
            }

            /// <summary>
            /// Returns the element's top edge in a y-down frame; Bottom keeps the same margin below
            /// the element. For a 792-high page and a 50-high element: Top gives 9.9, Bottom gives
            /// 732.1, and Middle gives 371.
            /// </summary>
            protected static float CalculateVerticalPosition(SizeF pageSize, SizeF elementSize, LocationType type)
            {
                switch (type)
                {
                    case LocationType.Top:
                        return pageSize.Height*VerticalMarginRatio;
                    case LocationType.Bottom:
                        return pageSize.Height - pageSize.Height*VerticalMarginRatio - elementSize.Height;
                    case LocationType.Middle:
                        return pageSize.Height/2 - elementSize.Height/2;
                    default:
                        return 0;
                }
            }

            /// <summary>
            /// Uses the angle of the page diagonal in radians so the mark runs corner to corner.
            /// For 612 x 792, Atan2 gives about 0.913 rad (52.3 degrees). BottomLeftToTopRight
            /// returns 2π minus that, about 307.7 degrees, which is the same turn as -52.3 degrees.
            /// </summary>
            protected static double CalculateRotation(SizeF pageSize, RotationType type)
            {
                double diagonalAngle = Math.Atan2(pageSize.Height, pageSize.Width);
                switch (type)
                {
                    case RotationType.TopLeftToBottomRight:
                        return diagonalAngle;
                    case RotationType.BottomLeftToTopRight:
                        return 2*Math.PI - diagonalAngle;
                    case RotationType.None:
                        return 0.0;
                    default:
                        return 0.0;
                }
            }

            /// <summary>
            /// The diagonal kinds are centred on both axes and differ from Center only in their
            /// rotation.
            /// </summary>
            protected LocationType GetHorizontalLocationTypeByLayoutKind()
            {
                switch (Kind)
                {
                    case SellanexLayoutKind.UpperLeft:
                    case SellanexLayoutKind.LowerLeft:
                        return LocationType.Left;
                    case SellanexLayoutKind.UpperRight:
                    case SellanexLayoutKind.LowerRight:
                        return LocationType.Rigtht;
                    case SellanexLayoutKind.UpperMiddle:
                    case SellanexLayoutKind.LowerMiddle:
                    case SellanexLayoutKind.Center:
                    case SellanexLayoutKind.LowerLeftToUpperRight:
                    case SellanexLayoutKind.UpperLeftToLowerRight:
                        return LocationType.Center;
                    default:
                        return LocationType.None;
                }
            }

            protected LocationType GetVerticalLocationTypeByLayoutKind()
            {
                switch (Kind)
                {
                    case SellanexLayoutKind.UpperLeft:
                    case SellanexLayoutKind.UpperRight:
                    case SellanexLayoutKind.UpperMiddle:
                        return LocationType.Top;
                    case SellanexLayoutKind.LowerLeft:
                    case SellanexLayoutKind.LowerRight:
                    case SellanexLayoutKind.LowerMiddle:
                        return LocationType.Bottom;
                    case SellanexLayoutKind.Center:
                    case SellanexLayoutKind.LowerLeftToUpperRight:
                    case SellanexLayoutKind.UpperLeftToLowerRight:
                        return LocationType.Middle;
                    default:
                        return LocationType.None;
                }
            }

            /// <summary>
            /// Only the two diagonal kinds rotate; every other kind gets 0.
            /// </summary>
            protected RotationType GetRotationTypeByLayoutKind()
            {
                switch (Kind)
                {
                    case SellanexLayoutKind.LowerLeftToUpperRight:
                        return RotationType.BottomLeftToTopRight;
                    case SellanexLayoutKind.UpperLeftToLowerRight:
                        return RotationType.TopLeftToBottomRight;
                    default:
                        return RotationType.None;
                }
            }

            public override XMatrix PerformLayoutOnPreviewPage(SizeF pageSize, SizeF elementSize)
            {
                XMatrix matrix = new XMatrix();

                //X (left-right): 0~Page Width
                //Y (top-down): Page Height ~ 0
                float spotX = CalculateHorizontalPosition(pageSize, elementSize,
                    GetHorizontalLocationTypeByLayoutKind());
                float spotY = CalculateVerticalPosition(pageSize, elementSize, GetVerticalLocationTypeByLayoutKind());
                // Prepended operations act on the element first. The later RotateAtPrepend turns
                // it about its centre, and this translation then moves its top-left to the spot.
                matrix.TranslatePrepend(spotX, spotY);

                // The angle is converted because XMatrix rotation takes degrees.
                float rotationAngle =
                    (float) Helper.RadiansToDegrees(CalculateRotation(pageSize, GetRotationTypeByLayoutKind()));

                matrix.RotateAtPrepend(rotationAngle, new XPoint(elementSize.Width/2, elementSize.Height/2));

                return matrix;
            }

            public override Matrix PerformLayoutOnPdfPage(iTextSharp.text.Rectangle actualBox, SizeF elementSize)
            {
                Matrix mtxTransform = new Matrix();
                // Matrix.Translate prepends by default, so element points go through these steps
                // in reverse: rotate about the centre, move to the spot, then shift by the box's
                // lower-left corner.
                mtxTransform.Translate(actualBox.Left, actualBox.Bottom);

                SizeF actualBoxSize = new SizeF(actualBox.Width, actualBox.Height);
                float spotX = CalculateHorizontalPosition(actualBoxSize, elementSize,
                    GetHorizontalLocationTypeByLayoutKind());
                float spotY = CalculateVerticalPosition(actualBoxSize, elementSize,
                    GetVerticalLocationTypeByLayoutKind());
                // Flips the top-edge value into PDF's y-up frame, measured to the element's bottom
                // edge. A Top spot of 9.9 on a 792-high box with a 50-high element becomes 792 -
                // 9.9 - 50 = 732.1.
                spotY = actualBoxSize.Height - spotY - elementSize.Height;
                mtxTransform.Translate(spotX, spotY);

                float rotationAngle =
                    (float) Helper.RadiansToDegrees(CalculateRotation(actualBoxSize, GetRotationTypeByLayoutKind()));
                // Negated because the y axis is flipped, so the mark turns the same visual way as
                // in the preview.
                mtxTransform.RotateAt(-rotationAngle, new PointF(elementSize.Width/2, elementSize.Height/2),
                    MatrixOrder.Prepend);

                return mtxTransform;
            }
        }
    }

    public class SellanexCustomLayout : SellanexLayout
    {
        public SellanexPosition Position;

        public SellanexCustomLayout()
        {
            // Opacity keeps its field default of 1.
            Kind = SellanexLayoutKind.Custom;
            EmbeddingLayer = MarkEmbeddingLayer.Underlay;
            MarkOnPage = MarkOnPage.AllPages;
        }

        public override XMatrix PerformLayoutOnPreviewPage(SizeF pageSize, SizeF elementSize)
        {
            Tuple<float, float> spot = ProcessPositionUnit(pageSize, elementSize);

            float rotation = Position.Rotation;

            XMatrix matrix = new XMatrix();
            
            // Same order as the built-in layouts: rotate about the element's centre, then
            // translate to the spot.
            matrix.TranslatePrepend(spot.Item1, spot.Item2);
            matrix.RotateAtPrepend(rotation, new XPoint(elementSize.Width/2, elementSize.Height/2));
            return matrix;
        }

        public override Matrix PerformLayoutOnPdfPage(iTextSharp.text.Rectangle actualBox, SizeF elementSize)
        {
            Tuple<float, float> spot =
                ProcessPositionUnit(new SizeF(actualBox.Width, actualBox.Height), elementSize);
            float spotX = spot.Item1;
            float spotY = spot.Item2;
            float rotation = Position.Rotation;

            Matrix mtxTransform = new Matrix();
            mtxTransform.Translate(actualBox.Left, actualBox.Bottom);
            SizeF actualBoxSize = new SizeF(actualBox.Width, actualBox.Height);

            // Same y flip as the built-in PDF layout, so a custom Y still measures from the top of
            // the box.
            float newSpotY = actualBoxSize.Height - spotY - elementSize.Height;
            mtxTransform.Translate(spotX, newSpotY);

            mtxTransform.RotateAt(-rotation, new PointF(elementSize.Width/2, elementSize.Height/2),
                MatrixOrder.Prepend);
            return mtxTransform;
        }

        /// <summary>
        /// Converts Position to a top-left spot in page units. With Percentage, X=50 on a 612-wide
        /// page with a 100-wide element gives 306 - 50 = 256, centring the element at half width.
        /// Inch goes through Helper.InchToPoints with no centring, so it places the top-left
        /// corner. Other units are returned unchanged.
        /// </summary>
        private Tuple<float, float> ProcessPositionUnit(SizeF pageSize, SizeF elementSize)
        {
            float spotX = Position.X;
            float spotY = Position.Y;
            PositionUnit unit = Position.Unit;
            if (unit == PositionUnit.Percentage)
            {
                //Because preview box may be smaller than the real page size, we need transform its position to pdf space using page size as reference.
                spotX = pageSize.Width*spotX/100 - elementSize.Width/2;
                spotY = pageSize.Height*spotY/100 - elementSize.Height/2;
            }
            else if (unit == PositionUnit.Inch)
            {
                spotX = Helper.InchToPoints(spotX);
                spotY = Helper.InchToPoints(spotY);
            }
            return new Tuple<float, float>(spotX, spotY);
        }
    }

}
