using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using BatchPDFPro;
using BatchPDFPro.Controls;
using BatchPDFPro.Layout;
using BatchPDFPro.SellanexRibbonPages;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using Xunit;

namespace TeltaDex.Tests
{
    public class MarkTests
    {
        /// <summary>
        /// A letter-size PDF named name.pdf with "Page N" on each page.
        /// </summary>
        static string NewPdf(string name, int pages)
        {
            var file = Path.Combine(App.NewFolder(), name + ".pdf");
            // On the window's thread, once the program has set its font resolver.
            App.Run(() =>
            {
                var doc = new PdfDocument();
                for (int i = 1; i <= pages; i++)
                    using (var gfx = XGraphics.FromPdfPage(doc.AddPage()))
                        gfx.DrawString("Page " + i, new XFont("DejaVu Sans", 12), XBrushes.Black, 72, 72);
                doc.Save(file);
            });
            return file;
        }

        /// <summary>
        /// A red PNG of 200x100 pixels.
        /// </summary>
        internal static string NewImage()
        {
            var file = Path.Combine(App.NewFolder(), "mark.png");
            using (var bitmap = new Bitmap(200, 100))
            {
                using (var g = Graphics.FromImage(bitmap))
                    g.Clear(Color.Red);
                bitmap.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            }
            return file;
        }

        static string Tool(string name, string args)
        {
            var info = new ProcessStartInfo(name, args) { UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = Process.Start(info))
            {
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>
        /// The page numbers that pdfimages lists images on.
        /// </summary>
        static int[] ImagePages(string file)
        {
            return Tool("pdfimages", $"-list \"{file}\"").Split('\n').Skip(2).Where(line => line.Trim().Length > 0)
                .Select(line => int.Parse(line.Trim().Split(' ')[0])).Distinct().ToArray();
        }

        static string[] RunPage(string pageName, string file, System.Action<SellanexRibbonPage> beforeStart)
        {
            return App.RunPage(pageName, new[] { file }, () => beforeStart(App.Form.CurrentPage));
        }

        [Fact]
        public void TextWatermarkIsOnEveryPage()
        {
            var file = NewPdf("text", 3);
            var statuses = RunPage("TextWatermarkPage", file,
                page => App.Field<Elegant.Ui.TextBox>(page, "_waterString").Text = "CONFIDENTIAL");

            Assert.Equal(new[] { "Done" }, statuses);
            var output = Path.Combine(App.Output, "text.pdf");
            for (int i = 1; i <= 3; i++)
                Assert.Contains("CONFIDENTIAL", Tool("pdftotext", $"-f {i} -l {i} \"{output}\" -"));
        }

        [Fact]
        public void ImageWatermarkIsOnOddPagesOnly()
        {
            var file = NewPdf("image", 3);
            var image = NewImage();
            var statuses = RunPage("ImageWatermarkPage", file, page =>
            {
                App.Field<WatermarkImagesGallery>(page, "_watermarkImages").SetSelectedImage(image);
                App.Field<Elegant.Ui.RadioButton>(page, "OnOddPages").Checked = true;
            });

            Assert.Equal(new[] { "Done" }, statuses);
            Assert.Equal(new[] { 1, 3 }, ImagePages(Path.Combine(App.Output, "image.pdf")));
        }

        [Fact]
        public void StampIsOnTheFirstPageOnly()
        {
            var file = NewPdf("stamp", 3);
            var image = NewImage();
            var statuses = RunPage("StampPage", file,
                page => App.Field<StampImagesGallery>(page, "_stampImages").SetSelectedImage(image));

            Assert.Equal(new[] { "Done" }, statuses);
            Assert.Equal(new[] { 1 }, ImagePages(Path.Combine(App.Output, "stamp.pdf")));
        }

        /// <summary>
        /// The content stream order that pdftotext -raw keeps: an underlay comes before the page's
        /// own text, an overlay after it.
        /// </summary>
        [Fact]
        public void UnderlayIsDrawnBeforeThePageAndOverlayAfter()
        {
            foreach (var layer in new[] { "Underlay", "Overlay" })
            {
                var file = NewPdf(layer, 1);
                RunPage("TextWatermarkPage", file, page =>
                {
                    App.Field<Elegant.Ui.TextBox>(page, "_waterString").Text = "MARK";
                    App.Field<Elegant.Ui.RadioButton>(page, layer).Checked = true;
                });
                var words = Tool("pdftotext", $"-raw \"{Path.Combine(App.Output, layer + ".pdf")}\" -").Split('\n')
                    .Select(line => line.Trim()).Where(line => line.Length > 0).ToArray();
                Assert.Equal(layer == "Underlay" ? new[] { "MARK", "Page 1" } : new[] { "Page 1", "MARK" }, words);
            }
        }

        /// <summary>
        /// A place in percent is where the mark's centre goes, measured from the box's top left;
        /// the PDF transform counts from the box's lower left corner, which need not be 0,0.
        /// </summary>
        [Fact]
        public void APlaceInPercentCentresTheMarkThere()
        {
            var layout = new SellanexCustomLayout
            {
                Position = new SellanexPosition { X = 25, Y = 10, Unit = PositionUnit.Percentage }
            };
            using (Matrix matrix = layout.PerformLayoutOnPdfPage(new iTextSharp.text.Rectangle(10, 20, 610, 820), new SizeF(100, 40)))
            {
                // x: 10 + 600 * 25% - 100 / 2; y: 20 + 800 - (800 * 10% - 40 / 2) - 40.
                Assert.Equal(new[] { 1f, 0, 0, 1, 110, 720 }, matrix.Elements);
            }
        }
    }
}
