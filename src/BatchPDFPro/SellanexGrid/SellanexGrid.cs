/*
 * Shows a list of input files, one per row, with columns for row number, source path, destination
 * file name, start and end page, and processing status. InitializeColumns gives each column a
 * create callback, which AddItem runs on the row it just appended, and an update callback, which
 * UpdateColumn runs per row; an update callback that removes its row returns false so later rows
 * are still visited. Page counts for the range columns are read on a BackgroundWorker and applied
 * on the UI thread by UpdateFromToCells, unless a row above with the same file already has an
 * editor to reuse. While the grid has no items, painting shows licensing buttons in its place.
 * FreezeCells stops sorting, key handling and auto sizing while the main window is busy.
 */
using CNPOPSOFT.Controls;
using Elegant.Ui;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BatchPDFPro.Actors;
using BatchPDFPro.SellanexGrid;
using BatchPDFPro.SellanexRibbonPages;
using BatchPDFPro.Utilities;
using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;
using static BatchPDFPro.Global;
using Button = Elegant.Ui.Button;
using Cell = SourceGrid.Cells.Cell;
using ColumnInfo = SourceGrid.ColumnInfo;
using ColumnHeader = SourceGrid.Cells.ColumnHeader;
using AutoSizeMode = SourceGrid.AutoSizeMode;
using NumericUpDown = SourceGrid.Cells.Editors.NumericUpDown;
using TextBox = System.Windows.Forms.TextBox;
using Form = System.Windows.Forms.Form;
using Resources = BatchPDFPro.Properties.Resources;
using BatchPDFPro.ErrorHandling;
using String = System.String;
using ZetaLongPaths;

namespace BatchPDFPro.SellanexGrid
{
    [ToolboxItem(true)]
    partial class SellanexGrid : SellanexGridBase<string>
    {
        /// <summary>
        /// Handles Delete and Ctrl+A for the whole grid. EnableControllers turns it off while
        /// FreezeCells freezes the grid, and then every key is ignored.
        /// </summary>
        class KeyController : ControllerBase
        {
            public KeyController()
            {
                // Starts enabled so keys work before FreezeCells is first called.
                Enabled = true;
            }
            public override void OnKeyDown(CellContext sender, KeyEventArgs e)
            {
                if (!Enabled) return;

                base.OnKeyDown(sender, e);

                SellanexGrid grid = (SellanexGrid)sender.Grid;

                // If the focused row is part of the selection, the whole selection is deleted.
                // Otherwise only the focused row is deleted. Either way the Id column is then
                // renumbered so numbers stay contiguous from 1.
                if (e.KeyCode == Keys.Delete)
                {
                    int rowPos = sender.Position.Row;
                    if (grid.Selection.IsSelectedRow(rowPos))
                        grid.RemoveSelection();

                    else
                        grid.RemoveRow(rowPos);

                    grid.UpdateColumn(grid.Id);
                }

                else if (e.KeyCode == Keys.A && e.Control && !e.Shift && !e.Alt)
                    grid.SelectAll();
            }
        }

        /// <summary>
        /// RemoveLoadingCircle attaches this to the status cells of failed items. A click shows the
        /// exception stored in the cell's Tag.
        /// </summary>
        class ErrorController : SourceGrid.Cells.Controllers.Button
        {
            public override void OnClick(CellContext sender, EventArgs e)
            {
                base.OnClick(sender, e);

                // Tag holds the exception that RemoveLoadingCircle stored when the status became
                // Error.
                Helper.ShowError((SellanexException) ((Cell)sender.Cell).Tag);
            }
        }

        /// <summary>
        /// Created lazily. The same instance is added to the grid in Load and toggled by
        /// EnableControllers.
        /// </summary>
        private KeyController KeyProcessor
        {
            get
            {
                return _keyController ?? ( _keyController = new KeyController() );
            }
        }

        /// <summary>
        /// One shared instance serves every error status cell. RemoveLoadingCircle checks
        /// FindController so a cell never gets it twice.
        /// </summary>
        private ErrorController ErrorProcessor
        {
            get
            {
                return _errorController ?? ( _errorController = new ErrorController() );
            }
        }


        #region SellanexGridColumnCreator Members

        /// <summary>
        /// The create callbacks run right after AddItem appended a row, so RowsCount - 1 is the new
        /// row's index. For example, a header plus two items gives RowsCount 3 after the insert, so
        /// the new row is 2.
        /// </summary>
        private void CreateIdColumn(string item)
        {
            Id[base.RowsCount - 1] = CreateRowHeader(base.RowsCount - 1);
        }

        private void CreateSourceColumn(string item)
        {
            Source[base.RowsCount - 1] = CreateFileNameCell(item);
        }

        private void CreateDestinationColumn(string item)
        {
            // A hidden destination column gets no cell here. UpdateDestinationColumn creates the
            // missing cell once the column is visible during a tab change.
            if (! IsColumnVisible(Destination)) return;

            string destination = GetDestination(item);
            CreateDestinationCell(base.RowsCount - 1, destination);
        }

        private void CreateFromToColumns(string item)
        {
            // Start's callback also fills End, because End has no callbacks of its own.
            if (IsColumnVisible(Start))
                this.CreateFromToCell(base.RowsCount - 1, item);
        }

        private void CreateStatusColumn(string item)
        {
            Status[base.RowsCount - 1] = CreateRegularCell(ItemStatus.Idle.ToString());
        }

        /// <summary>
        /// Passing true turns off auto sizing, the Delete and Ctrl+A keys, and sorting by the
        /// status header. Passing false turns them back on.
        /// </summary>
        public void FreezeCells(bool freeze)
        {
            this.EnableAutoSize(!freeze);

            this.EnableControllers(!freeze);

            ColumnHeader statusHeader;
            // Status[0] is the header-row cell. It is only changed when it really is a
            // ColumnHeader.
            if ((statusHeader = Status[0] as ColumnHeader) != null)
                statusHeader.AutomaticSortEnabled = !freeze;
        }

        /// <summary>
        /// While the main window is busy this only freezes and returns, skipping layout and every
        /// column update. Otherwise it clears the selection on a tab change, unfreezes, resizes,
        /// runs each column's update callback and lays out again.
        /// </summary>
        public void UpdateCells()
        {
            if (MainWindow.IsBusy)
            {
                FreezeCells(true);
                return;
            }

            if (SelectionExists && MainWindow.TabPageChanging)
                Selection.ResetSelection(false);

            FreezeCells(false);

            JustifyCells();

            UpdateColumns();

            this.PerformLayout();
        }

        private void JustifyCells()
        {
            this.AutoSizeCells();

            // Data rows are fixed at 28 pixels after auto sizing. Row 0, the header, keeps its
            // auto-sized height.
            for (int rowPos = 1; rowPos < RowsCount; rowPos++)
            {
                Rows[rowPos].Height = 28;
            }

            // Starts from the grid width, less GapBetweenButtons when there is no vertical
            // scrollbar. The widths of the other visible columns are then subtracted to leave room
            // for Source and Destination.
            int spaceLeft = VScroll ? Width : Width - GapBetweenButtons;

            foreach (var colInfo in Columns.Cast<SellanexGridColumnInfo>().Where(colInfo => colInfo != Source && colInfo != Destination && IsColumnVisible(colInfo)))
            {
                spaceLeft -= colInfo.Width;
            }

            // Source gets two thirds and Destination the rest. For example, spaceLeft 601 gives
            // Source 400 and Destination 201, because the integer division leaves the remainder to
            // Destination.
            Source.Width = IsColumnVisible(Destination) ? (spaceLeft * 2) / 3 : spaceLeft;
            if (IsColumnVisible(Destination))
                Destination.Width = spaceLeft - Source.Width;
        }

        private void UpdateColumns()
        {
            foreach (var colInfo in Columns.Cast<SellanexGridColumnInfo>())
            {
                UpdateColumn(colInfo);
            }
        }

        /// <summary>
        /// The loop count is taken before any removal. Each false return means the callback removed
        /// that row and the later rows shifted up, so offset keeps row on the next unvisited row.
        /// Example with rows 0 to 3 where row 1 is removed: rowPos 2 visits row 1 (formerly 2) and
        /// rowPos 3 visits row 2 (formerly 3).
        /// </summary>
        public void UpdateColumn(SellanexGridColumnInfo colInfo)
        {
            int offset = 0;

            for (int validRowsCount = RowsCount, rowPos = 0; rowPos < validRowsCount; rowPos++)
            {
                int row = rowPos - offset;

                // Update row, retrieving true if row is valid or, by default, false otherwise
                if (! colInfo.Update(row))
                    offset++;
            }
        }

        /// <summary>
        /// Writes the row's own index as its number, so after removals, moves or sorts the numbers
        /// run 1 to n in display order.
        /// </summary>
        bool UpdateIdColumn(int row)
        {
            // Skip first row which contains headers
            if (row == 0) return true;

            Id.SetValueAt(row, row);

            return true;
        }

        /// <summary>
        /// Only acts on data rows once MainWindow.PreviousPage is set. A source that is not of
        /// MainWindow.Format is replaced by the destination file in the output folder, if that file
        /// exists and has the format. Otherwise the row is removed and false tells UpdateColumn to
        /// adjust its offset.
        /// </summary>
        bool UpdateSourceColumn(int row)
        {
            if (row > 0 && MainWindow.PreviousPage != null)
            {
                FileFormat outputFileFormat = MainWindow.Format;
                var source = (string)Source.GetValueAt(row);
                if (! outputFileFormat.IsOneOf(source))
                {
                    object destination = Destination.GetValueAt(row);
                    if (IsColumnVisible(Destination) && destination != null)
                    {
                        // The destination cell holds only a file name, so it is combined with
                        // MainWindow.OutputFolder to form a full path.
                        string updatedSource = ZlpPathHelper.Combine(MainWindow.OutputFolder, destination.ToString());
                        if (outputFileFormat.IsOneOf(updatedSource) && IoUtils.FileExists(updatedSource))
                        {
                            Source.SetValueAt(row, updatedSource);
                        }

                        else
                        {
                            RemoveRow(row);
                            return false;
                        }
                    }

                    else
                    {
                        RemoveRow(row);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Row 0 only syncs the column's visibility with the current page. Data rows are rewritten
        /// only during a tab change while the column is visible, and a cell is created when the row
        /// got none because the column was hidden.
        /// </summary>
        bool UpdateDestinationColumn(int row)
        {
            bool destinationIsVisible = IsColumnVisible(Destination);

            // When the column shows up, some cells may need update
            if (row == 0)
                Destination.Visible = destinationIsVisible;

            // Only update Destination cells when its visible and when tab page is changing
            if (row > 0 && MainWindow.TabPageChanging && destinationIsVisible)
            {
                // Only the file name part of the computed destination path is kept in the cell.
                string destinationFileName = ZlpPathHelper.GetFileNameFromFilePath(GetDestination((string)Source.GetValueAt(row)));
                if (Destination.ExistsAt(row))
                    Destination.SetValueAt(row, destinationFileName);

                else
                    CreateDestinationCell(row, destinationFileName);
            }

            return true;
        }

        bool UpdateFromToColumn(int row)
        {
            // Start's visibility also decides End's visibility. Row 0 sets both and returns before
            // any cell is built for the header.
            bool fromToColumnsAreVisible = IsColumnVisible(Start);

            if (row == 0)
            {
                Start.Visible = fromToColumnsAreVisible;
                End.Visible = fromToColumnsAreVisible;
                return true;
            }

            // Only update Start and End cells when its visible and when tab page is changing
            if (row > 0 && MainWindow.TabPageChanging && fromToColumnsAreVisible)
                CreateFromToCell(row, (string)Source.GetValueAt(row));

            return true;
        }

        bool UpdateStatusColumn(int row)
        {
            // A tab change resets every data row's status to Idle.
            if (row > 0 && MainWindow.TabPageChanging)
                Status.SetValueAt(row, ItemStatus.Idle.ToString());

            return true;
        }

        protected override void InitializeColumns()
        {
            // The width argument is 100 for fixed columns. Source and Destination pass 0 and get
            // their widths from JustifyCells. End passes null callbacks because Start's callbacks
            // create and show End's cells too.
            Id = CreateColumn(
                100, Resources.IdColumnName, Resources.IdColumnDescription,
                CreateIdColumn, UpdateIdColumn, false
                );

            Source = CreateColumn(
                0, Resources.SourceColumnName, Resources.SourceColumnDescription,
                CreateSourceColumn, UpdateSourceColumn, false
                );

            Destination = CreateColumn(
                0, Resources.DestinationColumnName, Resources.DestinationColumnDescription,
                CreateDestinationColumn, UpdateDestinationColumn, false
                );

            Start = CreateColumn(
                100, Resources.StartColumnName, Resources.FromColumnDescription,
                CreateFromToColumns, UpdateFromToColumn, false
                );

            End = CreateColumn(
                100, Resources.EndColumnName, Resources.ToColumnDescription,
                null, null, false
                );

            Status = CreateColumn(
                100, Resources.StatusColumnName, Resources.StatusColumnDescription,
                CreateStatusColumn, UpdateStatusColumn, true
                );
        }

        /// <summary>
        /// Builds a spinner editor limited to 1 through numOfPages in steps of 1. CreateFromToCell
        /// later reads Control.Maximum back as the page count, and one editor is shared by both
        /// range cells of a file.
        /// </summary>
        NumericUpDown CreatePageNumbericEditor(int numOfPages)
        {
            NumericUpDown numericUpDownEditor = new NumericUpDown(typeof(decimal), new decimal(numOfPages), (decimal) 1, (decimal) 1);
            numericUpDownEditor.EditableMode = EditableMode.SingleClick;
            numericUpDownEditor.UseCellViewProperties = false;
            numericUpDownEditor.Control.Font = EditorFont;
            TextBox content;
            // When Controls[1] is the inner text box, every text change is written into the edited
            // cell at once, so the cell value follows each keystroke.
            if ((content = numericUpDownEditor.Control.Controls[1] as TextBox) != null)
                content.TextChanged += (sender, e) => ( (numericUpDownEditor.EditCell as Cell).Value = numericUpDownEditor.GetEditedValue() );

            return numericUpDownEditor;
        }

        private partial struct SellanexGridItem
        {
            /// <summary>
            /// Pairs a file path with the row it was in when the page count was requested.
            /// </summary>
            public SellanexGridItem(string fileName, int row)
            {
                FileName = fileName;
                RowIndex = row;
            }
        }

        /// <summary>
        /// Runs on the UI thread after the background page count. If the row at RowIndex no longer
        /// holds the counted file, the row that does is used, and nothing happens if none does.
        /// </summary>
        private void UpdateFromToCells(SellanexGridItem item, int numOfPages)
        {
            lock (this)
            {
                // Locate the row holding the counted file, since rows may have moved or been removed
                string fileName = item.FileName;
                int rowIndex = item.RowIndex;
                // Uses the remembered row if it is still in range and still holds the file.
                // Otherwise the data rows are searched from 1 for the first row with that path. If
                // no row has it, the count is dropped.
                if (rowIndex >= RowsCount || (string)Source.GetValueAt(rowIndex) != fileName)
                {
                    rowIndex = -1;
                    for (int i = 1; i < RowsCount; i++)
                    {
                        if ((string)Source.GetValueAt(i) == fileName)
                        {
                            rowIndex = i;
                            break;
                        }
                    }

                    if (rowIndex == -1) return;
                    item = new SellanexGridItem(fileName, rowIndex);
                }


                Cell cellStart = Start[item.RowIndex];
                Cell cellEnd = End[item.RowIndex];


                // A positive count only fills cells still at 0, since a cell reused from an upper
                // row in CreateFromToCell already has a value. For example, 12 pages gives start 1
                // and end 12, each with an editor capped at 12.
                if (numOfPages > 0)
                {
                    // Apply numeric editor
                    NumericUpDown numericEditor = CreatePageNumbericEditor(numOfPages);

                    // No From value from input
                    if (0 == (int)cellStart.Value)
                    {
                        cellStart.Value = 1;
                        cellStart.Editor = numericEditor;
                    }

                    // No To value from input
                    if (0 == (int)cellEnd.Value)
                    {
                        cellEnd.Value = numOfPages;
                        cellEnd.Editor = numericEditor;
                    }
                }

                else
                {
                    // Set zero both for start and finish
                    cellStart.Value = cellEnd.Value = 0;

                    string message = Resources.InvalidFileItemsTip;
                    // The {file} placeholder is replaced with the file name only, not the full
                    // path.
                    message = message.Replace("{file}", ZlpPathHelper.GetFileNameFromFilePath(fileName));
                    MainWindow.ShowError(message);
                    Selection.SelectRow(item.RowIndex, true);
                }
            }
        }

        /// <summary>
        /// DoWork runs on a worker thread, where the page count is read. Invoke then runs
        /// UpdateFromToCells on the UI thread and blocks until it returns, so grid cells are only
        /// changed on the UI thread.
        /// </summary>
        private void CalculateNumberOfPagesAndUpdateCells(object sender, DoWorkEventArgs e)
        {
            SellanexGridItem item = (SellanexGridItem)e.Argument;

            int numOfPages = SharpHelper.GetNumberOfPagesOfPdfFile(item.FileName);

            if (InvokeRequired)
                Invoke(new FromToCellsUpdator(UpdateFromToCells), new object[] { item, numOfPages });

            else
                UpdateFromToCells(item, numOfPages);
        }

        /// <summary>
        /// Both cells start at 0, which UpdateFromToCells treats as not yet set.
        /// </summary>
        private void CreateFromToCell(int row, string item)
        {
            Cell cellStart = CreateRegularCell(0),
                 cellEnd   = CreateRegularCell(0);

            Start[row] = cellStart;
            End[row] = cellEnd;

            // Try to reuse numeric editor from upper row which matches the same (folder) file
            // If last row matches and a numeric editor is found, associate current row with its editor
            if (1 < row && ((string)Source.GetValueAt(row - 1)) == item)
            {
                Cell startUpper = Start[row - 1],
                     endUpper = End[row - 1];

                if (startUpper != null && endUpper != null)
                {
                    // The new range starts after the upper row's range and ends at the last page.
                    // Example with 10 pages: upper 1 to 4 gives 5 to 10, upper 3 to 10 gives 1 to
                    // 10, and upper 7 to 2 is swapped to 2 to 7 and gives 8 to 10.
                    NumericUpDown editor = (NumericUpDown)startUpper.Editor;

                    if (editor != null)
                    {
                        cellStart.Editor = cellEnd.Editor = editor;

                        // Maximum page number assumed as common to all tiems of this file and, of course, cannot be null
                        int numOfPages = int.Parse(editor.Control.Maximum.ToString());

                        int first = int.Parse(startUpper.Value.ToString()),
                            last = int.Parse(endUpper.Value.ToString());

                        // Make sure that first is not greather than last
                        if (first > last)
                        {
                            int aux = first;
                            first = last;
                            last = aux;
                        }

                        // Try to fill range of pages after previous selection
                        if (last < numOfPages)
                            cellStart.Value = last + 1;

                        // If no more range available just start from the beginning
                        else
                            cellStart.Value = 1;

                        cellEnd.Value = numOfPages;
                        return;
                    }
                }
            }

            // No entry with the same folder file is found, calculate number of pages from scratch with a BackgroundWorker
            BackgroundWorker worker = new BackgroundWorker();

            // Attach handler to perform actual calculation
            worker.DoWork += this.CalculateNumberOfPagesAndUpdateCells;

            // Set arguments and start background work, no need to wait as finished call-back will update cells
            worker.RunWorkerAsync(new SellanexGridItem(item, row));
        }

        /// <summary>
        /// Delegates to CurrentPage, which decides destinations and column visibility for the
        /// active ribbon page.
        /// </summary>
        private static string GetDestination(string item)
        {
            return CurrentPage.GetDestination(item);
        }

        private static bool IsColumnVisible(SellanexGridColumnInfo colInfo)
        {
            return CurrentPage.IsColumnVisible(colInfo);
        }

        private void CreateDestinationCell(int row, string item)
        {
            Destination[row] = CreateFileNameCell(item);
        }

        #endregion

        #region SellanexGrid Methods

        /// <summary>
        /// Recomputed on every read from the current selection.
        /// </summary>
        public bool CanSelectionMoveUp
        {
            get
            {
                UpdateSelectionRelatedMembers();
                return _canSelectionMoveUp;
            }
        }

        public bool CanSelectionMoveDown
        {
            get
            {
                UpdateSelectionRelatedMembers();
                return _canSelectionMoveDown;
            }
        }

        /// <summary>
        /// Uses the single selected row. When the grid holds exactly one data row (RowsCount 2,
        /// header plus one), row 1 is used regardless of selection. Returns the path only if that
        /// file exists and is a PDF, else an empty string.
        /// </summary>
        public string OperateItem
        {
            get
            {
                string retItem = String.Empty;
                int pos = -1;
                if (SingleSelected) pos = SelectedRowsIndex[0];
                if (RowsCount == 2) pos = 1;

                if (pos != -1)
                {
                    var file = (string)Source.GetValueAt(pos);
                    if (IoUtils.FileExists(file) && FileFormat.PdfFiles.IsOneOf(file))
                        retItem = file;
                }

                return retItem;
            }
        }

        // Same as for OperateItem, see above
        public RowInfo OperateRow
        {
            // Returns null when neither a single selection nor a lone data row applies.
            get
            {
                int pos = -1;
                if (SingleSelected) pos = SelectedRowsIndex[0];
                if (RowsCount == 2) pos = 1;
                if (pos == -1) return null;

                return Rows[pos];
            }
        }

        public SellanexGrid()
        {
            InitializeComponent();

            AttachEventHandler();
        }

        /// <summary>
        /// The Source values of the removed range are read and each path is dropped from
        /// RootFolderTable, so nothing stays cached for rows that are gone.
        /// </summary>
        void AttachEventHandler()
        {
            // Handler to release memory cache
            Rows.RowsRemoving += (sender, indexRange) =>
            {
                // lastIndex is exclusive. For example, StartIndex 3 with Count 2 visits rows 3 and
                // 4.
                int firstIndex = indexRange.StartIndex,
                    lastIndex  = firstIndex + indexRange.Count;

                for (int index = firstIndex; index < lastIndex; index++)
                {
                    string fileName = (string)Source.GetValueAt(index);

                    if (fileName != null)
                        RootFolderTable.Remove(fileName);
                }
            };
        }

        /// <summary>
        /// Builds the three licensing buttons and adds them to the grid. OnPaint decides which ones
        /// show. Deactivate passes ShowButtons as its callback so the visible buttons can switch
        /// afterwards.
        /// </summary>
        void InitializeComponent()
        {
            this._buyNow = new Button();
            this._registerNow = new Button();
            this._deactivate = new Button();

            // 
            // _buyNow
            // 
            this._buyNow.Click += (sender, e) => Helper.BuyNow();
            this._buyNow.Id = "F6F67D34-4CAA-4ca2-9CA5-26762B9AFF9E";
            this._buyNow.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                    new Elegant.Ui.ControlImage("Normal", Resources.BuyNow)});
            this._buyNow.Name = "_buyNow";
            this._buyNow.Size = new System.Drawing.Size(144, 160);
            this._buyNow.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                    new Elegant.Ui.ControlImage("Normal", Resources.BuyNow)});
            this._buyNow.TabIndex = 0;
            this._buyNow.Text = Resources.SellanexGrid_BuyNow;
            this._buyNow.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this._buyNow.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this._buyNow.InformativenessMinimumLevel = "Elegant.Ui.ButtonInformativenessLevel:LargeImage";
            this._buyNow.Anchor = ((AnchorStyles.None));
            // 
            // _registerNow
            // 
            this._registerNow.Click += (sender, e) => Licensing.Licensing.Activate((Action<bool>)Helper.ActOnActivated);
            this._registerNow.Id = "2DDD2250-6C39-4348-961E-A3CCA2695B7A";
            this._registerNow.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                    new Elegant.Ui.ControlImage("Normal", Resources.Unlock)});
            this._registerNow.Name = "_registerNow";
            this._registerNow.Size = new System.Drawing.Size(144, 160);
            this._registerNow.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                    new Elegant.Ui.ControlImage("Normal", Resources.Unlock)});
            this._registerNow.TabIndex = 0;
            this._registerNow.Text = Resources.SellanexGrid_RegisterNow;
            this._registerNow.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this._registerNow.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this._registerNow.InformativenessMinimumLevel = "Elegant.Ui.ButtonInformativenessLevel:LargeImage";
            this._registerNow.ScreenTip.Caption = Resources.RegisterNowScreenTip_Caption;
            this._registerNow.ScreenTip.Text = Resources.RegisterNowScreenTip_Text.Replace("{AppName}", "Batch PDF Pro");
            this._registerNow.Anchor = AnchorStyles.None;
            // 
            // _deactivate
            // 
            this._deactivate.Click += (sender, e) => Licensing.Licensing.Deactivate(ShowButtons);
            this._deactivate.Id = "F80593B1-4432-4346-A5AE-AF84158B4E7C";
            this._deactivate.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                    new Elegant.Ui.ControlImage("Normal", Properties.Resources.Deactivate)});
            this._deactivate.Name = "_deactivate";
            this._deactivate.Size = new System.Drawing.Size(144, 160);
            this._deactivate.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                    new Elegant.Ui.ControlImage("Normal", Properties.Resources.Deactivate)});
            this._deactivate.TabIndex = 0;
            this._deactivate.Text = Resources.Deactivate_Title;
            this._deactivate.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this._deactivate.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this._deactivate.InformativenessMinimumLevel = "Elegant.Ui.ButtonInformativenessLevel:LargeImage";
            this._deactivate.ScreenTip.Caption = Resources.Deactivate_ScreenTipTitle.Replace("{AppName}", "Batch PDF Pro");
            this._deactivate.ScreenTip.Text = Resources.Deactivate_ScreenTipText.Replace("{AppName}", "Batch PDF Pro");
            this._deactivate.Anchor = AnchorStyles.None;

            Controls.Add(_buyNow);
            Controls.Add(_registerNow);
            Controls.Add(_deactivate);
        }

        /// <summary>
        /// Hides all three licensing buttons. OnPaint calls this while the grid has items.
        /// </summary>
        public void HideButtons()
        {
            _buyNow.Hide();
            _registerNow.Hide();
            _deactivate.Hide();
        }

        /// <summary>
        /// When activated only Deactivate shows; otherwise Buy and Register show. BringToFront
        /// keeps the shown buttons above the grid's drawing.
        /// </summary>
        public void ShowButtons()
        {
            if (Licensing.Licensing.IsActivated)
            {
                _deactivate.Show();
                _deactivate.BringToFront();

                _buyNow.Hide();
                _registerNow.Hide();
            }

            else
            {
                _buyNow.Show();
                _buyNow.BringToFront();

                _registerNow.Show();
                _registerNow.BringToFront();

                _deactivate.Hide();
            }
        }

        /// <summary>
        /// Centers the visible buttons. With width 800, two 144-pixel buttons and gap G, Buy's left
        /// edge is (800 - 288 - G) / 2 and Register follows it after the gap.
        /// </summary>
        void PlaceButtons()
        {
            if (! Licensing.Licensing.IsActivated)
            {
                _buyNow.Top = _registerNow.Top = (Height - _buyNow.Height) / 2;
                _buyNow.Left = (Width - _buyNow.Width - _registerNow.Width - GapBetweenButtons) / 2;
                _registerNow.Left = _buyNow.Left + _buyNow.Width + GapBetweenButtons;
            }
            
            else
            {
                // With height 500 and a 160-pixel button, the top edge is (500 - 160) / 2 = 170.
                _deactivate.Top = (Height - _deactivate.Height) / 2;
                _deactivate.Left = (Width - _deactivate.Width) / 2;
            }
        }

        /// <summary>
        /// Header, row header and cell factories all apply GridFont so every cell shares one font.
        /// </summary>
        Header CreateHeader(object value)
        {
            Header header = new Header(value);
            header.View.Font = GridFont;
            return header;
        }

        RowHeader CreateRowHeader(object value)
        {
            RowHeader rh = new RowHeader(value);
            rh.View.Font = GridFont;
            return rh;
        }

        Cell CreateFileNameCell(string text)
        {
            Cell cell = CreateRegularCell(text);

            // The tooltip repeats the full text, which may not fit a narrow column.
            cell.ToolTipText = text;

            return cell;
        }

        Cell CreateRegularCell(object value)
        {
            Cell cell = new Cell(value);
            cell.View.Font = GridFont;
            return cell;
        }

        /// <summary>
        /// Builds the spinner that AddLoadingCircle links over a status cell while an item is
        /// processed.
        /// </summary>
        LoadingCircle CreateLoadingCircle()
        {
            LoadingCircle loadingCircle = new LoadingCircle()
            {
                BackColor = Color.Transparent
            };
            loadingCircle.Color = Color.Black;
            loadingCircle.ForeColor = Color.Black;
            loadingCircle.InnerCircleRadius = 8;
            loadingCircle.Name = "loadingCircle";
            loadingCircle.NumberSpoke = 24;
            loadingCircle.OuterCircleRadius = 9;
            loadingCircle.RotationSpeed = 80;
            loadingCircle.Size = new Size(38, 23);
            loadingCircle.SpokeThickness = 4;
            loadingCircle.StylePreset = LoadingCircle.StylePresets.IE7;
            loadingCircle.TabIndex = 0;
            loadingCircle.Active = true;

            return loadingCircle;
        }

        /// <summary>
        /// For each data row the destination is recomputed from the source by CurrentPage. Only its
        /// name without extension is kept, and the new format's Extension is appended directly to
        /// it.
        /// </summary>
        public void UpdateOutputExtension()
        {
            var newExtension = CurrentPage.DestinationFormat.Extension;

            // Update destination cells to match extension from current output hook
            for (int i = 1; i < RowsCount; i++)
            {
                // Alter output file name only, leave folder untouched
                Cell destinationCell = Destination[i];
                var sourceValue = (string) Source.GetValueAt(i);
                var destinationValue = CurrentPage.GetDestination(sourceValue);
                destinationCell.Value = ZlpPathHelper.GetFileNameWithoutExtension(destinationValue) + newExtension;
            }
        }

        /// <summary>
        /// Nothing selected, or everything selected, allows neither move. Otherwise the selected
        /// indices are walked in the order returned and treated as ascending. Moving up is allowed
        /// once a selected row breaks the run that starts at row 1; for example, 1, 2, 5 allows it,
        /// but 1, 2, 3 does not.
        /// </summary>
        void UpdateSelectionRelatedMembers()
        {
            int[] selectedRowIndex = SelectedRowsIndex;
            if (!SelectionExists || AllSelected)
            {
                _canSelectionMoveUp = _canSelectionMoveDown = false;
            }

            else
            {
                // Update whether selection is allowed to move up or down
                int firstRowPos = 0, selectedRowCount = selectedRowIndex.Length;
                _canSelectionMoveUp = false;
                for (int i = 0; i < selectedRowCount; i++)
                {
                    int rowPos = selectedRowIndex[i];

                    if (rowPos != firstRowPos + 1)
                    {
                        _canSelectionMoveUp = true;
                        break;
                    }

                    firstRowPos = rowPos;
                }


                if (_canSelectionMoveUp)
                {
                    // The mirror walk from the last row. With RowsCount 6 and rows 4 and 5
                    // selected, both match the run ending at row 5, so moving down is not allowed.
                    _canSelectionMoveDown = false;
                    int lastRow = RowsCount;
                    for (int i = selectedRowCount - 1; i >= 0; i--)
                    {
                        int rowPos = selectedRowIndex[i];

                        if (rowPos != lastRow - 1)
                        {
                            _canSelectionMoveDown = true;
                            break;
                        }

                        lastRow = rowPos;
                    }
                }

                else
                {
                    // Moving up is not allowed, so the selection is the block 1 to k. Since not
                    // every row is selected, a row exists below it and moving down is allowed.
                    _canSelectionMoveDown = true;
                }
            }
        }

        /// <summary>
        /// Bubbles the row to the bottom by swapping it with each following row, then removes the
        /// last row and refreshes the ribbon. For example, removing row 2 of RowsCount 5 swaps at 3
        /// and 4, then removes index 4, which now holds the original row 2.
        /// </summary>
        void RemoveRow(int rowPos)
        {
            for (int index = rowPos + 1; index < RowsCount; index++)
                MoveUpOneRow(index);

            Rows.Remove(RowsCount - 1);

            MainWindow.UpdateRibbon();
        }

        public override void RemoveSelection()
        {
            base.RemoveSelection();

            MainWindow.UpdateRibbon();
        }

        void MoveUpOneRow(int rowIndex)
        {
            // Row 1 cannot move up because that would swap it with the header. Indices past the
            // end are ignored too.
            if (rowIndex <= 1 || rowIndex >= RowsCount) return;
            bool selected = Selection.IsSelectedRow(rowIndex);
            bool selectedUpper = Selection.IsSelectedRow(rowIndex - 1);

            // After the swap, each selection flag is reapplied to the row's new position, so the
            // selection moves with the rows.
            Rows.Move(rowIndex, rowIndex - 1);

            Selection.SelectRow(rowIndex, selectedUpper);
            if (selectedUpper)
                Selection.Focus(new Position(rowIndex, Source.Index), false);

            Selection.SelectRow(rowIndex - 1, selected);
            if (selected)
                Selection.Focus(new Position(rowIndex - 1, Source.Index), false);
        }

        /// <summary>
        /// Selected rows that form a block from row 1 downward stay put. From the first gap on,
        /// every selected row moves up one. For example, with 1, 2, 4 and 5 selected, 1 and 2 stay,
        /// then 4 moves to 3 and 5 moves to 4.
        /// </summary>
        public void MoveUpSelection()
        {
            // Optimization for contiguous rows
            int[] selfRows = Selection.GetSelectionRegion().GetRowsIndex();

            bool isFirstPosition = false;
            int lastRowPos = 0;
            for (int i = 0; i < selfRows.Length; i++)
            {
                int rowPos = selfRows[i];

                if (rowPos == lastRowPos + 1)
                {
                    if (isFirstPosition)
                        MoveUpOneRow(rowPos);
                }

                else
                {
                    MoveUpOneRow(rowPos);
                    isFirstPosition = true;
                }

                lastRowPos = rowPos;
            }
        }

        void MoveDownOneRow(int rowIndex)
        {
            // The last row cannot move down, and the header row is never moved.
            if (rowIndex >= RowsCount - 1 || rowIndex < 1) return;
            bool selected = Selection.IsSelectedRow(rowIndex);
            bool selectedLower = Selection.IsSelectedRow(rowIndex + 1);

            // The selection flags are swapped before Rows.Move, each set on the position its row
            // is about to occupy.
            Selection.SelectRow(rowIndex, selectedLower);
            if (selectedLower)
                Selection.Focus(new Position(rowIndex, Source.Index), false);

            Selection.SelectRow(rowIndex + 1, selected);
            if (selected)
                Selection.Focus(new Position(rowIndex + 1, Source.Index), false);

            Rows.Move(rowIndex, rowIndex + 1);
        }

        /// <summary>
        /// Mirrors MoveUpSelection from the bottom. With rows 1 to 6 and 2, 5 and 6 selected, 6 and
        /// 5 touch the last row and stay, while 2 moves to 3.
        /// </summary>
        public void MoveDownSelection()
        {
            // Optimization for contiguous rows
            int[] selfRows = Selection.GetSelectionRegion().GetRowsIndex();

            bool isFirstPosition = false;
            int lastRowPos = RowsCount;
            for (int i = selfRows.Length - 1; i >= 0; i--)
            {
                int rowPos = selfRows[i];

                if (rowPos == lastRowPos - 1)
                {
                    if (isFirstPosition)
                        MoveDownOneRow(rowPos);
                }

                else
                {
                    MoveDownOneRow(rowPos);
                    isFirstPosition = true;
                }

                lastRowPos = rowPos;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Every paint decides the buttons: they are hidden while items exist, otherwise
            // positioned and shown according to the licensing state.
            if (HasItems)
            {
                HideButtons();
            }

            else
            {
                PlaceButtons();

                ShowButtons();
            }
        }

        void EnableControllers(bool enabled)
        {
            // Only the key controller is toggled. Error status cells stay clickable while frozen.
            KeyProcessor.Enabled = enabled;
        }

        void EnableAutoSize(bool enabled)
        {
            // Freezing turns off grid auto sizing and stretching. Columns whose Width is 0 at that
            // moment get AutoSizeMode None, or Default when unfreezing.
            AutoSize = enabled;
            AutoStretchColumnsToFitWidth = enabled;
            AutoSizeMode autoSizeMode = enabled ? AutoSizeMode.Default : AutoSizeMode.None;
            foreach (var colInfo in Columns.Cast<SellanexGridColumnInfo>().Where(colInfo => colInfo.Width == 0))
            {
                colInfo.AutoSizeMode = autoSizeMode;    // Override default or previous values
            }
        }

        void SelectionSelectionChanged(object sender, RangeRegionChangedEventArgs e)
        {
            // AddItem calls this with null arguments, so neither parameter is read. It refreshes
            // the move flags and the ribbon's move group, and refreshes a selection-sensitive page
            // unless the main window is busy.
            UpdateSelectionRelatedMembers();

            MainWindow.UpdateMoveGroup();


            // Optimized check
            if (CurrentPage.SelectionSensitive && ! MainWindow.IsBusy)
                CurrentPage.UpdatePage();
        }

        /* After sort action, take care of:
         * 1) Row id receives original order
         */
        protected override void OnSortedRangeRows(SortRangeRowsEventArgs e)
        {
            // Each Id.Update(i) runs UpdateIdColumn, which writes i, so numbers follow the sorted
            // order.
            base.OnSortedRangeRows(e);

            // Update no. column
            for (int i = 1; i < RowsCount; i++)
                Id.Update(i);
        }

        public void Load()
        {
            // Starts with only the header row. One fixed row and one fixed column keep the headers
            // and the Id column in place while scrolling.
            RowsCount = 1;

            FixedRows = 1;

            FixedColumns = 1;

            Controller.AddController(KeyProcessor);

            foreach (SellanexGridColumnInfo colInfo in Columns)
            {
                // Headers are created first, then each column takes the visibility the current
                // page wants.
                CreateColumnHeader(colInfo);
                // Recover column input visibility after header is created
                colInfo.Visible = IsColumnVisible(colInfo);
            }

            JustifyCells();

            Selection.EnableMultiSelection = true;
            Selection.SelectionChanged += SelectionSelectionChanged;
        }

        /// <summary>
        /// Returns false for a missing file, a file the current page rejects, or, when the page
        /// forbids duplicates, a path already listed (compared ignoring case). Otherwise a row is
        /// appended at the end and each column's create callback fills it, relying on the new row
        /// being last.
        /// </summary>
        public bool AddItem(string item)
        {
            if (!IoUtils.FileExists(item)) return false;

            SellanexRibbonPage currentPage = CurrentPage;

            // Check input item is valid for input type
            if (!currentPage.IsValidItem(item)) return false;


            int rowPos = RowsCount;
            
            // Check if file item already exist on the grid
            if (!currentPage.AllowRedundancy)
            {
                for (int i = 1; i < RowsCount; i++)
                {
                    if (((string)Source.GetValueAt(i)).Equals(item, StringComparison.CurrentCultureIgnoreCase))
                        return false;
                }
            }

            // Insert and creates a new grid item
            Rows.Insert(rowPos);
            Rows[rowPos].Height = 28;
            foreach (SellanexGridColumnInfo colInfo in Columns)
            {
                colInfo.Create(item);
            }

            // Refreshes the move flags and the page, since the row count changed.
            SelectionSelectionChanged(null, null);
            return true;
        }

        /// <summary>
        /// Rejected items are skipped silently. Columns are justified once after the loop, even for
        /// a null array.
        /// </summary>
        public void AddItems(string[] items)
        {
            if (items != null)
            {
                foreach (var item in items)
                {
                    AddItem(item);
                }
            }

            JustifyCells();
        }

        public void AddLoadingCircle(int row)
        {
            LoadingCircle loadingCircle = CreateLoadingCircle();

            // Clear out cell value while loading circle is shown
            Status[row].Value = String.Empty;

            // The spinner is linked to the status cell's position, and ArrangeLinkedControls
            // places it over that cell.
            var sourcePosition = new Position(row, Status.Index);
            var linkedControlValue = new LinkedControlValue(loadingCircle, sourcePosition);
            LinkedControls.Add(linkedControlValue);

            ArrangeLinkedControls();


            // Immediately invalidate grid item to see loading circle in parallel mode
            if (CurrentPage.IsParallel)
            {
                Status.Update(row);
            }

            // Focus into current row to see its loading state
            else
            {
                Selection.ResetSelection(false);
                Selection.SelectRow(row, true);
                Selection.FocusRow(row);
            }
        }

        public void RemoveLoadingCircle(ProcessItemEventArgs e)
        {
            // Unlinks the spinner at the row's status cell, then writes the final status name into
            // it and redraws it.
            int rowIndex = e.Index;

            // Remove loading circle
            LinkedControls.RemoveByPosition(rowIndex, Status.Index);

            // Update status cell with result status
            Cell statusCell = Status[e.Index];
            statusCell.Value = e.Status.ToString();
            Status.Update(rowIndex);

            // For errors the exception goes into the cell's Tag, and ErrorProcessor is added so a
            // click shows it.
            if (e.Status == ItemStatus.Error)
            {
                statusCell.Tag = e.Exception;

                // Add in click controller only once
                if (statusCell.FindController(typeof(ErrorController)) == null)
                    statusCell.AddController(ErrorProcessor);
            }

            
        }

        #endregion
    }
}
