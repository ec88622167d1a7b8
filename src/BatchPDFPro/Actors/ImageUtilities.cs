using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace BatchPDFPro.Actors.StampManagement
{
    /// <summary>
    /// Image helpers for the image watermark and stamp pages.
    /// </summary>
    public static class ImageUtilities
    {
        /// <summary>
        /// Draws the image into a new bitmap of the given size; with keepAspectRatio the image is
        /// fitted inside that size and centred.
        /// </summary>
        public static Image ResizeImage(Image image, int width, int height, bool keepAspectRatio)
        {
            var result = new Bitmap(width, height);
            var rect = new Rectangle(0, 0, width, height);
            if (keepAspectRatio)
            {
                var ratio = System.Math.Min((float) width / image.Width, (float) height / image.Height);
                var w = (int) (image.Width * ratio);
                var h = (int) (image.Height * ratio);
                rect = new Rectangle((width - w) / 2, (height - h) / 2, w, h);
            }
            using (var g = Graphics.FromImage(result))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, rect);
            }
            return result;
        }

        /// <summary>
        /// Returns a copy of the image with every pixel's alpha multiplied by opacity (0 to 1).
        /// </summary>
        public static Image Transparentify(Image image, float opacity)
        {
            var result = new Bitmap(image.Width, image.Height);
            var matrix = new ColorMatrix { Matrix33 = opacity };
            using (var attributes = new ImageAttributes())
            using (var g = Graphics.FromImage(result))
            {
                attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height,
                    GraphicsUnit.Pixel, attributes);
            }
            return result;
        }
    }
}
