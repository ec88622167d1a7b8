/*
 * Reads a multi-page image file and copies out a single page as PNG data in memory.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace BatchPDFPro.Utilities
{
    internal class TiffImageSplitter
    {
        /// <summary>
        /// Opens the file only to count its pages and closes it again before returning.
        /// </summary>
        public static int GetPageCount(string fileName)
        {
            int pageCount = -1;
            using (Stream stream = IoUtils.OpenRead(fileName))
            using (Image img = Image.FromStream(stream))
            {
                pageCount = img.GetFrameCount(FrameDimension.Page);
            }

            return pageCount;
        }

        public static MemoryStream GetTiffImage(string sourceFile, int pageNumber)
        {
            using (Stream stream = IoUtils.OpenRead(sourceFile))
            using (Image tiffImage = Image.FromStream(stream))
            {
                // The image stays open until the frame has been copied into the returned stream.
                return GetTiffImage(tiffImage, pageNumber);
            }
        }

        /// <summary>
        /// pageNumber is a zero-based frame index. A single-page image is saved as it is, whatever
        /// pageNumber is. The returned stream is left at its end after Save, so readers must seek
        /// to 0 first; the caller owns the stream.
        /// </summary>
        public static MemoryStream GetTiffImage(Image sourceImage, int pageNumber)
        {
            MemoryStream stream = new MemoryStream();
            FrameDimension frameDimension = new FrameDimension(sourceImage.FrameDimensionsList[0]);
            if (sourceImage.GetFrameCount(FrameDimension.Page) > 1)
            {
                sourceImage.SelectActiveFrame(frameDimension, pageNumber);
            }

            sourceImage.Save(stream, ImageFormat.Png);

            return stream;
        }
    }
}
