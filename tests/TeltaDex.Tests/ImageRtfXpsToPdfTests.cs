using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using UglyToad.PdfPig;
using Xunit;

namespace TeltaDex.Tests
{
    public class ImageRtfXpsToPdfTests
    {
        static string PdfText(string file)
        {
            using (var pdf = PdfDocument.Open(file))
                return string.Join("\n", pdf.GetPages().Select(p => p.Text)).Replace(" ", "");
        }

        static double[][] PageSizes(string file)
        {
            using (var pdf = PdfDocument.Open(file))
                return pdf.GetPages().Select(p => new[] { p.Width, p.Height }).ToArray();
        }

        static Bitmap Picture(int width, int height, Color color)
        {
            var bitmap = new Bitmap(width, height);
            bitmap.SetResolution(96, 96);
            using (var graphics = Graphics.FromImage(bitmap))
                graphics.Clear(color);
            return bitmap;
        }

        /// <summary>
        /// A TIFF of plain 8-bit grey frames at 96 dpi, one per size given (width, height), written
        /// by hand: libgdiplus cannot save more than one frame.
        /// </summary>
        static void WriteTiff(string file, params int[][] sizes)
        {
            using (var writer = new BinaryWriter(File.Create(file)))
            {
                writer.Write(new byte[] { 0x49, 0x49, 42, 0 });
                writer.Write(8);
                foreach (var size in sizes)
                {
                    var start = (int) writer.BaseStream.Position;
                    var pixels = start + 2 + 12 * 12 + 4;
                    var resolution = pixels + size[0] * size[1];
                    var last = size == sizes[sizes.Length - 1];
                    writer.Write((short) 12);
                    foreach (var tag in new[] { new[] { 256, 4, size[0] }, new[] { 257, 4, size[1] }, new[] { 258, 3, 8 },
                        new[] { 259, 3, 1 }, new[] { 262, 3, 1 }, new[] { 273, 4, pixels }, new[] { 277, 3, 1 },
                        new[] { 278, 4, size[1] }, new[] { 279, 4, size[0] * size[1] }, new[] { 282, 5, resolution },
                        new[] { 283, 5, resolution }, new[] { 296, 3, 2 } })
                    {
                        writer.Write((short) tag[0]);
                        writer.Write((short) tag[1]);
                        writer.Write(1);
                        writer.Write(tag[2]);
                    }
                    writer.Write(last ? 0 : resolution + 8);
                    writer.Write(Enumerable.Repeat((byte) 128, size[0] * size[1]).ToArray());
                    writer.Write(96);
                    writer.Write(1);
                }
            }
        }

        /// <summary>
        /// One Letter-sized XPS page with a line of text in DejaVu Sans, the font file inside.
        /// </summary>
        static void WriteXps(string file, string text)
        {
            using (var zip = ZipFile.Open(file, ZipArchiveMode.Create))
            {
                void Add(string name, string content)
                {
                    using (var writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false)))
                        writer.Write(content);
                }
                Add("[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">" +
                    "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>" +
                    "<Default Extension=\"fdseq\" ContentType=\"application/vnd.ms-package.xps-fixeddocumentsequence+xml\"/>" +
                    "<Default Extension=\"fdoc\" ContentType=\"application/vnd.ms-package.xps-fixeddocument+xml\"/>" +
                    "<Default Extension=\"fpage\" ContentType=\"application/vnd.ms-package.xps-fixedpage+xml\"/>" +
                    "<Default Extension=\"ttf\" ContentType=\"application/vnd.ms-opentype\"/></Types>");
                Add("_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">" +
                    "<Relationship Id=\"R1\" Type=\"http://schemas.microsoft.com/xps/2005/06/fixedrepresentation\" Target=\"/Doc.fdseq\"/></Relationships>");
                Add("Doc.fdseq", "<FixedDocumentSequence xmlns=\"http://schemas.microsoft.com/xps/2005/06\"><DocumentReference Source=\"/Doc.fdoc\"/></FixedDocumentSequence>");
                Add("Doc.fdoc", "<FixedDocument xmlns=\"http://schemas.microsoft.com/xps/2005/06\"><PageContent Source=\"/1.fpage\"/></FixedDocument>");
                Add("1.fpage", "<FixedPage xmlns=\"http://schemas.microsoft.com/xps/2005/06\" Width=\"816\" Height=\"1056\" xml:lang=\"en\">" +
                    "<Glyphs Fill=\"#FF000000\" FontUri=\"/Font.ttf\" FontRenderingEmSize=\"24\" OriginX=\"96\" OriginY=\"120\" UnicodeString=\"" + text + "\"/></FixedPage>");
                zip.CreateEntryFromFile("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf", "Font.ttf");
            }
        }

        [Fact]
        public void ImagesTiffFramesRtfAndXpsBecomePdfsAndABrokenImageAnErrorRow()
        {
            var folder = App.NewFolder();
            var png = Path.Combine(folder, "picture.png");
            var tiff = Path.Combine(folder, "frames.tif");
            var rtf = Path.Combine(folder, "letter.rtf");
            var xps = Path.Combine(folder, "paper.xps");
            var broken = Path.Combine(folder, "broken.png");
            using (var picture = Picture(192, 96, Color.Green))
                picture.Save(png, ImageFormat.Png);
            WriteTiff(tiff, new[] { 96, 48 }, new[] { 48, 96 });
            File.WriteAllText(rtf, @"{\rtf1\ansi{\fonttbl\f0 Arial;}\f0\fs24 A sentence from the RTF file.\par}");
            WriteXps(xps, "Words from the XPS file");
            File.WriteAllText(broken, "not an image");
            var before = App.TempEntries();

            var statuses = App.RunPage("ImageRtfXpsToPdfPage", new[] { png, tiff, rtf, xps, broken });

            Assert.Equal(new[] { "Done", "Done", "Done", "Done", "Error" }, statuses);
            Assert.Equal(new[] { new[] { 144.0, 72.0 } }, PageSizes(Path.Combine(App.Output, "picture.pdf")));
            Assert.Equal(new[] { new[] { 72.0, 36.0 }, new[] { 36.0, 72.0 } }, PageSizes(Path.Combine(App.Output, "frames.pdf")));
            Assert.Contains("AsentencefromtheRTFfile.", PdfText(Path.Combine(App.Output, "letter.pdf")));
            Assert.Contains("WordsfromtheXPSfile", PdfText(Path.Combine(App.Output, "paper.pdf")));
            // The PNG each picture is redrawn into is gone.
            Assert.DoesNotContain(App.TempEntries().Except(before), e => e.EndsWith(".png"));
        }
    }
}
