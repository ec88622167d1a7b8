using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Xunit;

namespace TeltaDex.Tests
{
    /// <summary>
    /// PDFs made for the tests and what they hold.
    /// </summary>
    internal static class TestPdf
    {
        /// <summary>
        /// A PDF whose pages read "label page 1", "label page 2", ..., with a bookmark to its first page.
        /// </summary>
        public static string Make(string folder, string label, int pages)
        {
            var path = Path.Combine(folder, label + ".pdf");
            using (var stream = File.Create(path))
            {
                var document = new Document();
                var writer = PdfWriter.GetInstance(document, stream);
                document.Open();
                for (var i = 1; i <= pages; i++)
                {
                    document.NewPage();
                    document.Add(new Paragraph(label + " page " + i));
                    if (i == 1) new PdfOutline(writer.DirectContent.RootOutline, new PdfDestination(PdfDestination.FIT), label, true);
                }
                document.Close();
            }
            return path;
        }

        public static string Damaged(string folder, string name)
        {
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, "%PDF-1.4 not really a PDF");
            return path;
        }

        public static string[] PageTexts(string path)
        {
            using (var pdf = UglyToad.PdfPig.PdfDocument.Open(path))
                return pdf.GetPages().Select(p => p.Text.Replace(" ", "")).ToArray();
        }

        /// <summary>
        /// Each bookmark as "title:page".
        /// </summary>
        public static string[] Bookmarks(string path)
        {
            var reader = new PdfReader(path);
            var list = SimpleBookmark.GetBookmark(reader);
            reader.Close();
            return list == null ? new string[0] : list.Select(b => b["Title"] + ":" + b["Page"].ToString().Split(' ')[0]).ToArray();
        }
    }

    public class MergeSplitTests
    {
        [Fact]
        public void MergeJoinsThePdfsInGridOrderWithTheirBookmarksAndADamagedOneIsAnErrorRow()
        {
            var folder = App.NewFolder();
            var files = new[] { TestPdf.Make(folder, "MergeA", 2), TestPdf.Damaged(folder, "MergeBad.pdf"), TestPdf.Make(folder, "MergeB", 3) };

            var statuses = App.RunPage("MergePage", files, () => App.AnswerNextDialog(dialog =>
            {
                App.Field<Control>(dialog, "_fileNameBox").Text = "Joined";
                App.Field<IButtonControl>(dialog, "_ok").PerformClick();
            }));

            Assert.Equal(new[] { "Done", "Error", "Done" }, statuses);
            var merged = Path.Combine(App.Output, "Joined.pdf");
            Assert.Equal(new[] { "MergeApage1", "MergeApage2", "MergeBpage1", "MergeBpage2", "MergeBpage3" }, TestPdf.PageTexts(merged));
            Assert.Equal(new[] { "MergeA:1", "MergeB:3" }, TestPdf.Bookmarks(merged));
        }

        [Fact]
        public void SplitAtEveryTwoPagesGivesNumberedPartsWithTheirBookmarks()
        {
            var file = TestPdf.Make(App.NewFolder(), "SplitFive", 5);

            var statuses = App.RunPage("SplitPage", new[] { file }, () =>
            {
                App.WaitUntil(() => Convert.ToInt32(App.Form.DataGrid.End.GetValueAt(1)) == 5);
                App.Field<Elegant.Ui.NumericUpDown>(App.Form.CurrentPage, "_splitAt").Value = 2;
            });

            Assert.Equal(new[] { "Done" }, statuses);
            Assert.Equal(new[] { "SplitFivepage1", "SplitFivepage2" }, TestPdf.PageTexts(Path.Combine(App.Output, "SplitFive - 01.pdf")));
            Assert.Equal(new[] { "SplitFivepage3", "SplitFivepage4" }, TestPdf.PageTexts(Path.Combine(App.Output, "SplitFive - 02.pdf")));
            Assert.Equal(new[] { "SplitFivepage5" }, TestPdf.PageTexts(Path.Combine(App.Output, "SplitFive - 03.pdf")));
            Assert.Equal(new[] { "SplitFive:1" }, TestPdf.Bookmarks(Path.Combine(App.Output, "SplitFive - 01.pdf")));
        }

        [Fact]
        public void SplitAtANumberTypedAndLeftWithTabGivesThatManyPagesAPart()
        {
            var file = TestPdf.Make(App.NewFolder(), "SplitTyped", 5);

            var statuses = App.RunPage("SplitPage", new[] { file }, () =>
            {
                App.WaitUntil(() => Convert.ToInt32(App.Form.DataGrid.End.GetValueAt(1)) == 5);
                var box = App.Field<Elegant.Ui.NumericUpDown>(App.Form.CurrentPage, "_splitAt").Controls.OfType<NumericUpDown>().Single();
                var text = box.Controls.OfType<TextBox>().Single();
                // 3 typed and taken with Return, then 2 typed and the box left.
                text.Focus();
                text.Text = "3";
                App.Call(text, "OnKeyPress", new KeyPressEventArgs('\r'));
                text.Text = "2";
                App.Form.DataGrid.Focus();
            });

            Assert.Equal(new[] { "Done" }, statuses);
            Assert.Equal(new[] { "SplitTypedpage1", "SplitTypedpage2" }, TestPdf.PageTexts(Path.Combine(App.Output, "SplitTyped - 01.pdf")));
            Assert.Equal(new[] { "SplitTypedpage5" }, TestPdf.PageTexts(Path.Combine(App.Output, "SplitTyped - 03.pdf")));
        }

        [Fact]
        public void SplitOfTheStartToEndPagesOfARowGivesOnePdf()
        {
            var file = TestPdf.Make(App.NewFolder(), "SplitRange", 5);

            var statuses = App.RunPage("SplitPage", new[] { file }, () =>
            {
                var grid = App.Form.DataGrid;
                App.WaitUntil(() => Convert.ToInt32(grid.End.GetValueAt(1)) == 5);
                grid.Start.SetValueAt(1, 2);
                grid.End.SetValueAt(1, 4);
                App.Field<Elegant.Ui.NumericUpDown>(App.Form.CurrentPage, "_splitAt").Value = 0;
            });

            Assert.Equal(new[] { "Done" }, statuses);
            Assert.Equal(new[] { "SplitRangepage2", "SplitRangepage3", "SplitRangepage4" }, TestPdf.PageTexts(Path.Combine(App.Output, "SplitRange.pdf")));
        }
    }
}
