using System.IO;
using System.Linq;
using UglyToad.PdfPig;
using Xunit;

namespace TeltaDex.Tests
{
    public class TextToPdfTests
    {
        static string PdfText(string file)
        {
            using (var pdf = PdfDocument.Open(file))
                return string.Join("\n", pdf.GetPages().Select(p => p.Text));
        }

        [Fact]
        public void TextFilesGivePdfsWithTheirTextAndAVanishedFileAnErrorRow()
        {
            var folder = App.NewFolder();
            var first = Path.Combine(folder, "first.txt");
            var vanished = Path.Combine(folder, "vanished.txt");
            var second = Path.Combine(folder, "second.txt");
            File.WriteAllText(first, "Hello from the first file");
            File.WriteAllText(vanished, "gone");
            File.WriteAllText(second, "Second file line");

            var statuses = App.RunPage("TextToPdfPage", new[] { first, vanished, second }, () =>
            {
                File.Delete(vanished);
                var page = App.Form.CurrentPage;
                App.Field<Elegant.Ui.ComboBox>(page, "_pageSize").SelectedItem = MigraDocCore.DocumentObjectModel.PageFormat.A4;
                App.Field<Elegant.Ui.ComboBox>(page, "_fontSize").Text = "20";
            });

            Assert.Equal(new[] { "Done", "Error", "Done" }, statuses);
            using (var pdf = PdfDocument.Open(Path.Combine(App.Output, "first.pdf")))
            {
                var page = pdf.GetPage(1);
                Assert.Equal(595, (int) page.Width);
                Assert.Equal(20, (int) page.Letters[0].PointSize);
            }
            Assert.Contains("Hellofromthefirstfile", PdfText(Path.Combine(App.Output, "first.pdf")).Replace(" ", "").Replace("\u00a0", ""));
            Assert.Contains("Secondfileline", PdfText(Path.Combine(App.Output, "second.pdf")).Replace(" ", "").Replace("\u00a0", ""));
        }

        [Fact]
        public void AnExistingOutputNameIsNumberedWithTheClipsPrefix()
        {
            var text = Path.Combine(App.NewFolder(), "numbered.txt");
            File.WriteAllText(text, "Numbered");
            // An action clip's FileNamePrefix, as loading the clip sets it.
            App.Run(() => App.Form.FileNamePrefix = "pre_");
            try
            {
                App.RunPage("TextToPdfPage", new[] { text });
                Assert.Equal(new[] { "Done" }, App.RunPage("TextToPdfPage", new[] { text }));
            }
            finally
            {
                App.Run(() => App.Form.FileNamePrefix = string.Empty);
            }

            Assert.True(File.Exists(Path.Combine(App.Output, "pre_numbered.pdf")));
            Assert.True(new FileInfo(Path.Combine(App.Output, "pre_numbered - 01.pdf")).Length > 0);
        }
    }
}
