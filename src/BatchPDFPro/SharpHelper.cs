/*
 * Collects PDF and drawing helpers: closing iTextSharp documents, writers, stampers, readers and
 * their streams in a fixed order, counting pages, finding a page's visible size, and drawing
 * images and text onto PdfSharp graphics. Each Add method asks the layout for a matrix that fits
 * the content's size onto the page and multiplies it into the graphics transform. It then draws at
 * the origin, and the transform stays applied after return. Text is split into lines, trimmed and
 * stacked top to bottom, optionally centered against the widest line. OptimizeMemoryUsage clears
 * the shared font cache and forces a collection once managed memory passes a threshold.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;

using iTextSharp.text;
using iTextSharp.text.pdf;

using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using PdfSharp.Fonts;

using ZetaLongPaths;

using Rectangle = iTextSharp.text.Rectangle;

namespace BatchPDFPro
{
    static class SharpHelper
    {
        /// <summary>
        /// Closes in dependency order: the document and writer first, so they flush into the output
        /// stream, then that stream, then the reader before its input stream. Any argument may be
        /// null and is skipped.
        /// </summary>
        public static void ClosePdf(iTextSharp.text.Document document, PdfWriter writer, Stream outputStream, PdfReader reader, Stream inputStream)
        {
            if (document != null)
            {
                document.Close();
            }
            if (writer != null)
            {
                writer.Close();
            }
            if (outputStream != null)
            {
                outputStream.Close();
                outputStream.Dispose();
            }
            if (reader != null)
            {
                reader.Close();
            }
            if (inputStream != null)
            {
                inputStream.Dispose();
            }
        }
        /// <summary>
        /// The stamper writes its result into outputStream when it closes, so it must close before
        /// that stream is disposed.
        /// </summary>
        public static void ClosePdf(PdfStamper stamper, Stream outputStream, PdfReader reader, Stream inputStream)
        {
            if (stamper != null)
            {
                stamper.Close();
            }
            if (outputStream != null)
            {
                outputStream.Dispose();
            }
            if (reader != null)
            {
                reader.Close();
            }
            if (inputStream != null)
            {
                inputStream.Dispose();
            }
        }
        public static void ClosePdf(iTextSharp.text.Document document, PdfWriter writer, Stream outputStream)
        {
            ClosePdf(document, writer, outputStream, null, null);
        }
        public static void ClosePdf(PdfReader reader, Stream inputStream)
        {
            ClosePdf(null, null, null, reader, inputStream);
        }

        /// <summary>
        /// Reads the whole file into memory before parsing. A missing or damaged file yields 0
        /// instead of an exception, and a reader that was created is closed in the finally block.
        /// </summary>
        public static int GetNumberOfPagesOfPdfFile(string path)
        {
            PdfReader pdfReader = null;
            try
            {
                pdfReader = new PdfReader(ZlpIOHelper.ReadAllBytes(path));
                var result = pdfReader.NumberOfPages;
                return result;
            }
            catch
            {
                return 0;
            }
            finally
            {
                if (pdfReader != null)
                {
                    pdfReader.Close();
                }
            }

        }

        public static void AddImageToXGraphics(XGraphics gfx, XImage image, SellanexLayout layout)
        {
            // The returned matrix maps content of the image's size onto the page, so the image can
            // then be drawn at 0,0.
            var m = layout.PerformLayoutOnPreviewPage(gfx.PageSize.ToSizeF(), image.Size.ToSizeF());
            gfx.MultiplyTransform(m);
            gfx.DrawImage(image, 0, 0);
        }

        public static void AddTextAndImageToXGraphics(XGraphics gfx, TextAndImage textAndImage, SellanexLayout layout)
        {
            var m = layout.PerformLayoutOnPreviewPage(gfx.PageSize.ToSizeF(), textAndImage.Size.ToSizeF());
            gfx.MultiplyTransform(m);

            DrawTextAndImageToXGraphics(gfx, textAndImage);
        }

        public static void DrawTextAndImageToXGraphics(XGraphics gfx, TextAndImage textAndImage)
        {
            float xOffset = 0;
            var image = textAndImage.Image;
            if (image != null)
            {
                gfx.DrawImage(image, 0, 0);
                // The text starts after the image width plus Interval; for example a 100 pt wide
                // image with Interval 5 puts the text at x = 105.
                xOffset = (float)image.PointWidth + (float)textAndImage.Interval;
            }

            var custom = new SellanexCustomLayout
            {
                Position = new SellanexPosition { X = xOffset, Y = 0, Unit = PositionUnit.Point }
            };

            // This multiplies a second transform onto the one already applied, so the text's
            // position is relative to the text-and-image box.
            AddTextToXGraphics(gfx, textAndImage.Text, custom);
        }

        public static void AddTextToXGraphics(XGraphics gfx, Text text, SellanexLayout layout)
        {
            var m = layout.PerformLayoutOnPreviewPage(gfx.PageSize.ToSizeF(), text.Size.ToSizeF());
            gfx.MultiplyTransform(m);

            DrawTextToXGraphics(gfx, text);
        }

        public static void DrawTextToXGraphicsWithTextFormatter(XGraphics gfx, Text text)
        {
            var brush = new XSolidBrush(text.FontColor);
            var textFormatter = new XTextFormatter(gfx);
            var rect = new XRect(0, 0, double.MaxValue, double.MaxValue);

            textFormatter.DrawString(text.String, text.Font, brush, rect, XStringFormats.TopLeft);
        }

        public static void DrawTextToXGraphics(XGraphics gfx, Text text)
        {
            // Splits only on Environment.NewLine, so any other kind of line break stays inside a
            // line. Each line loses its leading and trailing whitespace.
            var lines = text.String.Split(new [] {Environment.NewLine}, StringSplitOptions.None);
            var trimedLines = (from line in lines select line.Trim()).ToArray();
            DrawLinesToXGraphics(gfx, trimedLines, text);
        }

        public static void DrawLinesToXGraphics(XGraphics gfx, string[] lines, Text text)
        {
            var format = new XStringFormat
            {
                Alignment = XStringAlignment.Near,
                LineAlignment = XLineAlignment.Near
            };

            // Every line is measured up front so the widest width is known before drawing. lines
            // must be non-empty, because Max throws on an empty sequence; Split always returns at
            // least one element.
            var sizes = (from line in lines select gfx.MeasureString(line, text.Font, format)).ToList();
            var maxWidth = sizes.Max(x => x.Width);
            double currentHeight = 0;
            
            var brush = new XSolidBrush(text.FontColor);
            for (var i = 0; i < lines.Length; i++)
            {
                var line = lines[i];
                var size = sizes[i];
                // With AutoLayoutMultilineText each line is centered within the widest one; for
                // example widths 200 and 120 give offsets 0 and 40.
                var xOffset = text.AutoLayoutMultilineText ? (maxWidth - size.Width) / 2 : 0;
                var rect = new RectangleF(new PointF((float)xOffset, (float)currentHeight), size.ToSizeF());

                // The background is drawn before the text so the text lies on top, and it covers
                // only that line's measured size.
                if (text.UseBackColor)
                {
                    gfx.DrawRectangle(new XSolidBrush(text.BackColor), rect);
                }

                gfx.DrawString(line, text.Font, brush, xOffset, currentHeight , format);
                // Lines stack by their own measured heights, with no extra spacing.
                currentHeight += size.Height;
            }
        }

        public static void OptimizeMemoryUsage()
        {
            // Passing false means no collection runs first, so the figure can include garbage that
            // has not been collected yet.
            var memSize = GC.GetTotalMemory(false);
            //GC.GetTotalMemory Retrieves the number of bytes currently thought to be allocated.
            
            // If the recorded memory is at least 150M, clean the cache.
            var maxMemorySize = 150 * 1024 * 1024;
            if (memSize < maxMemorySize)
            { return; }

            //The font cache should be cleared periodically,no matter whether the specified file is a pdf/word/excel/image file.
            FontDescriptorStock.Global.Clear();
            Helper.CollectGarbage();
        }

        private static PdfArray GetXBox(PdfDictionary page, PdfName boxName)
        {
            return page.GetAsArray(boxName);
        }

        private static Rectangle GetRectFromBox(PdfArray box)
        {
            return PdfReader.GetNormalizedRectangle(box);
        }

        private static Rectangle GetPageActualSizeWithRotation(PdfReader reader, int pageNo, Rectangle rect)
        {
            var rotation = reader.GetPageRotation(pageNo);
            // Rotates once per 90 degrees of page rotation, so 270 rotates three times. Each
            // Rotate swaps width and height, so only odd counts change the shape.
            for (var i = rotation; i > 0; i -= 90)
            {
                rect = rect.Rotate();
            }

            return rect;
        }

        public static Rectangle GetActualPageSize(PdfReader reader, int pageNo)
        {
            // Out-of-range page numbers, including 0, give an empty rectangle instead of throwing.
            if (pageNo < 1 || pageNo > reader.NumberOfPages)
            {
                return new Rectangle(0, 0, 0, 0);
            }

            var page = reader.GetPageNRelease(pageNo);

            // Boxes are tried from the art box outward through trim, bleed, crop and media. The
            // first one present is normalized and rotated.
            var xBox = GetXBox(page, PdfName.ARTBOX);

            if (xBox != null)
            {
                return GetPageActualSizeWithRotation(reader, pageNo, GetRectFromBox(xBox));
            }

            xBox = GetXBox(page, PdfName.TRIMBOX);
            if (xBox != null)
            {
                return GetPageActualSizeWithRotation(reader, pageNo, GetRectFromBox(xBox));
            }

            xBox = GetXBox(page, PdfName.BLEEDBOX);
            if (xBox != null)
            {
                return GetPageActualSizeWithRotation(reader, pageNo, GetRectFromBox(xBox));
            }

            xBox = GetXBox(page, PdfName.CROPBOX);
            if (xBox != null)
            {
                return GetPageActualSizeWithRotation(reader, pageNo, GetRectFromBox(xBox));
            }

            xBox = GetXBox(page, PdfName.MEDIABOX);
            if (xBox == null)
            {
                // With no media box either, iText's own rotated page size is used.
                return reader.GetPageSizeWithRotation(pageNo);
            }

            return GetPageActualSizeWithRotation(reader, pageNo, GetRectFromBox(xBox));
        }

        public static PdfReader GetPdfReader(string path)
        {
            // The file is loaded into a byte array, so the reader does not keep the file open.
            return new PdfReader(ZlpIOHelper.ReadAllBytes(path));
        }
    }
}
