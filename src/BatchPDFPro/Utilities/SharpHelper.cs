/*
 * Helpers for PDF code that uses both iTextSharp and PdfSharpCore. The iTextSharp helpers close
 * documents, writers, stampers, readers and their streams, open readers from long paths, count
 * pages, and find a page's visible size after rotation. On the PdfSharpCore side, an Add* method
 * asks a SellanexLayout for a matrix from the page size and the content size and multiplies it
 * into the graphics transform. A Draw* method then paints the content at the origin of that
 * transformed space. OptimizeMemoryUsage clears a font cache and collects garbage once memory use
 * passes a threshold.
 */
using BatchPDFPro.ClassExtensions;
using BatchPDFPro.Layout;
using iTextSharp.text;
using iTextSharp.text.pdf;
using PdfSharpCore.Drawing;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Rectangle = iTextSharp.text.Rectangle;
using TeltaDex;

namespace BatchPDFPro.Utilities
{
    static class SharpHelper
    {
        /// <summary>
        /// Releases objects from the PDF layer outward to the streams: document, writer, output
        /// stream, reader, input stream. Each null argument is skipped, so the shorter overloads
        /// pass null for what they do not hold.
        /// </summary>
        public static void ClosePdf(Document document,
                                    PdfWriter writer,
                                    Stream outputStream,
                                    PdfReader reader,
                                    Stream inputStream = null)
        {
            if (document != null)
                document.Close();
            if (writer != null)
                writer.Close();
            if (outputStream != null)
            {
                outputStream.Close();
                outputStream.Dispose();
            }
            if (reader != null)
                reader.Close();
            if (inputStream != null)
                inputStream.Dispose();
        }

        /// <summary>
        /// Same order for a stamping session: the stamper is closed before the output stream it
        /// writes to is disposed.
        /// </summary>
        public static void ClosePdf(PdfStamper stamper, Stream outputStream, PdfReader reader, Stream inputStream)
        {
            if (stamper != null)
                stamper.Close();
            if (outputStream != null)
                outputStream.Dispose();
            if (reader != null)
                reader.Close();
            if (inputStream != null)
                inputStream.Dispose();
        }

        public static void ClosePdf(Document document, PdfWriter writer, Stream outputStream)
        {
            ClosePdf(document, writer, outputStream, null, null);
        }

        public static void ClosePdf(PdfReader reader, Stream inputStream = null)
        {
            ClosePdf(null, null, null, reader, inputStream);
        }

        /// <summary>
        /// Reads the whole file into memory first. Any failure, such as a missing file or an
        /// unreadable PDF, returns 0, so 0 also stands for an error. The reader is closed in every
        /// case.
        /// </summary>
        public static int GetNumberOfPagesOfPdfFile(string path)
        {
            var reader = (PdfReader)null;
            try
            {
                reader = new PdfReader(ZetaLongPaths.ZlpIOHelper.ReadAllBytes(path));
                return reader.NumberOfPages;
            }
            catch
            {
                return 0;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
        }

        public static void AddImageToXGraphics(this XGraphics gfx, XImage image, SellanexLayout layout)
        {
            // The matrix maps the image, drawn at (0, 0) in its own size, to its place on the
            // page; the transform stays applied to gfx after return.
            var matrix = layout.PerformLayoutOnPreviewPage(gfx.PageSize.ToSizeF(), image.Size.ToSizeF());
            gfx.MultiplyTransform(matrix);

            // Draw Image
            gfx.DrawImage(image, 0, 0);
        }

        public static void AddTextAndImageToXGraphics(XGraphics gfx, TextAndImage textAndImage, SellanexLayout layout)
        {
            // Apply Layout
            var matrix = layout.PerformLayoutOnPreviewPage(gfx.PageSize.ToSizeF(), textAndImage.Size.ToSizeF());
            gfx.MultiplyTransform(matrix);

            // Draw Text And Image
            DrawTextAndImageToXGraphics(gfx, textAndImage);
        }

        public static void DrawTextAndImageToXGraphics(XGraphics gfx, TextAndImage textAndImage)
        {
            // Draw image first
            var x = 0f;
            var image = textAndImage.Image;
            if (image != null)
            {
                gfx.DrawImage(image, 0, 0);
                // Text starts to the right of the image plus the gap, e.g. an image 100 points
                // wide with Interval 5 puts the text at x = 105; with no image it starts at 0.
                x = (float)image.PointWidth + (float)textAndImage.Interval;
            }

            // Draw text
            var layout = new SellanexCustomLayout() { Position = new SellanexPosition() { X = x, Y = 0 , Unit = SellanexRibbonPages.PositionUnit.Point }};
            AddTextToXGraphics(gfx, textAndImage.Text, layout, null);
        }

        public static void AddTextToXGraphics(XGraphics gfx,
                                              Text text,
                                              SellanexLayout layout,
                                              Func<string, string> textProcessor)
        {
            // The processed string is used both to measure and to draw, so the layout size matches
            // what is painted; a null processor leaves the text unchanged.
            textProcessor = textProcessor ?? (str => str);
            var matrix = layout.PerformLayoutOnPreviewPage(gfx.PageSize.ToSizeF(), text.CalculateSize(textProcessor(text.String)).ToSizeF());
            gfx.MultiplyTransform(matrix);

            // Draw text
            DrawTextToXGraphics(gfx, text, textProcessor);
        }

        public static void DrawTextToXGraphicsWithTextFormatter(XGraphics gfx, Text text)
        {
            var brush = new XSolidBrush(text.FontColor);
            var textFormatter = new PdfSharpCore.Drawing.Layout.XTextFormatter(gfx);
            // A rectangle of maximum size, so the text is not wrapped by width. Unlike
            // DrawLinesToXGraphics, this path ignores the background colour.
            var rect = new XRect(0, 0, double.MaxValue, double.MaxValue);
            textFormatter.DrawString(text.String, text.Font, brush, rect);
        }

        public static void DrawTextToXGraphics(XGraphics gfx,
                                               Text text,
                                               Func<string, string> textProcessor)
        {
            textProcessor = textProcessor ?? (str => str);
            // Splits only on Environment.NewLine and trims each line; Split returns at least one
            // element, so an empty string still yields one line.
            var lines = textProcessor(text.String).Split(new string[]{ Environment.NewLine }, StringSplitOptions.None)
                                                  .Select(line => line.Trim()).ToArray();
            DrawLinesToXGraphics(gfx, lines, text); 
        }

        public static void DrawLinesToXGraphics(XGraphics gfx, string[] lines, Text text)
        {
            var format = new XStringFormat
            {
                Alignment = XStringAlignment.Near,
                LineAlignment = XLineAlignment.Near
            };
            // Every line is measured first so the widest is known before drawing; lines must not
            // be empty, since Max over an empty list throws.
            var sizes = lines.Select(line => gfx.MeasureString(line, text.Font, format)).ToList();
            var maxWidth = sizes.Max(x => x.Width);
            var height = 0d;
            var brush = new XSolidBrush(text.FontColor);
            for (var i = 0; i < lines.Length; ++i)
            {
                var line = lines[i];
                var size = sizes[i];
                // With AutoLayoutMultilineText each line is centred on the widest, e.g. widths 120
                // and 80 put the shorter line at x = 20; otherwise every line starts at 0.
                var x = text.AutoLayoutMultilineText ? (maxWidth - size.Width) / 2 : 0;
                var rect = new RectangleF(new PointF((float)x, (float)height), size.ToSizeF());
                // The background rectangle is painted before the string so the text stays on top.
                if (text.UseBackColor)
                    gfx.DrawRectangle(new XSolidBrush(text.BackColor), rect);
                gfx.DrawString(line, text.Font, brush, x, height, format);
                // Lines stack downward by their measured heights, starting at y = 0.
                height += size.Height;
            }
        }

        public static void OptimizeMemoryUsage()
        {
            // 200 * 1024 * 1024 * 0.75 = 157,286,400 bytes. GetTotalMemory(false) reads the
            // current figure without forcing a collection first.
            long memoryThreshold = (long)(200 * 1024 * 1024 * 0.75);
            if (GC.GetTotalMemory(false) < memoryThreshold)
                return;

            // Empties PdfSharpCore's global font descriptor cache, then collects.
            PdfSharpCore.Fonts.FontDescriptorStock.Global.Clear();
            Helper.CollectGarbage();
        }

        /// <summary>
        /// Returns null when the page dictionary has no array under that key, which
        /// GetActualPageSize uses to move on to the next box.
        /// </summary>
        static private PdfArray GetXBox(PdfDictionary page, PdfName boxName)
        {
            return page.GetAsArray(boxName);
        }

        static private Rectangle GetRectFromBox(PdfArray box)
        {
            // Normalising orders the corners so the rectangle has lower-left before upper-right,
            // however the box array stores them.
            return PdfReader.GetNormalizedRectangle(box);
        }

        static private Rectangle GetPageActualSizeWithRotation(PdfReader reader, int pageNo, Rectangle rect)
        {
            // Rotates once per 90 degrees: /Rotate 90 or 270 swaps width and height, while 180
            // leaves them as they are. Zero or negative values leave the rectangle unchanged.
            for (int rotation = reader.GetPageRotation(pageNo); rotation > 0; rotation -= 90)
            {
                rect = rect.Rotate();
            }
            return rect;
        }

        public static Rectangle GetActualPageSize(PdfReader reader, int pageNo)
        {
            // Page numbers are 1-based; outside 1..NumberOfPages a zero-size rectangle is returned
            // instead of throwing.
            if (pageNo < 1 || pageNo > reader.NumberOfPages)
                return new Rectangle(0, 0, 0, 0);

            var page = reader.GetPageNRelease(pageNo);
            // Boxes are tried in order ArtBox, TrimBox, BleedBox, CropBox, MediaBox, and the first
            // one on the page dictionary wins. If none is there, the reader's own page size with
            // rotation is used.
            var box = GetXBox(page, PdfName.Artbox);
            if (box != null)
                return GetPageActualSizeWithRotation(reader, pageNo, GetRectFromBox(box));

            box = GetXBox(page, PdfName.Trimbox);
            if (box != null)
                return GetPageActualSizeWithRotation(reader, pageNo, GetRectFromBox(box));

            box = GetXBox(page, PdfName.Bleedbox);
            if (box != null)
                return GetPageActualSizeWithRotation(reader, pageNo, GetRectFromBox(box));

            box = GetXBox(page, PdfName.Cropbox);
            if (box != null)
                return GetPageActualSizeWithRotation(reader, pageNo, GetRectFromBox(box));

            box = GetXBox(page, PdfName.Mediabox);
            if (box != null)
                return GetPageActualSizeWithRotation(reader, pageNo, GetRectFromBox(box));

            return reader.GetPageSizeWithRotation(pageNo);
        }

        public static PdfReader GetPdfReader(string path)
        {
            // The whole file is read into memory through ZetaLongPaths; the caller owns the
            // returned reader and can close it with ClosePdf.
            return new PdfReader(ZetaLongPaths.ZlpIOHelper.ReadAllBytes(path));
        }
    }
}
