using System.IO;
using System.Linq;
using UglyToad.PdfPig;
using Xunit;

namespace TeltaDex.Tests
{
    public class HtmlToPdfTests
    {
        [Fact]
        public void AnHtmlPageBecomesALandscapePdfWithItsTextInsideTheMargins()
        {
            var folder = App.NewFolder();
            var html = Path.Combine(folder, "page.html");
            File.WriteAllText(html, "<html><body style=\"margin:0\"><p>Words from the HTML page</p></body></html>");

            var statuses = App.RunPage("HtmlToPdfPage", new[] { html }, () =>
            {
                var page = App.Form.CurrentPage;
                App.Field<Elegant.Ui.NumericUpDown>(page, "_marginLeft").Value = 3;
                App.Field<Elegant.Ui.NumericUpDown>(page, "_marginTop").Value = 4;
                App.Field<Elegant.Ui.RadioButton>(page, "_landscape").Checked = true;
            });

            Assert.Equal(new[] { "Done" }, statuses);
            using (var pdf = PdfDocument.Open(Path.Combine(App.Output, "page.pdf")))
            {
                var page = pdf.GetPage(1);
                Assert.True(page.Width > page.Height);
                Assert.Equal("Words from the HTML page", string.Join(" ", page.GetWords().Select(w => w.Text)));
                // 3 cm and 4 cm are 85 and 113 points; the text starts at them.
                var first = page.Letters.First().BoundingBox;
                Assert.InRange(first.Left, 80, 95);
                Assert.InRange(page.Height - first.Top, 108, 130);
            }
        }
    }
}
