using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SourceGrid;
using Xunit;

namespace TeltaDex.Tests
{
    /// <summary>
    /// The action clips panel beside the grid: clips saved at Start, listed per page, loaded by
    /// hovering, renamed, removed, searched and sorted.
    /// </summary>
    public class ActionClipsTests
    {
        static ActionClipsGrid Grid
        {
            get { return App.Field<ActionClipsGrid>(App.Form.ActionClipManager, "actionClipsGrid"); }
        }

        static ActionClipsGrid.ActionClipOperationToolStrip ToolStrip
        {
            get { return App.Field<ActionClipsGrid.ActionClipOperationToolStrip>(App.Form.ActionClipManager, "actionClipOperationToolStrip"); }
        }

        static Elegant.Ui.ComboBox FontSize
        {
            get { return App.Field<Elegant.Ui.ComboBox>(App.Form.CurrentPage, "_fontSize"); }
        }

        static string[] ClipFiles()
        {
            return Directory.GetFiles(SellanexActionClip.ActionClipsDir, "*.xml");
        }

        static string[] RowNames()
        {
            return Enumerable.Range(1, Grid.RowsCount - 1).Select(i => (string) Grid.Id[i].Value).ToArray();
        }

        /// <summary>
        /// Clips in place of the panel's clips, written as files and added as a run's save adds
        /// them, with Text to PDF as the current page: "name" is a Text to PDF clip, "name@Page"
        /// one of that page.
        /// </summary>
        static void AddClips(params string[] names)
        {
            App.Run(() =>
            {
                App.Form.GetPageByName("TextToPdfPage");
                App.Form.ActionClipManager.ActionClipsList.Clear();
                foreach (var name in names)
                {
                    var parts = (name + "@TextToPdfPage").Split('@');
                    var clip = new SellanexActionClip(parts[0]);
                    File.WriteAllText(clip.FullName, "<ActionClip Page=\"" + parts[1] + "\" />");
                    App.Form.ActionClipManager.AddActionClip(clip);
                }
            });
        }

        static void Select(int row)
        {
            Grid.Selection.Focus(new Position(row, 0), true);
        }

        static void PressEnter(Control control)
        {
            typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(control, new object[] { new KeyEventArgs(Keys.Enter) });
        }

        static void Press(string menuItem)
        {
            App.Field<ToolStripItem>(ToolStrip, menuItem).PerformClick();
        }

        [Fact]
        public void StartSavesTheSettingsOnceThePanelListsThemAndHoverLoadsThemBack()
        {
            var text = Path.Combine(App.NewFolder(), "a.txt");
            File.WriteAllText(text, "clip");
            // Clip names end in the time to the second: a second passes so that no earlier run's
            // clip shares the name.
            System.Threading.Thread.Sleep(1000);
            var before = ClipFiles();

            App.RunPage("TextToPdfPage", new[] { text }, () => FontSize.Text = "17");
            App.RunPage("TextToPdfPage", new[] { text }, () => FontSize.Text = "17");

            var saved = ClipFiles().Except(before).Single();
            App.Run(() =>
            {
                var clip = App.Form.ActionClipManager.ActionClipsList.Single(c => saved.EndsWith(c.Name + ".xml"));
                int row = Grid.GetActionClipRowIndex(clip);
                Assert.True(row > 0);
                FontSize.Text = "9";
                var y = Enumerable.Range(0, row).Sum(r => Grid.Rows[r].Height) + 2;
                typeof(Control).GetMethod("OnMouseMove", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(Grid, new object[] { new MouseEventArgs(MouseButtons.None, 0, 5, y, 0) });
                App.WaitUntil(() => FontSize.Text == "17", 10);
                Assert.Equal("TextToPdfPage", App.Form.CurrentPage.Name);
            });
        }

        [Fact]
        public void RenameRefusesADuplicateNameWithABalloonAndTakesANewOne()
        {
            AddClips("Alpha", "Beta");
            App.Run(() =>
            {
                var alpha = App.Form.ActionClipManager.ActionClipsList.Single(c => c.Name == "Alpha");
                Select(Grid.GetActionClipRowIndex(alpha));
                Press("editToolStripButton");
                var editor = Grid.Controls.OfType<DevAge.Windows.Forms.DevAgeTextBox>().Single(c => c.Visible);

                editor.Text = "Beta";
                Assert.Equal(Properties.Resources.ErrorHappened, App.Field<ToolTip>(editor, "_balloon").ToolTipTitle);
                PressEnter(editor);
                Assert.True(editor.Visible);
                Assert.Equal("Alpha", alpha.Name);

                editor.Text = "Gamma";
                PressEnter(editor);
                Assert.False(editor.Visible);
                Assert.Equal("Gamma", alpha.Name);
                Assert.True(File.Exists(alpha.FullName));
                Assert.Equal(new[] { "Beta", "Gamma" }, RowNames().OrderBy(n => n));
            });
        }

        [Fact]
        public void RemoveDropsTheChosenClipsAndTheirFiles()
        {
            AddClips("a", "b", "c", "d", "e", "f", "g");
            App.Run(() =>
            {
                Press("sortByNameToolStripMenuItem");
                Select(3);
                Press("removeActionClipsBeforeToolStripMenuItem");
                Assert.Equal(new[] { "c", "d", "e", "f", "g" }, RowNames());
                Select(4);
                Press("removeActionClipsAfterToolStripMenuItem");
                Assert.Equal(new[] { "c", "d", "e", "f" }, RowNames());
                Select(2);
                Grid.Selection.SelectRow(3, true);
                Press("invertRemoveToolStripMenuItem");
                Assert.Equal(new[] { "d", "e" }, RowNames());
                Select(1);
                Press("removeToolStripMenuItem");
                Assert.Equal(new[] { "e" }, RowNames());
                Press("removeAllActionClipsToolStripMenuItem");
                Assert.Empty(RowNames());
                Assert.Empty(App.Form.ActionClipManager.ActionClipsList);
                Assert.DoesNotContain(ClipFiles(), f => "abcdefg".Any(name => f.EndsWith("/" + name + ".xml")));
            });
        }

        [Fact]
        public void RemoveBeforeTheSelectionAfterAReloadKeepsTheHighlightedClip()
        {
            AddClips("a", "b", "c");
            App.Run(() =>
            {
                foreach (var name in new[] { "a", "b", "c" })
                    File.SetLastWriteTime(ClipFiles().Single(f => f.EndsWith("/" + name + ".xml")), new DateTime(2020, 1, 1).AddDays(name[0]));
                // The reload selects "a" in row 1, then the newest-first sort moves it to row 3.
                App.Form.ActionClipManager.ReloadGrid();
                Press("removeActionClipsBeforeToolStripMenuItem");
                Assert.Equal(new[] { "a" }, RowNames());
            });
        }

        [Fact]
        public void ThePanelListsTheCurrentPagesClipsAndSearchesAndSortsThem()
        {
            AddClips("Report", "report-old", "Summary", "Reports@MergePage");
            App.Run(() =>
            {
                File.SetLastWriteTime(ClipFiles().Single(f => f.EndsWith("Summary.xml")), DateTime.Now.AddHours(1));
                File.SetLastWriteTime(ClipFiles().Single(f => f.EndsWith("Report.xml")), DateTime.Now.AddHours(-1));
                App.Form.ActionClipManager.ReloadGrid();
                Assert.Equal("TextToPdfPage", App.Form.CurrentPage.Name);
                Assert.Equal(new[] { "Summary", "report-old", "Report" }, RowNames());

                App.Field<ToolStripTextBox>(ToolStrip, "searchToolStripTextBox").Text = "REP";
                Assert.Equal(new[] { "Report", "report-old" }, RowNames());
                App.Field<ToolStripTextBox>(ToolStrip, "searchToolStripTextBox").Text = "";

                Press("sortByNameToolStripMenuItem");
                Assert.Equal(new[] { "Report", "report-old", "Summary" }, RowNames());
                Press("sortByNameToolStripMenuItem");
                Assert.Equal(new[] { "Summary", "report-old", "Report" }, RowNames());
                Press("sortByTimeModifiedToolStripMenuItem");
                Assert.Equal(new[] { "Summary", "report-old", "Report" }, RowNames());
            });
        }

        [Fact]
        public void ListingKeepsTheHundredNewestClipsAndDeletesTheRest()
        {
            App.Run(() =>
            {
                var others = ClipFiles();
                var old = Enumerable.Range(0, 101).Select(i => new SellanexActionClip("old" + i).FullName).ToList();
                for (int i = 0; i < old.Count; i++)
                {
                    File.WriteAllText(old[i], "<ActionClip Page=\"TextToPdfPage\" />");
                    File.SetLastWriteTime(old[i], new DateTime(2001, 1, 1).AddMinutes(i));
                }
                try
                {
                    using (var grid = new ActionClipsGrid())
                        Assert.Equal(100, grid.ActionClipsList.Count);
                    int deleted = others.Length + 1;
                    Assert.All(old.Take(deleted), f => Assert.False(File.Exists(f)));
                    Assert.All(old.Skip(deleted).Concat(others), f => Assert.True(File.Exists(f)));
                }
                finally
                {
                    old.ForEach(File.Delete);
                }
            });
        }
    }
}
