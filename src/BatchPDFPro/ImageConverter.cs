using System;
using System.IO;
using System.Linq;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocToPDFConverter;
using Syncfusion.ExcelToPdfConverter;
using Syncfusion.Pdf;
using Syncfusion.XPS;

namespace BatchPDFPro
{
    public static class OfficeToPdfConverter
    {
        public static ExcelToPdfConverterSettings ExcelToPdfConverterSettings { get; set; }

        public static void Convert(Func<PdfDocument> converter, string destination)
        {
            PdfDocument pdf = null;
            try
            {
                pdf = converter();
                pdf.Save(destination);
            }
            finally
            {
                if (pdf != null) pdf.Close(true);
            }
        }

        public static void ConvertWordDocuments(string source, string destination)
        {
            using (var converter = new DocToPDFConverter())
                Convert(() => converter.ConvertToPDF(source), destination);
        }

        public static void ConvertExcelDocuments(string source, string destination)
        {
            using (var converter = new ExcelToPdfConverter(source))
                Convert(() => converter.Convert(ExcelToPdfConverterSettings), destination);
        }
    }
    
    internal class ImageConverter : Actor<DestinationItem, BaseOption>
    {
        protected override void Work()
        {
            string source = WorkItem.Source;
            string destination = WorkItem.Destination;
            Helper.VerifyItem(source, ref destination);
            if (FileFormat.RtfFiles.IsOneOf(source))
            {
                var document = new WordDocument(source, FormatType.Rtf);
                try
                {
                    using (var converter = new DocToPDFConverter())
                        OfficeToPdfConverter.Convert(() => converter.ConvertToPDF(document), destination);
                }
                finally
                {
                    document.Close();
                }
                return;
            }
            if (FileFormat.XpsDocuments.IsOneOf(source))
            {
                var xpsConverter = new XPSToPdfConverter();
                OfficeToPdfConverter.Convert(() => xpsConverter.Convert(source), destination);
                return;
            }

            var doc = new PdfSharp.Pdf.PdfDocument();
            ImageToPdfConverter.ImageToPdfPage(doc, source);

            using (FileStream destFileStream = IoUtils.OpenWrite(destination))
                doc.Save(destFileStream);
        }
    }
                          
    internal static class ImageToPdfConverter
    {
        public static int ImageToPdfPage(PdfSharp.Pdf.PdfDocument doc, string imageFilePath)
        {
            if (TiffToPdfConverter.IsTiffFile(imageFilePath))
                return TiffToPdfConverter.ImageToPdfPage(doc, imageFilePath);

            FileStream stream = IoUtils.OpenRead(imageFilePath);
            ConvertImageToPdfPage(doc, stream);
            stream.Close();
            stream.Dispose();


            return 1;
        }

        public static int ConvertImageToPdfPage(PdfSharp.Pdf.PdfDocument doc, Stream stream)
        {
            string pngFilePath = ConvertToTempPngImage(stream);

            using (FileStream pngFileStream = IoUtils.OpenRead(pngFilePath))
            using (var curPage1 = (PdfSharp.Drawing.XImage.FromGdiPlusImage(System.Drawing.Image.FromStream(pngFileStream))))
            {
                // Create new page.
                PdfSharp.Pdf.PdfPage pdfPage = doc.AddPage();
                pdfPage.Width = curPage1.PointWidth;
                pdfPage.Height = curPage1.PointHeight;

                //Create graphics for the page
                using (PdfSharp.Drawing.XGraphics graph =
                    PdfSharp.Drawing.XGraphics.FromPdfPage(pdfPage,
                                                           PdfSharp.Drawing.XGraphicsPdfPageOptions.
                                                               Prepend))
                {
                    // Draw image on page.
                    var imageRectange = new PdfSharp.Drawing.XRect(0, 0, curPage1.PointWidth, curPage1.PointHeight);
                    graph.DrawImage(curPage1, imageRectange, imageRectange,
                                    PdfSharp.Drawing.XGraphicsUnit.Point);
                }
            }
            return 1;
        }

        public static string ConvertToTempPngImage(Stream stream)
        {
            string pngFilePath = Helper.GetTemporaryFile(FileFormat.PngImages.Extension);

            using (var origImg = new System.Drawing.Bitmap(System.Drawing.Image.FromStream(stream)))
            {
                int width = origImg.Width;
                int height = origImg.Height;
                using (var pngBitmap = new System.Drawing.Bitmap(origImg.Width, origImg.Height))
                {
                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(pngBitmap))
                    {
                        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                        var rect = new System.Drawing.Rectangle(0, 0, width, height);
                        g.DrawImage(origImg, rect, rect, System.Drawing.GraphicsUnit.Pixel);
                        pngBitmap.Save(pngFilePath, System.Drawing.Imaging.ImageFormat.Png);
                    }
                }
            }
            return pngFilePath;
        }
    }
}
