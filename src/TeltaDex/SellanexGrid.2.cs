using CNPOPSOFT.Controls;
using System;
using System.Drawing;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;

namespace TeltaDex
{
    [ToolboxItem(true)]
    class SellanexGrid : SellanexGridBase<string>
    {
        /// <summary>
        /// A helper struct to contain SellanexGrid item.
        /// </summary>
        private struct SellanexGridItem
        {
            public string FileName;
            public int RowIndex;

            /// <summary>
            /// Creates a new instance of SellanexGridItem.
            /// </summary>
            public SellanexGridItem(string fileName, int row)
            {
                FileName = fileName;
                RowIndex = row;
            }
        }

        #region Controllers

        /// <summary>
        /// Processes the keyboard events.
        /// </summary>
        private class KeyController : ControllerBase
        {
            /// <summary>
            /// Initiates a new instance of KeyController.
            /// </summary>
            public KeyController()
            {
                Enabled = true;
            }

            /// <summary>
            /// Invoked when a key is pressed.
            /// </summary>
            public override void OnKeyDown(CellContext sender, KeyEventArgs e)
            {
                // FreezeCells turns this flag off while the window is busy, so Delete and Ctrl+A
                // are ignored during processing.
                if (!Enabled) return;
                base.OnKeyDown(sender, e);

                var grid = (SellanexGrid)sender.Grid;
                if (e.KeyCode == Keys.Delete)
                {
                    // If the focused row is part of the selection, Delete removes the whole
                    // selection. Otherwise only the focused row is removed.
                    int row = sender.Position.Row;
                    if (grid.Selection.IsSelectedRow(row)) grid.RemoveSelection();
                    else grid.RemoveRow(row);
                    // Row numbers in the Id column are recomputed so they stay contiguous after
                    // the removal.
                    grid.UpdateColumn(grid.Id);
                }
                else if (e.KeyCode == Keys.A && e.Control && !e.Shift && !e.Alt)
                {
                    grid.SelectAll();
                }
            }
        }

        /// <summary>
        /// Processes the errors.
        /// </summary>
        private class ErrorController : SourceGrid.Cells.Controllers.Button
        {
            public override void OnClick(CellContext sender, EventArgs e)
            {
                base.OnClick(sender, e);

                // RemoveLoadingCircle attaches this controller only after it has stored the
                // SellanexException in the cell's Tag.
                var cell = (Cell)sender.Cell;
                var error = (SellanexException)cell.Tag;

                Helper.ShowError(error);
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// Whether current selection can move up one row.
        /// </summary>
        public bool CanSelectionMoveUp
        {
            get
            {
                UpdateSelectionRelatedMembers();
                return _canSelectionMoveUp;
            }
        }

        /// <summary>
        /// Whether current selection can move down one row.
        /// </summary>
        public bool CanSelectionMoveDown
        {
            get
            {
                UpdateSelectionRelatedMembers();
                return _canSelectionMoveDown;
            }
        }

        /// <summary>
        /// Gets the PDF item in the only one selected row or the first row of the two rows visible.
        /// </summary>
        public string OperateItem
        {
            get
            {
                string item = string.Empty;
                // The result stays empty unless exactly one row is selected or the grid holds just
                // the header and one item. In the second case, row 1 takes priority over the
                // selection.
                int row = -1;
                if (SingleSelected) row = SelectedRowsIndex[0];
                if (RowsCount == 2) row = 1;
                if (row != -1)
                {
                    string src = (string)Source.GetValueAt(row);
                    // The result stays empty if the file no longer exists on disk or is not a PDF.
                    if (File.Exists(src) && FileFormat.PdfFormat.IsOneOf(src)) item = src;
                }
                return item;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Controllers which process the events.
        /// </summary>
        private KeyController _keyController;
        private ErrorController _errorController;

        /// <summary>
        /// Selection related states.
        /// </summary>
        private bool _canSelectionMoveUp;
        private bool _canSelectionMoveDown;

        /// <summary>
        /// The loading circle shown on the item being processed.
        /// </summary>
        private LoadingCircle _loadingCircle;

        #endregion

        /// <summary>
        /// Initiates a new instance of SellanexGrid.
        /// </summary>
        public SellanexGrid()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes the components of SellanexGrid.
        /// </summary>
        private void InitializeComponent()
        {

        }

        /// <summary>
        /// Creates a SourceGrid header.
        /// </summary>
        private Header CreateHeader(object value)
        {
            return new Header(value) { View = { Font = GridFont } };
        }

        /// <summary>
        /// Creates a SourceGrid row header.
        /// </summary>
        private RowHeader CreateRowHeader(object value)
        {
            return new RowHeader(value) { View = { Font = GridFont } };
        }

        /// <summary>
        /// Creates a SourceGrid cell.
        /// </summary>
        private Cell CreateFileNameCell(string text)
        {
            var cell = CreateRegularCell(text);
            cell.ToolTipText = text;

            return cell;
        }

        /// <summary>
        /// Creates a SourceGrid cell.
        /// </summary>
        private Cell CreateRegularCell(object value)
        {
            return new Cell(value) { View = { Font = GridFont } };
        }
        
        /// <summary>
        /// Creates a loading circle to create animation effects.
        /// </summary>
        private void CreateLoadingCircle()
        {
            var lc = new LoadingCircle();
            lc.BackColor = Color.Transparent;
            lc.Color = Color.Black;
            lc.ForeColor = Color.Black;
            lc.InnerCircleRadius = 8;
            lc.Name = "loadingCircle";
            lc.NumberSpoke = 24;
            lc.OuterCircleRadius = 9;
            lc.RotationSpeed = 80;
            lc.Size = new System.Drawing.Size(38, 23);
            lc.SpokeThickness = 4;
            lc.StylePreset = LoadingCircle.StylePresets.IE7;
            lc.TabIndex = 0;

            _loadingCircle = lc;
        }

        /// <summary>
        /// Updates the output name extension.
        /// Ex: "output.pdf" => "output.swf".
        /// </summary>
        public void UpdateOutputExtension()
        {
            string extension = Global.CurrentPage.DestinationFormat.Extension;
            // Update each output file name.
            for (int i = 1; i < RowsCount; i++)
            {
                Cell cell = Destination[i];
                string src = (string)Source.GetValueAt(i);
                string dest = Global.CurrentPage.GetDestination(src);
                // Only the file name with its new extension is stored. The folder from
                // GetDestination is dropped.
                string destinationFileName = Path.GetFileNameWithoutExtension(dest) + extension;
                cell.Value = destinationFileName;
            }
        }

        /// <summary>
        /// Updates the selection related members according to current selection.
        /// </summary>
        private void UpdateSelectionRelatedMembers()
        {
            int[] selectedIndices = SelectedRowsIndex;
            // With nothing selected, or with every row selected, neither direction can change the
            // order. Both flags are cleared.
            if (!SelectionExists || AllSelected)
            {
                _canSelectionMoveUp = _canSelectionMoveDown = false;
                return;
            }
            // r0 starts at 0, the header row. A selection made of one unbroken run starting at row
            // 1 cannot move up. The first gap in that run means some selected row has an
            // unselected row above it.
            int r0 = 0, count = selectedIndices.Length;
            _canSelectionMoveUp = false;
            for (int r, i = 0; i < count; i++)
            {
                r = selectedIndices[i];
                if (r != r0 + 1)
                {
                    _canSelectionMoveUp = true;
                    break;
                }
                r0 = r;
            }
            // If no gap was found, the selection is a run starting at row 1. Because AllSelected
            // was ruled out above, some row lies below the run, so it can move down.
            if (!_canSelectionMoveUp)
            {
                _canSelectionMoveDown = true;
                return;
            }
            _canSelectionMoveDown = false;
            // This scans from the bottom against RowsCount the same way. A run that ends at the
            // last row cannot move down, and any gap means some block can.
            int r3 = RowsCount;
            for (int r2, i = count - 1; i >= 0; i--)
            {
                r2 = selectedIndices[i];
                if (r2 != r3 - 1)
                {
                    _canSelectionMoveDown = true;
                    break;
                }
                r3 = r2;
            }
        }

        /// <summary>
        /// Removes a row in SellanexGrid at the specified position index.
        /// </summary>
        private void RemoveRow(int rowPos)
        {
            // The deleted row is first bubbled to the bottom by moving each later row up one. Only
            // then is the last row removed, so selection flags travel with their rows.
            for (int i = rowPos + 1; i < RowsCount; i++) MoveUpOneRow(i);
            Rows.Remove(RowsCount - 1);
            Global.MainWindow.UpdateRibbon();
        }

        /// <summary>
        /// Removes the selected rows.
        /// </summary>
        public override void RemoveSelection()
        {
            base.RemoveSelection();
            Global.MainWindow.UpdateRibbon();
        }

        /// <summary>
        /// Moves up one row specified by rowIndex.
        /// </summary>
        private void MoveUpOneRow(int rowIndex)
        {
            // Row 0 is the header, so row 1 cannot move up. Out-of-range indices are ignored,
            // which lets callers pass any row.
            if (rowIndex <= 1 || rowIndex >= RowsCount) return;
            // The selection flags of the two rows are read before the move and swapped after it.
            // This keeps the highlight on the same items once the rows trade places.
            bool prevSelected = Selection.IsSelectedRow(rowIndex);
            bool currSelected = Selection.IsSelectedRow(rowIndex - 1);
            Rows.Move(rowIndex, rowIndex - 1);
            Selection.SelectRow(rowIndex, currSelected);
            if (currSelected) Selection.Focus(new Position(rowIndex, Source.Index), false);
            Selection.SelectRow(rowIndex - 1, prevSelected);
            if (prevSelected) Selection.Focus(new Position(rowIndex - 1, Source.Index), false);
        }

        /// <summary>
        /// Moves up the selection.
        /// </summary>
        public void MoveUpSelection()
        {
            int[] rowsIndex = Selection.GetSelectionRegion().GetRowsIndex();
            bool chained = false;
            // prevRow starts at the header row. Selected rows that form a run from row 1 are
            // skipped, because they are already at the top. The first gap sets chained, and from
            // then on every later selected row moves up one, including the rows that follow it in
            // a run.
            int prevRow = 0;
            for (int i = 0; i < rowsIndex.Length; i++)
            {
                int r = rowsIndex[i];
                // The row indices are read in ascending order, so each move goes into a slot above
                // that has already been handled. Example: with rows 1, 2 and 4 selected, only row
                // 4 moves, and it moves to row 3.
                if (r == prevRow + 1) 
                {
                    if (chained) MoveUpOneRow(r);
                }
                else 
                {
                    MoveUpOneRow(r);
                    chained = true;
                }
                prevRow = r;
            }
        }

        /// <summary>
        /// MoveDown one row specified by rowIndex.
        /// </summary>
        private void MoveDownOneRow(int rowIndex)
        {
            // The last row cannot move down, and row 0 is the fixed header. Unlike MoveUpOneRow,
            // this swaps the selection flags before Rows.Move.
            if (rowIndex >= RowsCount - 1 || rowIndex < 1) return;
            bool prevSelected = Selection.IsSelectedRow(rowIndex);
            bool currSelected = Selection.IsSelectedRow(rowIndex + 1);
            Selection.SelectRow(rowIndex, currSelected);
            if (currSelected) Selection.Focus(new Position(rowIndex, Source.Index), false);
            Selection.SelectRow(rowIndex + 1, prevSelected);
            if (prevSelected) Selection.Focus(new Position(rowIndex + 1, Source.Index), false);
            Rows.Move(rowIndex, rowIndex + 1);
        }

        /// <summary>
        /// Moves down the selection.
        /// </summary>
        public void MoveDownSelection()
        {
            int[] rowsIndex = Selection.GetSelectionRegion().GetRowsIndex();
            bool chained = false;
            // This mirrors MoveUpSelection from the bottom. Rows forming a run that ends at the
            // last row stay put, and rows are visited in descending order so each one moves into a
            // slot below that has already been handled.
            int prevRow = RowsCount;
            for (int i = rowsIndex.Length - 1; i >= 0; i--)
            {
                int r = rowsIndex[i];
                if (r == prevRow - 1) 
                {
                    if (chained) MoveDownOneRow(r);
                }
                else 
                {
                    MoveDownOneRow(r);
                    chained = true;
                }
                prevRow = r;
            }
        }

        /// <summary>
        /// Sets the enabled state of controllers.
        /// </summary>
        private void EnableControllers(bool enabled)
        {
            KeyProcessor.Enabled = enabled;
        }

        /// <summary>
        /// Sets the auto size state of SellanexGrid.
        /// </summary>
        private void EnableAutoSize(bool enabled)
        {
            AutoSize = enabled;
            AutoStretchColumnsToFitWidth = enabled;
            SourceGrid.AutoSizeMode autoSizeMode = enabled
                ? SourceGrid.AutoSizeMode.EnableAutoSize | SourceGrid.AutoSizeMode.EnableStretch
                : SourceGrid.AutoSizeMode.None;
            foreach (SellanexGridColumnInfo colInfo in Columns)
            {
                // Only columns created with width 0 (Source and Destination) follow the auto-size
                // mode. The fixed-width columns keep their size.
                if (colInfo.Width == 0) colInfo.AutoSizeMode = autoSizeMode;
            }
        }

        /// <summary>
        /// Sets the enabled state of sorting.
        /// </summary>
        private void EnableSorting(bool enabled)
        {
            foreach (SellanexGridColumnInfo colInfo in Columns)
            {
                var header = (SourceGrid.Cells.ColumnHeader)colInfo[0];
                // Columns marked not sortable stay unsortable even after the grid is unfrozen.
                header.AutomaticSortEnabled = !colInfo.Sortable ? false : enabled;

            }
        }

        /// <summary>
        /// Handles the selection selectionchanged event. To update ribbon.
        /// </summary>
        private void SelectionSelectionChanged(object sender, RangeRegionChangedEventArgs e)
        {
            UpdateSelectionRelatedMembers();
            Global.MainWindow.UpdateMoveGroup();
            // The page is not refreshed while processing runs, even though AddLoadingCircle
            // changes the selection.
            if (Global.CurrentPage.SelectionSensitive && !Global.MainWindow.IsBusy)
            {
                Global.CurrentPage.UpdatePage();
            }
        }

        /// <summary>
        /// Handles the OnSortRangeRows event.
        /// </summary>
        protected override void OnSortedRangeRows(SortRangeRowsEventArgs e)
        {
            base.OnSortedRangeRows(e);
            // Sorting reorders rows, so the Id column is renumbered to match the new positions.
            for (int i = 1; i < RowsCount; i++) Id.Update(i);
        }

        /// <summary>
        /// Loads SellanexGrid.
        /// </summary>
        public void Load()
        {
            // Initiate the default grid.
            RowsCount = 1;
            FixedRows = 1;
            FixedColumns = 1;
            Controller.AddController(KeyProcessor);
            foreach (SellanexGridColumnInfo colInfo in Columns)
            {
                CreateColumnHeader(colInfo);
                colInfo.Visible = IsColumnVisible(colInfo);
            }
            JustifyCells();
            Selection.EnableMultiSelection = true;
            Selection.SelectionChanged += SelectionSelectionChanged;
        }

        /// <summary>
        /// Adds an item(abs path of the source file) to SellanexGrid.
        /// </summary>
        public bool AddItem(string item)
        {
            if (!File.Exists(item)) return false;
            SellanexRibbonPage curPage = Global.CurrentPage;
            if (!curPage.IsValidItem(item)) return false;
            // The new item goes after the last row. The Create callbacks write to RowsCount - 1,
            // which only works because Rows.Insert(row) runs first.
            int row = RowsCount;
            // Check redundancy.
            if (!curPage.AllowRedundancy)
            {
                // Duplicates are compared without regard to case, using the current culture,
                // across all data rows. Row 0 is the header.
                for (int i = 1; i < RowsCount; i++)
                {
                    string srcItem = (string)Source.GetValueAt(i);
                    if (srcItem.Equals(item, StringComparison.CurrentCultureIgnoreCase))
                        return false;
                }
            }
            // Finally we can add the item.
            Rows.Insert(row);
            Rows[row].Height = 28;
            foreach (SellanexGridColumnInfo colInfo in Columns)
            {
                colInfo.Create(item);
            }
            // This is called with null arguments to refresh the move flags, the ribbon and the
            // page as if the selection had changed. The handler does not use its parameters.
            SelectionSelectionChanged(null, null);
            return true;
        }

        /// <summary>
        /// Adds an array of items to SellanexGrid.
        /// </summary>
        public void AddItems(string[] items)
        {
            // Add the items.
            if (items != null) Array.ForEach(items, item => AddItem(item));
            JustifyCells();
        }

        /// <summary>
        /// Adds a loading circle to the specified position on the Status column.
        /// </summary>
        public void AddLoadingCircle(int curItemIndex)
        {
            // A single loading circle is created lazily and reused, so only one row shows the
            // spinner at a time.
            if (_loadingCircle == null) CreateLoadingCircle();
            _loadingCircle.Active = true;
            Cell cellStatus = Status[curItemIndex];
            // The status text is cleared so it does not draw underneath the spinner control.
            cellStatus.Value = string.Empty;
            var linkedControlPosition = new Position(curItemIndex, Status.Index);
            var linkedControlValue = new LinkedControlValue(_loadingCircle, linkedControlPosition);
            LinkedControls.Add(linkedControlValue);
            ArrangeLinkedControls();
            // Focus on the row.
            Selection.ResetSelection(false);
            Selection.SelectRow(curItemIndex, true);
            Selection.FocusRow(curItemIndex);
        }

        /// <summary>
        /// Removes the loading circle by an item.
        /// </summary>
        public void RemoveLoadingCircle(ProcessItemEventArgs e)
        {
            var lcInfo = LinkedControls.GetByControl(_loadingCircle);
            LinkedControls.Remove(lcInfo);
            Cell cellStatus = Status[e.Index];
            cellStatus.Value = e.Status.ToString();
            // Check if the item processed wrongly.
            if (e.Status != ItemStatus.Error) return;
            cellStatus.Tag = e.Exception;
            // The controller is added only once per cell, so reprocessing a failed row does not
            // stack click handlers. The Tag still gets the latest exception.
            if (cellStatus.FindController(typeof(ErrorController)) != null) return;
            cellStatus.AddController(ErrorProcessor);
        }

        /// <summary>
        /// Creates an Id column.
        /// </summary>
        /// <param name="item">Not needed.</param>
        private void CreateIdColumn(string item)
        {
            Id[RowsCount - 1] = CreateRowHeader(RowsCount - 1);
        }

        /// <summary>
        /// Creates a Source column.
        /// </summary>
        /// <param name="item">The absolute path of the source document.</param>
        private void CreateSourceColumn(string item)
        {
            Source[RowsCount - 1] = CreateFileNameCell(item);
        }

        /// <summary>
        /// Creates a Destination column.
        /// </summary>
        /// <param name="item">The absolute path of the source file.</param>
        private void CreateDestinationColumn(string item)
        {
            bool visible = IsColumnVisible(Destination);
            // The Destination cell is not created while the column is hidden.
            // UpdateDestinationColumn fills it in later.
            if (!visible) return;
            string dest = GetDestination(item);
            CreateDestinationCell(RowsCount - 1, dest);
        }

        /// <summary>
        /// Creates a Status column.
        /// </summary>
        /// <param name="item">Not needed.</param>
        private void CreateStatusColumn(string item)
        {
            Status[RowsCount - 1] = CreateRegularCell(ItemStatus.Idle.ToString());
        }

        /// <summary>
        /// Freezes or Unfreezes SellanexGrid.
        /// </summary>
        public void FreezeCells(bool freeze)
        {
            EnableAutoSize(!freeze);
            EnableControllers(!freeze);
            EnableSorting(!freeze);
        }

        /// <summary>
        /// Updates SellanexGrid.
        /// </summary>
        public void UpdateCells()
        {
            // While processing runs, the grid is frozen and layout is skipped. Otherwise the
            // frozen state is lifted first, and then the cells are justified.
            if (Global.MainWindow.IsBusy)
            {
                FreezeCells(true);
                return;
            }
            FreezeCells(false);
            // Re-Justify cells to fit the client area.
            JustifyCells();
            PerformLayout();
        }

        /// <summary>
        /// Justifies SellanexGrid's all rows according to current selected page on the ribbon.
        /// </summary>
        private void JustifyCells()
        {
            AutoSizeCells();
            for (int i = 1; i < RowsCount; i++)
            {
                Rows[i].Height = 28;
            }
            // Set the Source and Destination's width.
            int colWidth = VScroll ? Width : Width - GapBetweenButtons;
            foreach (SellanexGridColumnInfo colInfo in Columns)
            {
                if (colInfo != Source && colInfo != Destination && IsColumnVisible(colInfo))
                    colWidth -= colInfo.Width;
            }
            // Source gets two thirds and Destination gets the rest. Example: 600 becomes 400 for
            // Source and 200 for Destination. If Destination is hidden, Source takes the whole
            // width.
            Source.Width = IsColumnVisible(Destination) ? colWidth * 2 / 3 : colWidth;
            if (IsColumnVisible(Destination))
                Destination.Width = colWidth - Source.Width;
        }

        /// <summary>
        /// Updates a particular column of SellanexGrid.
        /// </summary>
        public void UpdateColumn(SellanexGridColumnInfo colInfo)
        {
            int numOfDeleted = 0;
            // You should insert RowCount into a local Variable!!!
            for (int numRow = RowsCount, i = 0; i < numRow; i++)
            {
                // After a row is removed, the rows below it shift up by one. Subtracting the
                // number already removed keeps each row from being skipped or read twice.
                int row = i - numOfDeleted;
                if (!colInfo.Update(row))
                    numOfDeleted++;
            }
        }

        /// <summary>
        /// Updates each Id column cell in SellanexGrid.
        /// </summary>
        private bool UpdateIdColumn(int row)
        {
            if (row == 0) return true;
            Id.SetValueAt(row, row);
            return true;
        }

        /// <summary>
        /// Updates each Source column cell in SellanexGrid.
        /// </summary>
        private bool UpdateSourceColumn(int row)
        {
            // When switching from a previous page, a source that no longer matches the previous
            // format is replaced by its output file, if that output exists and matches. Otherwise
            // the row is removed and false is returned, so UpdateColumn can adjust its index.
            if (row > 0 && Global.MainWindow.PreviousPage != null)
            {
                FileFormat fprev = Global.MainWindow.Format;
                string src = (string)Source.GetValueAt(row);
                if (!fprev.IsOneOf(src))
                {
                    object objDest = Destination.GetValueAt(row);
                    if (IsColumnVisible(Destination) && objDest != null)
                    {
                        var outputFolder = Global.MainWindow.OutputFolder;
                        string dest = Path.Combine(outputFolder, objDest.ToString());
                        if (fprev.IsOneOf(dest) && File.Exists(dest))
                        {
                            Source.SetValueAt(row, dest);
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
        /// Updates each Destination column cell in SellanexGrid.
        /// </summary>
        private bool UpdateDestinationColumn(int row)
        {
            bool visible = IsColumnVisible(Destination);
            // Row 0 carries the column-wide visibility change. Data rows get a cell created when
            // one is missing, because CreateDestinationColumn skips the cell while the column is
            // hidden.
            if (row == 0) Destination.Visible = visible;
            if (row > 0)
            {
                if (visible)
                {
                    string src = (string)Source.GetValueAt(row);
                    string dest = GetDestination(src);
                    string fileName = Path.GetFileName(dest);
                    if (Destination.ExistsAt(row))
                    {
                        Destination.SetValueAt(row, fileName);
                    }
                    else
                    {
                        CreateDestinationCell(row, fileName);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Updates each Status column cell in SellanexGrid.
        /// </summary>
        private bool UpdateStatusColumn(int row)
        {
            if (row > 0) Status.SetValueAt(row, ItemStatus.Idle.ToString());
            return true;
        }

        /// <summary>
        /// Initializes the columns.
        /// </summary>
        protected override void InitializeColumns()
        {
            // Width 0 marks a column as stretching in EnableAutoSize and JustifyCells. The Id
            // column passes false as the last argument, which EnableSorting reads through
            // colInfo.Sortable.
            Id = CreateColumn(100, Properties.Resources.IdColumnName, Properties.Resources.IdColumnDescription,
                CreateIdColumn, UpdateIdColumn, false);
            Source = CreateColumn(0, Properties.Resources.SourceColumnName, Properties.Resources.SourceColumnDescription,
                CreateSourceColumn, UpdateSourceColumn);
            Destination = CreateColumn(0, Properties.Resources.DestinationColumnName, Properties.Resources.DestinationColumnDescription,
                CreateDestinationColumn, UpdateDestinationColumn);
            Status = CreateColumn(100, Properties.Resources.StatusColumnName, Properties.Resources.StatusColumnDescription,
                CreateStatusColumn, UpdateStatusColumn);
        }

        /// <summary>
        /// Creates an editor to edit a page number cell( in case you might have a large number of pages to edit).
        /// </summary>
        /// <returns>The editor.</returns>
        SourceGrid.Cells.Editors.NumericUpDown CreatePageNumbericEditor(int numOfPages)
        {
            // The editor's maximum is numOfPages, its minimum is 1, and it steps by 1.
            var numericUpDownEditor = new SourceGrid.Cells.Editors.NumericUpDown(typeof(decimal), numOfPages, 1, 1) { EditableMode = EditableMode.SingleClick, UseCellViewProperties = false };
            numericUpDownEditor.Control.Font = EditorFont;
            // The cell value is pushed on every keystroke in the inner text box, not only when
            // editing ends.
            var txtEditor = numericUpDownEditor.Control.Controls[1] as System.Windows.Forms.TextBox;
            if (txtEditor != null)
                txtEditor.TextChanged += (sender, e) =>
                {
                    var cell = numericUpDownEditor.EditCell as Cell;
                    cell.Value = numericUpDownEditor.GetEditedValue();
                };
            return numericUpDownEditor;
        }

        /// <summary>
        /// Gets the destination based on current selected page.
        /// </summary>
        private static string GetDestination(string item)
        {
            return Global.CurrentPage.GetDestination(item);
        }

        /// <summary>
        /// Gets whether the specific column is visible by current page.
        /// </summary>
        /// <param name="colInfo">The col.</param>
        /// <returns>Whether the specific column is visable by current page.</returns>
        private static bool IsColumnVisible(SellanexGridColumnInfo colInfo)
        {
            return Global.CurrentPage.IsColumnVisible(colInfo);
        }

        /// <summary>
        /// Creates a destination file name cell.
        /// </summary>
        /// <param name="row">The cell's row position.</param>
        /// <param name="item">The absolute path of the source file.</param>
        private void CreateDestinationCell(int row, string item)
        {
            Destination[row] = CreateFileNameCell(item);
        }

        /// <summary>
        /// Gets the key controller.
        /// </summary>
        private KeyController KeyProcessor
        {
            get
            {
                // The controllers are created lazily and shared. Load registers the same
                // KeyController instance that FreezeCells toggles.
                return _keyController ?? (_keyController = new KeyController());
            }
        }

        /// <summary>
        /// Gets the error controller.
        /// </summary>
        private ErrorController ErrorProcessor
        {
            get
            {
                return _errorController ?? (_errorController = new ErrorController());
            }
        }
    }
}
