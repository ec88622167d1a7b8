using System.IO;
using System.Linq;
using System.Windows.Forms;
using BatchPDFPro;
using BatchPDFPro.Utilities;
using TeltaDex.Properties;
using Xunit;
using Button = Elegant.Ui.Button;
using Grid = BatchPDFPro.SellanexGrid.SellanexGrid;

namespace TeltaDex.Tests
{
    /// <summary>
    /// The main window's own jobs (issue 3) and its tabs (issue 5). Dialogs can't be clicked here:
    /// the tests go through what the dialogs hand their choice to.
    /// </summary>
    public class MainWindowTests
    {
        static string[] Files(string folder, params string[] names)
        {
            return names.Select(name =>
            {
                var file = Path.Combine(folder, name);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, "Text of " + name);
                return file;
            }).ToArray();
        }

        static string[] Sources(Grid grid)
        {
            return Enumerable.Range(1, grid.RowsCount - 1).Select(i => Path.GetFileName((string) grid.Source.GetValueAt(i))).ToArray();
        }

        static int[] Ids(Grid grid)
        {
            return Enumerable.Range(1, grid.RowsCount - 1).Select(i => (int) grid.Id.GetValueAt(i)).ToArray();
        }

        static Grid EmptyGrid(string pageName)
        {
            App.Form.GetPageByName(pageName);
            App.Form.DataGrid.RemoveAll();
            return App.Form.DataGrid;
        }

        [Fact]
        public void AddedFilesAreFilteredMovedNumberedSortedAndRemoved()
        {
            var files = Files(App.NewFolder(), "a.txt", "b.txt", "c.txt", "noextension");
            App.Run(() =>
            {
                var form = App.Form;
                var grid = EmptyGrid("TextToPdfPage");
                Assert.Contains("*.txt", (string) App.Call(form, "get_FormatsFilterString"));
                // What the Add files dialog hands on: the file without extension and the second a.txt are refused.
                App.Call(form, "AddItemsToGrid", new object[] { new[] { files[0], files[1], files[0], files[3], files[2] } });
                Assert.Equal(new[] { "a.txt", "b.txt", "c.txt" }, Sources(grid));

                App.ClickCell(grid, 3, grid.Source.Index);
                App.Field<Button>(form, "MoveUp").PerformClick();
                Assert.Equal(new[] { "a.txt", "c.txt", "b.txt" }, Sources(grid));
                App.Field<Button>(form, "MoveDown").PerformClick();
                Assert.Equal(new[] { "a.txt", "b.txt", "c.txt" }, Sources(grid));

                grid.Status.SetValueAt(1, "Idle");
                grid.Status.SetValueAt(2, "Error");
                grid.Status.SetValueAt(3, "Done");
                App.ClickCell(grid, 0, grid.Status.Index);
                Assert.Equal(new[] { "c.txt", "b.txt", "a.txt" }, Sources(grid));
                Assert.Equal(new[] { 1, 2, 3 }, Ids(grid));

                App.ClickCell(grid, 2, grid.Source.Index);
                App.Call(grid, "OnKeyDown", new KeyEventArgs(Keys.Delete));
                Assert.Equal(new[] { "c.txt", "a.txt" }, Sources(grid));
                Assert.Equal(new[] { 1, 2 }, Ids(grid));
                App.ClickCell(grid, 1, grid.Source.Index);
                App.Field<Button>(form, "RemoveSelection").PerformClick();
                Assert.Equal(new[] { "a.txt" }, Sources(grid));

                App.Call(form, "AddItemsToGrid", new object[] { new[] { files[1], files[2] } });
                App.ClickCell(grid, 1, grid.Source.Index);
                App.Call(grid, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.A));
                App.Call(grid, "OnKeyDown", new KeyEventArgs(Keys.Delete));
                Assert.Equal(1, grid.RowsCount);
            });
        }

        [Fact]
        public void DroppedFilesAndFoldersAreAddedWithTheirRootFolderAndRefusedWhileBusy()
        {
            var folder = App.NewFolder();
            var loose = Files(App.NewFolder(), "loose.png")[0];
            var nested = Files(folder, "top.png", Path.Combine("sub", "deep", "nested.png"), Path.Combine("sub", "skip.txt"));
            App.Run(() =>
            {
                var form = App.Form;
                var grid = EmptyGrid("ImageRtfXpsToPdfPage");
                var data = new DataObject(DataFormats.FileDrop, new[] { loose, folder, Path.Combine(folder, "missing.png") });
                var drag = new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);

                form.Status = WorkStatus.Busy;
                App.Call(grid, "OnDragEnter", drag);
                Assert.Equal(DragDropEffects.None, drag.Effect);
                form.Status = WorkStatus.Idle;
                App.Call(grid, "OnDragEnter", drag);
                Assert.Equal(DragDropEffects.Copy, drag.Effect);

                App.Call(grid, "OnDragDrop", drag);
                App.WaitUntil(() => !ItemRetrievor.IsBusy);
                Assert.Equal(new[] { "loose.png", "nested.png", "top.png" }, Sources(grid));
                Assert.Equal(folder, RootFolderTable.GetRootFolder(nested[1]));
                Assert.True(App.Field<Button>(form, "Act").Enabled);
            });
        }

        [Fact]
        public void CancellingAFolderSearchLeavesTheNextFoldersUnsearched()
        {
            var first = App.NewFolder();
            var second = App.NewFolder();
            Files(first, "one.txt");
            Files(second, "two.txt");
            App.Run(() =>
            {
                var found = new System.Collections.Generic.List<string>();
                var completed = false;
                var retrievor = new ItemRetrievor(App.Form.CurrentPage.SourceFormats, () => completed = true, (item, root) => found.Add(item));
                retrievor.RetrieveFolders(SearchOption.AllDirectories, new[] { first, second });
                var dialog = Application.OpenForms.OfType<BatchPDFPro.Controls.ProgressDialog>().Single();
                App.Field<Button>(dialog, "Cancel").PerformClick();
                App.WaitUntil(() => completed && !ItemRetrievor.IsBusy);
                Assert.DoesNotContain(found, f => f.EndsWith("two.txt"));
                Assert.False(dialog.Visible);
            });
        }

        [Fact]
        public void OutputFolderHistoryIsSavedAndReadBackAndAMissingFolderIsReported()
        {
            var history = Path.Combine(Helper.RoamingAppDataDirectory, "OutputFolderHistory.xml");
            var kept = File.ReadAllText(history);
            var gone = App.NewFolder();
            try
            {
                App.Run(() =>
                {
                    App.Form.Save();
                    Assert.Contains("Default=\"true\">" + App.Output + "<", File.ReadAllText(history));

                    File.WriteAllText(history, "<Sellanex><OutputFolderHistory><OutputFolder>" + App.Output + "</OutputFolder>" +
                        "<OutputFolder Default=\"true\">" + gone + "</OutputFolder></OutputFolderHistory></Sellanex>");
                    var button = new BatchPDFPro.SellanexDropDown.OutputFolderHistoryDropDown { Popup = new Elegant.Ui.PopupMenu() };
                    Assert.Equal(gone, button.DefaultOutputFolder);
                    Assert.Contains(App.Output, (string[]) App.Call(button, "ToStringArray"));

                    Directory.Delete(gone);
                    Assert.Equal(Helper.MyDocuments, button.DefaultOutputFolder);
                    Assert.Equal(Resources.OutputFolderHistoryDropDown_FolderDoesNotExist, App.Notification());
                });
            }
            finally
            {
                File.WriteAllText(history, kept);
            }
        }

        [Fact]
        public void StopCancelsARunThatCantBeClosedAndAnErrorCellOpensTheError()
        {
            var files = Files(App.NewFolder(), Enumerable.Range(1, 8).Select(i => "stop" + i + ".txt").ToArray());
            App.Run(() =>
            {
                var form = App.Form;
                var grid = EmptyGrid("TextToPdfPage");
                App.Call(form, "AddItemsToGrid", new object[] { files });
                var act = App.Field<Button>(form, "Act");
                act.PerformClick();
                Assert.StartsWith(Resources.MainForm_Stop, act.Text);
                form.Close();
                Assert.True(form.Visible);
                act.PerformClick();
                App.WaitUntil(() => !form.IsBusy);
                Assert.StartsWith(Resources.ActionCancelled, App.Notification());
                Assert.Equal(Resources.MainForm_Start + "\r\n" + form.CurrentPage.ActionName, act.Text);
                Assert.Contains(Enumerable.Range(1, 8), i => (string) grid.Status.GetValueAt(i) != "Done");
            });

            var vanished = Files(App.NewFolder(), "vanished.txt")[0];
            Assert.Equal(new[] { "Error" }, App.RunPage("TextToPdfPage", new[] { vanished }, () => File.Delete(vanished)));
            App.Run(() =>
            {
                App.ClickCell(App.Form.DataGrid, 1, App.Form.DataGrid.Status.Index);
                var error = Application.OpenForms.OfType<ErrorMessageForm>().Single();
                error.Close();
            });
        }

        [Fact]
        public void SwitchingTabsSetsThePagesTheActButtonAndReplacesRowsByThePreviousOutputs()
        {
            var folder = App.NewFolder();
            var text = Files(folder, "switch.txt")[0];
            Assert.Equal(new[] { "Done" }, App.RunPage("TextToPdfPage", new[] { text }));
            App.Run(() =>
            {
                var form = App.Form;
                var text2Pdf = form.CurrentPage;
                var compress = form.GetPageByName("CompressPage");
                Assert.Same(compress, form.CurrentPage);
                Assert.Same(text2Pdf, form.PreviousPage);
                Assert.Same(compress, form.RibbonBar.SelectedTabPage);
                Assert.False(form.TabPageChanging);
                Assert.Equal(Resources.MainForm_Start + "\r\n" + compress.ActionName, App.Field<Button>(form, "Act").Text);
                Assert.Equal(Path.Combine(App.Output, "switch.pdf"), form.DataGrid.Source.GetValueAt(1));
                Assert.True(form.DataGrid.Destination.Visible);
                form.GetPageByName("MergePage");
                Assert.False(form.DataGrid.Destination.Visible);
                Assert.Equal(19, form.RibbonBar.TabPages.Count);
            });
        }
    }
}
