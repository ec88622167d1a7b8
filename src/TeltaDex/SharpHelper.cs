/*
 * Collects PDF and drawing helpers: closing iTextSharp documents, writers, stampers, readers and
 * their streams in a fixed order; reading page counts and effective page sizes through iTextSharp;
 * and drawing images and text onto PdfSharp XGraphics after a SellanexLayout transform. Text is
 * split on CRLF, every line measured first, then stacked top down. A memory helper clears the
 * global font descriptor cache and collects garbage once managed memory passes a threshold.
 */
using System.Drawing;
using System.Linq;
using PdfSharp.Drawing;

namespace TeltaDex
{
    using System;
    using System.IO;
    using iTextSharp.text;
    using iTextSharp.text.pdf;
    using PdfSharp.Drawing.Layout;
    using PdfSharp.Fonts;
    using ZetaLongPaths;

    static class SharpHelper
    {
        #region ClosePdf

        /// <summary>
        /// Closes PDF streams
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="outputStream">The output stream.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="inputStream">The input stream.</param>
        public static void ClosePdf(
            Document document,
            PdfWriter writer,
            Stream outputStream,
            PdfReader reader,
            Stream inputStream)
        {
            // Closes in dependency order, document and writer before the output stream they write
            // to, then the reader before its input stream; any argument may be null.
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
        /// Closes PDF streams
        /// </summary>
        /// <param name="stamper">The stamper.</param>
        /// <param name="outputStream">The output stream.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="inputStream">The input stream.</param>
        public static void ClosePdf(PdfStamper stamper, Stream outputStream, PdfReader reader, Stream inputStream)
        {
            // The stamper closes first because it writes into outputStream, which is disposed only
            // afterward.
            if (stamper != null)
                stamper.Close();

            if (outputStream != null)
                outputStream.Dispose();

            if (reader != null)
                reader.Close();

            if (inputStream != null)
                inputStream.Dispose();
        }

        /// <summary>
        /// Closes PDF streams
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="outputStream">The output stream.</param>
        public static void ClosePdf(Document document, PdfWriter writer, Stream outputStream)
        {
            ClosePdf(document, writer, outputStream, null, null);
        }

        /// <summary>
        /// Closes PDF streams
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="inputStream">The input stream.</param>
        public static void ClosePdf(PdfReader reader, Stream inputStream)
        {
            ClosePdf(null, null, null, reader, inputStream);
        }

        #endregion

        #region NEW

        public static int GetNumberOfPagesOfPdfFile(string path)
        {
            PdfReader pdfReader = null;
            try
            {
                // The whole file is read into memory; any error, such as a missing or unreadable
                // file, yields 0 pages rather than an exception.
                pdfReader = new PdfReader(ZlpIOHelper.ReadAllBytes(path));
                int pageCount = pdfReader.NumberOfPages;
                return pageCount;
            }
            catch
            {
                return 0;
            }
            finally
            {
                // The reader is closed on both paths; after a failed constructor it is still null
                // and nothing is closed.
                if (pdfReader != null)
                    pdfReader.Close();
            }
        }
        
        public static void AddImageToXGraphics(XGraphics gfx, XImage image, SellanexLayout layout)
        {
            // The layout builds a matrix from the page size and the image's own size; multiplied
            // into gfx, it places the image drawn at the origin. The transform stays on gfx for
            // later drawing.
            var realMatrix = layout.PerformLayoutOnPreviewPage(gfx.PageSize.ToSizeF(), image.Size.ToSizeF());
            gfx.MultiplyTransform(realMatrix);

            gfx.DrawImage(image, 0, 0);
        }

        public static void AddTextToXGraphics(XGraphics gfx, Text text, SellanexLayout layout)
        {
            // Same as for images, but sized by text.Size; drawing then starts at the origin of the
            // transformed space.
            var realMatrix = layout.PerformLayoutOnPreviewPage(gfx.PageSize.ToSizeF(), text.Size.ToSizeF());
            gfx.MultiplyTransform(realMatrix);

            DrawTextToXGraphics(gfx, text);
        }

        public static void DrawTextToXGraphicsWithTextFormatter(XGraphics gfx, Text text)
        {
            var fontBrush = new XSolidBrush(text.FontColor);
            var formatter = new XTextFormatter(gfx);
            var rect = new XRect(0, 0, double.MaxValue, double.MaxValue);
            formatter.DrawString(text.String, text.Font, fontBrush, rect, XStringFormats.TopLeft);
        }

        /// <summary>
        /// Draw a text on XGraphics, line by line.
        /// </summary>
        /// <param name="gfx">The graphics to draw on.</param>
        /// <param name="text">The text to draw.</param>
        public static void DrawTextToXGraphics(XGraphics gfx, Text text)
        {
            // Only CRLF splits lines, so a lone LF stays inside a line; Split returns at least one
            // element, so the array is never empty here.
            string[] textToDraw = text.String.Split(new[] { "\r\n" }, StringSplitOptions.None);
            DrawLinesToXGraphics(gfx, textToDraw, text);
        }

        public static void DrawLinesToXGraphics(XGraphics gfx, string[] lines, Text text)
        {
            XStringFormat format = new XStringFormat { Alignment = XStringAlignment.Near, LineAlignment = XLineAlignment.Near };
            // All lines are measured first because centering needs the widest line before any is
            // drawn; an empty lines array would make Max throw InvalidOperationException.
            var sizes = lines.Select(line => gfx.MeasureString(line, text.Font, format)).ToList();
            var maxWidth = sizes.Max(x => x.Width);

            double y = 0;
            XSolidBrush fontBrush = new XSolidBrush(text.FontColor);
            for (int i = 0; i < lines.Length; ++i)
            {
                string line = lines[i];
                XSize size = sizes[i];
                // With AutoLayoutMultilineText each line is centered within the widest line, e.g.
                // widths 100 and 60 put the second line at x = 20; otherwise every line starts at
                // 0.
                double x = text.AutoLayoutMultilineText ? (maxWidth - size.Width) / 2 : 0;

                RectangleF rectangleF = new RectangleF(
                    new PointF((float)x, (float)y),
                    size.ToSizeF());

                // The background rectangle matches the measured line box and is drawn before the
                // text so it stays behind it.
                if (text.UseBackColor)
                    gfx.DrawRectangle(new XSolidBrush(text.BackColor), rectangleF);

                gfx.DrawString(line, text.Font, fontBrush, x, y, format);

                y += size.Height;
            }
        }

        public static void OptimizeMemoryUsage()
        {
            var baseMemory = GC.GetTotalMemory(false);

            // Below 150 MB (150 * 1024 * 1024 bytes) of managed memory, estimated without forcing
            // a collection, nothing is done.
            if (baseMemory < 150 * 1024 * 1024)
                return;

            // Clearing the global font descriptor stock releases cached font data before the
            // collection runs.
            FontDescriptorStock.Global.Clear();
            Helper.CollectGarbage();
        }

        #region ITextHelper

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
            // Applies one Rotate per 90 degrees of page rotation, e.g. 270 gives three rotations;
            // a rotation of 0 returns the rectangle unchanged.
            for (int rotations = reader.GetPageRotation(pageNo);
                 rotations > 0; rotations -= 90)
            {
                rect = rect.Rotate();
            }
            return rect;
        }

        public static Rectangle GetActualPageSize(PdfReader reader, int pageNo)
        {
            const int lastPage = 1;
            // Page numbers are 1-based; anything outside 1..NumberOfPages yields an empty
            // rectangle instead of an exception.
            if (pageNo < lastPage || pageNo > reader.NumberOfPages)
                return new Rectangle(0, 0, 0, 0);

            PdfDictionary pg = reader.GetPageNRelease(pageNo);
            // Boxes are tried in the order ArtBox, TrimBox, BleedBox, CropBox, MediaBox, and the
            // first present is used with page rotation applied; with none on the page dictionary
            // the reader's rotated page size is returned.
            PdfArray mediaBox = GetXBox(pg, PdfName.ARTBOX);
            if (mediaBox != null)
                return GetPageActualSizeWithRotation(reader, pageNo, GetRectFromBox(mediaBox));

            mediaBox = GetXBox(pg, PdfName.TRIMBOX);
            if (mediaBox != null)
                return GetPageActualSizeWithRotation(reader, pageNo, GetRectFromBox(mediaBox));

            mediaBox = GetXBox(pg, PdfName.BLEEDBOX);
            if (mediaBox != null)
                return GetPageActualSizeWithRotation(reader, pageNo, GetRectFromBox(mediaBox));

            mediaBox = GetXBox(pg, PdfName.CROPBOX);
            if (mediaBox != null)
                return GetPageActualSizeWithRotation(reader, pageNo, GetRectFromBox(mediaBox));

            mediaBox = GetXBox(pg, PdfName.MEDIABOX);
            if (mediaBox != null)
                return GetPageActualSizeWithRotation(reader, pageNo, GetRectFromBox(mediaBox));
            else
                return reader.GetPageSizeWithRotation(pageNo);
        }
        #endregion

        #region NEW
        public static PdfReader GetPdfReader(string path)
        {
            // The file is read fully into memory; the caller owns the returned reader and has to
            // close it, for example with ClosePdf.
            PdfReader reader = new PdfReader(ZlpIOHelper.ReadAllBytes(path));
            return reader;
        }
        #endregion

        #endregion
    }
}
