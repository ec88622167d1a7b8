using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UglyToad.PdfPig;
using Xunit;

namespace TeltaDex.Tests
{
    public class OfficeToPdfTests
    {
        static string PdfText(string file)
        {
            using (var pdf = PdfDocument.Open(file))
                return string.Join("\n", pdf.GetPages().Select(p => p.Text)).Replace(" ", "");
        }

        /// <summary>
        /// Makes a Word or Excel file from a text or CSV file with LibreOffice, in its own profile.
        /// </summary>
        static string Make(string source, string format)
        {
            var folder = Path.GetDirectoryName(source);
            var arguments = string.Format("--headless --norestore -env:UserInstallation=file://{0}/profile --convert-to {1} --outdir \"{0}\" \"{2}\"",
                folder, format, source);
            using (var process = Process.Start(new ProcessStartInfo("soffice", arguments) { UseShellExecute = false }))
                process.WaitForExit();
            return Path.ChangeExtension(source, format);
        }

        [Fact]
        public void WordAndExcelFilesBecomePdfsWithTheirTextAndAWorkbookCutShortAnErrorRow()
        {
            var folder = App.NewFolder();
            var text = Path.Combine(folder, "report.txt");
            var csv = Path.Combine(folder, "sums.csv");
            var broken = Path.Combine(folder, "broken.xlsx");
            File.WriteAllText(text, "A sentence from the Word file.");
            File.WriteAllText(csv, "Fruit,Count\nApples,42\n");
            var docx = Make(text, "docx");
            var xlsx = Make(csv, "xlsx");
            // A workbook cut short: LibreOffice cannot load it (other text it would open as a document).
            File.WriteAllBytes(broken, File.ReadAllBytes(xlsx).Take(2000).ToArray());
            var before = App.TempEntries();

            var statuses = App.RunPage("OfficeToPdfPage", new[] { docx, xlsx, broken },
                () => App.Field<Elegant.Ui.CheckBox>(App.Form.CurrentPage, "_embedFont").Checked = true);

            Assert.Equal(new[] { "Done", "Done", "Error" }, statuses);
            Assert.Contains("AsentencefromtheWordfile.", PdfText(Path.Combine(App.Output, "report.pdf")));
            Assert.Contains("Apples", PdfText(Path.Combine(App.Output, "sums.pdf")));
            Assert.Contains("42", PdfText(Path.Combine(App.Output, "sums.pdf")));
            // The converter's folders are gone, also the one of the failed conversion.
            Assert.DoesNotContain(App.TempEntries().Except(before), e => Regex.IsMatch(Path.GetFileName(e), "^syncfusion-[0-9a-f]{32}$"));
        }
    }
}
