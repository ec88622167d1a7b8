using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using iTextSharp.text.pdf;
using Xunit;
using Document = iTextSharp.text.Document;

namespace TeltaDex.Tests
{
    public class PageJobsTests
    {
        /// <summary>
        /// A picture of noise (it compresses badly unless made lossy), or of one large word.
        /// </summary>
        static Bitmap Picture(string word = null)
        {
            var bitmap = new Bitmap(word == null ? 600 : 1400, word == null ? 600 : 400);
            var random = new Random(7);
            using (var graphics = Graphics.FromImage(bitmap))
            using (var font = new System.Drawing.Font(FontFamily.GenericSansSerif, 120, FontStyle.Bold))
            {
                graphics.Clear(Color.White);
                if (word != null)
                    graphics.DrawString(word, font, Brushes.Black, 40, 80);
            }
            if (word == null)
                for (var y = 0; y < bitmap.Height; y++)
                    for (var x = 0; x < bitmap.Width; x++)
                        bitmap.SetPixel(x, y, Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));
            return bitmap;
        }

        /// <summary>
        /// A PDF of the given pages, each with the picture drawn images times.
        /// </summary>
        static string PdfWithImages(string name, int pages, int images)
        {
            var path = Path.Combine(App.NewFolder(), name);
            using (var stream = File.Create(path))
            {
                var document = new Document();
                PdfWriter.GetInstance(document, stream);
                document.Open();
                for (var page = 0; page < pages; page++)
                {
                    document.NewPage();
                    document.Add(new iTextSharp.text.Paragraph("Page " + (page + 1)));
                    for (var i = 0; i < images; i++)
                    {
                        var png = new MemoryStream();
                        using (var picture = Picture()) picture.Save(png, ImageFormat.Png);
                        var image = iTextSharp.text.Image.GetInstance(png.ToArray());
                        image.ScaleToFit(200, 200);
                        document.Add(image);
                    }
                }
                document.Close();
            }
            return path;
        }

        static string Tool(string program, string arguments)
        {
            var process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        [Fact]
        public void CompressAtLowQualityMakesAPdfWithALargeImageSmallerAndKeepsItsPages()
        {
            var source = PdfWithImages("CompressMe.pdf", 2, 1);

            var statuses = App.RunPage("CompressPage", new[] { source },
                () => App.Field<Elegant.Ui.ComboBox>(App.Form.CurrentPage, "_imageQualityCombo").SelectedItem = 10);

            var output = Path.Combine(App.Output, "CompressMe.pdf");
            Assert.Equal(new[] { "Done" }, statuses);
            Assert.True(new FileInfo(output).Length < new FileInfo(source).Length / 2);
            Assert.Equal(new[] { "Page1", "Page2" }, TestPdf.PageTexts(output));
        }

        [Fact]
        public void AttachEmbedsTheTwoFilesPickedInItsDialogInEveryPdf()
        {
            var folder = App.NewFolder();
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "some notes");
            File.WriteAllText(Path.Combine(folder, "table.csv"), "a,b");
            var pdfs = new[] { TestPdf.Make(folder, "AttachOne", 1), TestPdf.Make(folder, "AttachTwo", 2) };
            Func<ListViewItem, bool> picked = item => item.Text == "notes.txt" || item.Text == "table.csv";

            var statuses = App.RunPage("AttachPage", pdfs, () => App.AnswerNextDialog(dialog =>
            {
                // The dialog goes to the folder and lists it in the background; both files are then
                // selected in its list, as Ctrl+clicks select them, and Open is pressed.
                var files = App.Field<FileDialog>(dialog, "owner");
                var list = App.Field<ListView>(files, "mwfFileView");
                App.Call(list, "ChangeDirectory", dialog, folder);
                App.WaitUntil(() => list.Items.Cast<ListViewItem>().Count(picked) == 2);
                foreach (ListViewItem item in list.Items) item.Selected = picked(item);
                App.Field<Button>(files, "openSaveButton").PerformClick();
            }));

            Assert.Equal(new[] { "Done", "Done" }, statuses);
            foreach (var name in new[] { "AttachOne.pdf", "AttachTwo.pdf" })
            {
                var saved = App.NewFolder();
                Tool("pdfdetach", "-saveall -o \"" + saved + "\" \"" + Path.Combine(App.Output, name) + "\"");
                Assert.Equal(new[] { "notes.txt", "table.csv" }, Directory.GetFiles(saved).Select(Path.GetFileName).OrderBy(n => n));
                Assert.Equal("some notes", File.ReadAllText(Path.Combine(saved, "notes.txt")));
                Assert.Equal("a,b", File.ReadAllText(Path.Combine(saved, "table.csv")));
            }
        }

        [Fact]
        public void CancellingTheAttachDialogLeavesNoErrorRows()
        {
            var pdf = TestPdf.Make(App.NewFolder(), "AttachNothing", 1);

            var statuses = App.RunPage("AttachPage", new[] { pdf },
                () => App.AnswerNextDialog(dialog => App.Field<Button>(App.Field<FileDialog>(dialog, "owner"), "cancelButton").PerformClick()));

            Assert.DoesNotContain("Error", statuses);
            Assert.False(File.Exists(Path.Combine(App.Output, "AttachNothing.pdf")));
            App.Run(() =>
            {
                var error = Application.OpenForms.OfType<BatchPDFPro.ErrorMessageForm>().Single();
                Assert.Contains("choose at least one file", App.Field<RichTextBox>(error, "errorMessageBox").Text);
                error.Close();
            });
        }

        [Fact]
        public void ExtractTextWritesTheTextOfEachPdfAndADamagedPdfIsAnErrorRow()
        {
            var folder = App.NewFolder();
            var files = new[] { TestPdf.Make(folder, "TextTwo", 2), TestPdf.Damaged(folder, "TextBad.pdf") };

            var statuses = App.RunPage("TextExtractionPage", files);

            Assert.Equal(new[] { "Done", "Error" }, statuses);
            var text = File.ReadAllText(Path.Combine(App.Output, "TextTwo.txt"));
            Assert.Matches("TextTwo page 1\\s+TextTwo page 2", text);
        }

        [Fact]
        public void ExportImagesGivesTheEmbeddedImagesOrEachPageAsAnImage()
        {
            var source = PdfWithImages("ImagesIn.pdf", 1, 2);
            var pages = PdfWithImages("PagesOf.pdf", 3, 0);

            var embedded = App.RunPage("ImageExportPage", new[] { source });
            var rendered = App.RunPage("ImageExportPage", new[] { pages },
                () => App.Field<Elegant.Ui.RadioButton>(App.Form.CurrentPage, "_exportPagesAsImages").Checked = true);

            Assert.Equal(new[] { "Done" }, embedded);
            Assert.Equal(new[] { "Done" }, rendered);
            Assert.Equal(2, Directory.GetFiles(App.Output, "ImagesIn - *").Length);
            Assert.Equal(new[] { "PagesOf - 01.png", "PagesOf - 02.png", "PagesOf - 03.png" },
                Directory.GetFiles(App.Output, "PagesOf - *").Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public void OcrOfAPageImageFindsItsWord()
        {
            var image = Path.Combine(App.NewFolder(), "Scanned.png");
            using (var bitmap = Picture("HARBOUR")) bitmap.Save(image, ImageFormat.Png);

            var statuses = App.RunPage("OcrPage", new[] { image });

            Assert.Equal(new[] { "Done" }, statuses);
            Assert.Contains("HARBOUR", File.ReadAllText(Path.Combine(App.Output, "Scanned.txt")));
        }
    }
}
