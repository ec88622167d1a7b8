// Stands in for the GDI+ members of the old PdfSharp (XImage.FromGdiPlusImage, XColor.ToGdiColor,
// XSize.ToSizeF, XGraphics.DrawRectangle(XBrush, RectangleF)) that PdfSharpCore lacks, written
// over PdfSharpCore and System.Drawing.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace PdfSharpCore.Drawing
{
    public static class XGdiExtensions
    {
        extension(XImage)
        {
            /// <summary>
            /// The GDI+ image is saved as PNG and read back by PdfSharpCore.
            /// </summary>
            public static XImage FromGdiPlusImage(Image image)
            {
                var stream = new MemoryStream();
                image.Save(stream, ImageFormat.Png);
                var data = stream.ToArray();
                return XImage.FromStream(() => new MemoryStream(data));
            }
        }

        public static Color ToGdiColor(this XColor color)
        {
            return Color.FromArgb((int)System.Math.Round(color.A * 255), color.R, color.G, color.B);
        }

        public static SizeF ToSizeF(this XSize size)
        {
            return new SizeF((float)size.Width, (float)size.Height);
        }

        public static void DrawRectangle(this XGraphics gfx, XBrush brush, RectangleF rect)
        {
            gfx.DrawRectangle(brush, rect.X, rect.Y, rect.Width, rect.Height);
        }
    }
}
