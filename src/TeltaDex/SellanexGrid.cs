/*
 * Keeps a grid of input files, one row per file, with columns for a row number, the source path,
 * the destination name, start and end pages, and a status. AddItem checks each file against the
 * current page, appends a row and runs each column's create callback. UpdateCells later runs each
 * column's update callback over every row, which can refresh, repoint or remove rows when the tab
 * page changes. Page counts for the start and end cells are read on a BackgroundWorker and written
 * back on the UI thread by UpdateFromToCells. While the grid has no items, OnPaint shows licensing
 * buttons in its place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CNPOPSOFT.Controls;
using Elegant.Ui;
using TeltaDex.Properties;
using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;
using SourceGrid.Cells.Views;
using ZetaLongPaths;
using BatchPDFPro.Actors;
using BatchPDFPro.ErrorHandling;
using BatchPDFPro.Utilities;
using TeltaDex;
using Button = Elegant.Ui.Button;
using TextBox = System.Windows.Forms.TextBox;
using HAlign = System.Drawing.ContentAlignment;
using NumericUpDown = SourceGrid.Cells.Editors.NumericUpDown;
using ColumnHeader = SourceGrid.Cells.ColumnHeader;
using AutoSizeMode = SourceGrid.AutoSizeMode;
using Cell = SourceGrid.Cells.Cell;

namespace BatchPDFPro.SellanexGrid
{
    /// <summary>
    /// Items are file path strings. Row 0 holds the column headers, so every loop over items starts
    /// at row 1.
    /// </summary>
    [ToolboxItem(true)]
    class SellanexGrid : SellanexGridBase<string>
    {       
        #region Controllers

        private KeyController _keyController;
        private ErrorController _errorController;

        /// <summary>
        /// Built on first use and then reused, so Load adds the same instance that FreezeCells
        /// later turns on and off.
        /// </summary>
        private KeyController KeyProcessor
        {
            get { return _keyController ?? (_keyController = new KeyController()); }
        }
        /// <summary>
        /// A single instance is shared by every status cell that ends in error; RemoveLoadingCircle
        /// checks for it first, so a cell never gets it twice.
        /// </summary>
        private ErrorController ErrorProcessor
        {
            get { return _errorController ?? (_errorController = new ErrorController()); }
        }

        #endregion

        #region Column Create & Update

        /// <summary>
        /// Create callbacks run from AddItem right after a row is appended, so RowsCount - 1 is
        /// always the new row's index.
        /// </summary>
        private void CreateIdColumn(string item)
        {
            Id[RowsCount - 1] = CreateRowHeader(RowsCount - 1);
        }

        private void CreateSourceColumn(string item)
        {
            Source[RowsCount - 1] = CreateFileNameCell(item);
        }

        /// <summary>
        /// No cell is made while the current page hides the column; UpdateDestinationColumn creates
        /// it later if the column becomes visible on a tab change.
        /// </summary>
        private void CreateDestinationColumn(string item)
        {
            bool isVisible = IsColumnVisible(Destination);
            if (!isVisible) { return; }

            string destination = GetDestination(item);

            CreateDestinationCell(RowsCount - 1, destination);
        }

        #region FromColumn & ToColumn

        /// <summary>
        /// The End column has no callbacks of its own, so this creates both the start and end
        /// cells, keyed on Start's visibility.
        /// </summary>
        private void CreateFromToColumns(string item)
        {
            var isVisible = IsColumnVisible(Start);
            if (isVisible)
            {
                CreateFromToCell(RowsCount - 1, item);
            }
        }

        #endregion

        private void CreateStatusColumn(string item)
        {
            Status[RowsCount - 1] = CreateRegularCell(ItemStatus.Idle.ToString());
        }

        #endregion

        #region Base Functions

        #region Freeze Cells

        /// <summary>
        /// Freezing turns off auto-sizing, the key controller and header sorting on the status
        /// column; unfreezing turns all three back on.
        /// </summary>
        public void FreezeCells(bool freeze)
        {
            EnableAutoSize(!freeze);
            EnableControllers(!freeze);

            //sort status column
            ColumnHeader statusHeader = Status[0] as ColumnHeader;
            if (statusHeader != null)
            {
                statusHeader.AutomaticSortEnabled = !freeze;
            }
        }
        #endregion

        #region Update Cells & Layout

        /// <summary>
        /// While the main window is busy the grid is only frozen and left as is. Otherwise a tab
        /// change drops the selection, then the grid is unfrozen, resized, each column's update
        /// callback runs over every row, and the layout is redone.
        /// </summary>
        public void UpdateCells()
        {
            if (Global.MainWindow.IsBusy)
            {
                FreezeCells(true);
                return;
            }
            if (SelectionExists && Global.MainWindow.TabPageChanging)
            {
                Selection.ResetSelection(false);
            }
            FreezeCells(false);
            JustifyCells();
            UpdateColumns();
            PerformLayout();
        }

        /// <summary>
        /// Auto-size runs first; item rows are then forced back to a height of 28. Fixed-width
        /// visible columns keep their widths, and the width left over goes to Source and
        /// Destination.
        /// </summary>
        private void JustifyCells()
        {
            AutoSizeCells(); //完成Cells自动调整大小

            for (int i = 1; i < RowsCount; i++) //修正行高
            {
                ((RowInfo)Rows[i]).Height = 28;
            }

            // The width is reduced by GapBetweenButtons whenever no vertical scroll bar is
            // showing.
            var availableWidth = VScroll ? Width : Width - GapBetweenButtons;
            foreach (SellanexGridColumnInfo col in Columns)
            {
                if (col != Source && col != Destination && IsColumnVisible(col))
                {
                    availableWidth -= col.Width;
                }
            }
            // With Destination visible, Source gets two thirds of what is left, using integer
            // division, and Destination gets the remainder. For example, 901 pixels left gives
            // Source 600 and Destination 301. With Destination hidden, Source takes all of it.
            Source.Width = IsColumnVisible(Destination) ? availableWidth * 2 / 3 : availableWidth;
            if (IsColumnVisible(Destination))
                Destination.Width = availableWidth - Source.Width;
        }

        private void UpdateColumns()
        {
            foreach (SellanexGridColumnInfo colInfo in Columns)
            {
                UpdateColumn(colInfo);
            }
        }

        /// <summary>
        /// Runs the column's update callback once for each row counted at the start. A callback
        /// returns false after removing its row, which shifts later rows up, so the count of
        /// removals is subtracted to revisit the same index. For example, with rows 0 to 3, if row
        /// 1 is removed at i = 1, then i = 2 updates index 1, which is the former row 2.
        /// </summary>
        public void UpdateColumn(SellanexGridColumnInfo colInfo)
        {
            var removed = 0;
            for (int i = 0, rowNum = RowsCount; i < rowNum; i++)
            {
                int currentRow = i - removed;
                if (!colInfo.Update(currentRow))
                    removed++;
            }
        }

        #region Columns
        /// <summary>
        /// Ids are simply the row's current index, so renumbering after moves, sorts or deletes
        /// goes through this callback.
        /// </summary>
        private bool UpdateIdColumn(int row)
        {
            if (row == 0) { return true; }

            Id.SetValueAt(row, row);

            return true;
        }

        /// <summary>
        /// Applies only when the main window has a previous page and the source no longer matches
        /// the current format. The row is kept only if the visible destination name, combined with
        /// the output folder, is an existing file of that format; the source is then switched to
        /// that path. In every other mismatch case the row is removed, and false tells UpdateColumn
        /// to adjust its index.
        /// </summary>
        private bool UpdateSourceColumn(int row)
        {
            if (row > 0 && Global.MainWindow.PreviousPage != null)
            {
                var format = Global.MainWindow.Format;
                var source = (string)Source.GetValueAt(row);
                var isMatch = format.IsOneOf(source);

                if (!isMatch)
                {
                    var destinationValue = Destination.GetValueAt(row);
                    var isColumnVisible = IsColumnVisible(Destination);

                    if (isColumnVisible && destinationValue != null)
                    {
                        var destination = ZlpPathHelper.Combine(Global.MainWindow.OutputFolder,
                                                 destinationValue.ToString());
                        var isMatch2 = format.IsOneOf(destination);
                        var fileExists = ZlpIOHelper.FileExists(destination);
                        if (isMatch2 && fileExists)
                        {
                            //update source value
                            Source.SetValueAt(row, destination);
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
        /// Row 0 carries the column's visibility. On a tab change, each item row's destination file
        /// name is recomputed from its source. The cell is created if the column was hidden when
        /// the row was added.
        /// </summary>
        private bool UpdateDestinationColumn(int row)
        {
            var isVisible = IsColumnVisible(Destination);

            if (row == 0)
            {
                Destination.Visible = isVisible;
            }

            if (row > 0 && Global.MainWindow.TabPageChanging)
            {
                if (isVisible)
                {
                    string source = (string)Source.GetValueAt(row);
                    string destination = GetDestination(source);
                    string value = ZlpPathHelper.GetFileNameFromFilePath(destination);

                    if (Destination.ExistsAt(row))
                    {
                        Destination.SetValueAt(row, value);
                    }
                    else //initial state
                    {
                        CreateDestinationCell(row, value);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Row 0 sets visibility for both Start and End. On a tab change, each visible item row
        /// gets new cells, which either copies the range from the row above or starts a new page
        /// count.
        /// </summary>
        private bool UpdateFromToColumn(int row)
        {
            var isVisible = IsColumnVisible(Start);

            if (row == 0)
            {
                Start.Visible = End.Visible = isVisible;
                return true;
            }

            if (row > 0 && Global.MainWindow.TabPageChanging)
            {
                if (isVisible)
                {
                    CreateFromToCell(row, (string)Source.GetValueAt(row));
                }
            }

            return true;
        }

        /// <summary>
        /// On a tab change, every item row goes back to Idle.
        /// </summary>
        private bool UpdateStatusColumn(int row)
        {
            if (row > 0 && Global.MainWindow.TabPageChanging)
            {
                Status.SetValueAt(row, ItemStatus.Idle.ToString());
            }
            return true;
        }

        #endregion

        #endregion

        #endregion

        #region Init Columns

        /// <summary>
        /// A width of 0 marks Source and Destination as the stretching columns: EnableAutoSize
        /// changes only those, and JustifyCells divides the leftover width between them. End gets
        /// no callbacks because the Start callbacks fill it too.
        /// </summary>
        protected override void InitializeColumns()
        {
            Id = CreateColumn(100, Resources.IdColumnName, Resources.IdColumnDescription,
                CreateIdColumn, UpdateIdColumn);
            Source = CreateColumn(0, Resources.SourceColumnName, Resources.SourceColumnDescription,
                CreateSourceColumn, UpdateSourceColumn);
            Destination = CreateColumn(0, Resources.DestinationColumnName, Resources.DestinationColumnDescription,
                CreateDestinationColumn, UpdateDestinationColumn);
            Start = CreateColumn(100, Resources.StartColumnName, Resources.FromColumnDescription,
                CreateFromToColumns, UpdateFromToColumn);
            End = CreateColumn(100, Resources.EndColumnName, Resources.ToColumnDescription);
            Status = CreateColumn(100, Resources.StatusColumnName, Resources.StatusColumnDescription,
                CreateStatusColumn, UpdateStatusColumn, true);
        }

        #region FromColumn & ToColumn Create & Update
        /// <summary>
        /// Used to marshal UpdateFromToCells onto the UI thread from the worker.
        /// </summary>
        private delegate void FromToCellsUpdator(SellanexGridItem item, int numOfPages);

        /// <summary>
        /// The editor's upper bound is the page count, with a lower bound of 1 and a step of 1;
        /// CreateFromToCell later reads Control.Maximum back as the file's page count.
        /// </summary>
        private NumericUpDown CreatePageNumbericEditor(int numOfPages)
        {
            var numericUpDownEditor = new NumericUpDown(typeof(decimal), numOfPages, 1, 1);
            numericUpDownEditor.EditableMode = EditableMode.SingleClick;
            numericUpDownEditor.UseCellViewProperties = false;
            numericUpDownEditor.Control.Font = EditorFont;
            // When the inner text box is present at that index, each text change is written
            // straight into the cell being edited, so typed values reach the cell while the editor
            // is still open.
            var textBox = numericUpDownEditor.Control.Controls[1] as TextBox;
            if (textBox != null)
                textBox.TextChanged += (sender, e) => {
                    var cell = (Cell)numericUpDownEditor.EditCell;
                    cell.Value = numericUpDownEditor.GetEditedValue();
                };
            return numericUpDownEditor;
        }

        private void UpdateFromToCells(SellanexGridItem item, int numOfPages)
        {
            string source;
            //防止Move函数的影响
            lock (this)
            {
                // The row is first looked for at the index captured when the count began. This runs
                // on the UI thread, so a row moved meanwhile is found where it is now, and the count
                // of a row removed meanwhile is dropped.
                var row = item.RowIndex;
                if (row >= RowsCount || (string) Source.GetValueAt(row) != item.FileName)
                    for (row = RowsCount - 1; row > 0 && (string) Source.GetValueAt(row) != item.FileName; row--) { }
                if (row < 1) return;
                source = item.FileName;

                // One editor instance serves both cells, so they share the same page range.
                var startCell = Start[row];
                var endCell = End[row];
                //设置文件页数
                if (numOfPages > 0)
                {
                    var numericUpDownEditor = CreatePageNumbericEditor(numOfPages);

                    // Only cells still at 0, meaning not yet counted, are filled, so a range
                    // already set for the row is kept. A count of 0 or less resets both cells to
                    // 0, reports the file name as invalid and selects the row.
                    if ((int) startCell.Value == 0)
                    {
                        startCell.Value = 1;
                        startCell.Editor = numericUpDownEditor;

                    }
                    if ((int)endCell.Value == 0)
                    {
                        endCell.Value = numOfPages;
                        endCell.Editor = numericUpDownEditor;
                    }
                }
                else
                {
                    startCell.Value = endCell.Value = 0;
                    string textMessage = Resources.InvalidFileItemsTip;
                    textMessage = textMessage.Replace("{file}", ZlpPathHelper.GetFileNameFromFilePath(source));
                    Global.MainWindow.ShowError(textMessage);
                    Selection.SelectRow(row, true);
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread, so the page count is read off the UI thread. Invoke then
        /// blocks until UpdateFromToCells finishes on the UI thread.
        /// </summary>
        private void CalculateNumberOfPagesAndUpdateCells(object sender, DoWorkEventArgs e)
        {
            SellanexGridItem item = (SellanexGridItem) e.Argument;
            int numOfPages = SharpHelper.GetNumberOfPagesOfPdfFile(item.FileName);

            if (InvokeRequired)
            {
                Invoke(new FromToCellsUpdator(UpdateFromToCells), new object[] {item, numOfPages});
            }
            else
            {
                UpdateFromToCells(item, numOfPages);
            }
        }

        /// <summary>
        /// New start and end cells start at 0, which UpdateFromToCells reads as not yet counted. If
        /// the row above holds the same file and already has an editor, the page count is not read
        /// again. Instead the cells share that editor and continue after the row above's range.
        /// </summary>
        private void CreateFromToCell(int row, string item)
        {
            Cell start = CreateRegularCell(0);
            Cell end = CreateRegularCell(0);

            Start[row] = start;
            End[row] = end;

            if (row > 1)
            {
                string lastRowSourceValue = (string)Source.GetValueAt(row - 1);
                if (lastRowSourceValue == item)
                {
                    var lastStart = Start[row - 1];
                    var lastEnd = End[row - 1];
                    if (lastStart != null && lastEnd != null)
                    {
                        var lastEditor = (NumericUpDown)lastStart.Editor;
                        if (lastEditor != null)
                        {
                            start.Editor = end.Editor = lastEditor;
                            // For example, with 10 pages and 1 to 4 above, this row gets 5 to 10.
                            // With 3 to 10 above, val2 equals max, so the range wraps to 1 to 10.
                            // The swap makes val2 the larger bound even if the user entered them
                            // reversed.
                            var max = int.Parse(lastEditor.Control.Maximum.ToString());
                            var val1 = int.Parse(lastStart.Value.ToString());
                            var val2 = int.Parse(lastEnd.Value.ToString());
                            if (val1 > val2)
                            {
                                var temp = val1;
                                val1 = val2;
                                val2 = temp;
                            }

                            start.Value = val2 < max ? val2 + 1 : 1;
                            end.Value = max;

                            return;
                        }
                    }
                }
            }

            // Otherwise the page count is read in the background. The row index captured here may
            // be stale by the time it finishes, which UpdateFromToCells handles.
            var backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += CalculateNumberOfPagesAndUpdateCells;

            backgroundWorker.RunWorkerAsync(new SellanexGridItem(item, row));            
        }

        #endregion

        #region Destination
        /// <summary>
        /// Destination naming and column visibility are both decided by the current page, so they
        /// change whenever the page does.
        /// </summary>
        private static string GetDestination(string item)
        {
            return Global.CurrentPage.GetDestination(item);
        }

        private static bool IsColumnVisible(SellanexGridColumnInfo colInfo)
        {
            return Global.CurrentPage.IsColumnVisible(colInfo);
        }

        private void CreateDestinationCell(int row, string item)
        {
            Destination[row] = CreateFileNameCell(item);
        }
        #endregion

        #endregion

        #region Data
        /// <summary>
        /// Cached answers, recomputed on each property read and on every selection change.
        /// </summary>
        private bool _canSelectionMoveUp;
        private bool _canSelectionMoveDown;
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
        /// Passed as the worker's argument; it records the file and the row it was in when counting
        /// began.
        /// </summary>
        private struct SellanexGridItem
        {
            public readonly string FileName;
            public readonly int RowIndex;

            public SellanexGridItem(string fileName, int row)
            {
                FileName = fileName;
                RowIndex = row;
            }
        }
        #endregion

        #region Operating Items

        /// <summary>
        /// The item acted on is the single selected row. When the grid holds exactly one item, row
        /// 1 is used regardless of selection. The result is an empty string unless that source
        /// exists and is a PDF file.
        /// </summary>
        public string OperateItem
        {
            get
            {
                string fileName = string.Empty;
                int pos = -1;
                if (SingleSelected)
                {
                    pos = SelectedRowsIndex[0];
                }
                if (RowsCount == 2)
                {
                    pos = 1;
                }
                if (pos != -1)
                {
                    string f = (string) Source.GetValueAt(pos);
                    if (ZlpIOHelper.FileExists(f) && FileFormat.PdfFiles.IsOneOf(f))
                    {
                        fileName = f;
                    }
                }
                return fileName;
            }
        }

        /// <summary>
        /// Chooses the row the same way as OperateItem, giving null when no row qualifies.
        /// </summary>
        public RowInfo OperateRow
        {
            get
            {
                int pos = -1;
                if (SingleSelected)
                {
                    pos = SelectedRowsIndex[0];
                }
                if (RowsCount == 2)
                {
                    pos = 1;
                }
                return pos == -1 ? null : Rows[pos];
            }
        }
        #endregion

        #region Constructor
        public SellanexGrid()
        {
            InitializeComponent();

            AttachEventHandler();
        }

        private void AttachEventHandler()
        {
            // Before rows are removed, each non-null source path in the range is dropped from
            // RootFolderTable, so the table only lists files still in the grid.
            Rows.RowsRemoving += (sender, indexRange) =>
            {
                int start = indexRange.StartIndex;
                for (int i = start, count = start + indexRange.Count; i < count; i++)
                {
                    string file = (string) Source.GetValueAt(i);
                    if (file != null)
                    {
                        RootFolderTable.Remove(file);
                    }
                }
            };
        }
        #endregion

        #region Methods

        #region Utilities
        /// <summary>
        /// These buttons are shown only while the grid is empty; which ones appear depends on
        /// activation state.
        /// </summary>
        private Button _buyNow;
        private Button _registerNow;
        private Button _deactivate;

        /// <summary>
        /// Builds the three large buttons and adds them to the grid's own controls. The {AppName}
        /// placeholder in screen tip texts is replaced with the application name. Deactivate passes
        /// ShowButtons to Licensing.Deactivate as its callback.
        /// </summary>
        private void InitializeComponent()
        {
            _buyNow = new Button();
            _registerNow = new Button();
            _deactivate = new Button();
            _buyNow.Click += (sender, e) => Helper.BuyNow();
            _buyNow.Id = "F6F67D34-4CAA-4ca2-9CA5-26762B9AFF9E";
            _buyNow.LargeImages.Images.AddRange(new[]
                                                {new ControlImage("Normal", Resources.BuyNow)});
            _buyNow.Name = "_buyNow";
            _buyNow.Size = new Size(144, 160);
            _buyNow.SmallImages.Images.AddRange(new[]
                                                {new ControlImage("Normal", Resources.BuyNow)});
            _buyNow.TabIndex = 0;
            _buyNow.Text = Resources.SellanexGrid_BuyNow;
            _buyNow.ImageAlign = HAlign.TopCenter;
            _buyNow.TextAlign = HAlign.BottomCenter;
            _buyNow.InformativenessMinimumLevel = "Elegant.Ui.ButtonInformativenessLevel:LargeImage";
            _buyNow.Anchor = AnchorStyles.None;
            _registerNow.Click += (sender, e) => Licensing.Activate(Helper.ActOnActivated);
            _registerNow.Id = "2DDD2250-6C39-4348-961E-A3CCA2695B7A";
            _registerNow.LargeImages.Images.AddRange(new[]
                                                     {new ControlImage("Normal", Resources.Unlock)});
            _registerNow.Name = "_registerNow";
            _registerNow.Size = new Size(144, 160);
            _registerNow.SmallImages.Images.AddRange(new[]
                                                     {new ControlImage("Normal", Resources.Unlock)});
            _registerNow.TabIndex = 0;
            _registerNow.Text = Resources.SellanexGrid_RegisterNow;
            _registerNow.ImageAlign = HAlign.TopCenter;
            _registerNow.TextAlign = HAlign.BottomCenter;
            _registerNow.InformativenessMinimumLevel = "Elegant.Ui.ButtonInformativenessLevel:LargeImage";
            _registerNow.ScreenTip.Caption = Resources.RegisterNowScreenTip_Caption;
            _registerNow.ScreenTip.Text = Resources.RegisterNowScreenTip_Text
                .Replace("{AppName}", "Batch PDF Pro");
            _registerNow.Anchor = AnchorStyles.None;
            _deactivate.Click += (sender, e) => Licensing.Deactivate(ShowButtons);
            _deactivate.Id = "F80593B1-4432-4346-A5AE-AF84158B4E7C";
            _deactivate.LargeImages.Images.AddRange(new[]
                                                    {new ControlImage("Normal", Resources.Deactivate)});
            _deactivate.Name = "_deactivate";
            _deactivate.Size = new Size(144, 160);
            _deactivate.SmallImages.Images.AddRange(new[]
                                                    {new ControlImage("Normal", Resources.Deactivate)});
            _deactivate.TabIndex = 0;
            _deactivate.Text = Resources.Deactivate_Title;
            _deactivate.ImageAlign = HAlign.TopCenter;
            _deactivate.TextAlign = HAlign.BottomCenter;
            _deactivate.InformativenessMinimumLevel = "Elegant.Ui.ButtonInformativenessLevel:LargeImage";
            _deactivate.ScreenTip.Caption = Resources.Deactivate_ScreenTipTitle.Replace("{AppName}", "Batch PDF Pro");
            _deactivate.ScreenTip.Text = Resources.Deactivate_ScreenTipText.Replace("{AppName}", "Batch PDF Pro");
            _deactivate.Anchor = AnchorStyles.None;
            Controls.Add(_buyNow);
            Controls.Add(_registerNow);
            Controls.Add(_deactivate);
        }

        public void HideButtons()
        {
            _buyNow.Hide();
            _registerNow.Hide();
            _deactivate.Hide();
        }

        /// <summary>
        /// When activated, only deactivate is shown; otherwise buy and register are shown.
        /// BringToFront keeps the shown buttons above the grid's content.
        /// </summary>
        public void ShowButtons()
        {
            if (Licensing.IsActivated)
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
        /// Centers the shown buttons. For example, with Width 800, Height 600 and a gap of 20, buy
        /// sits at left 246 and register at 410, both at top 220.
        /// </summary>
        private void PlaceButtons()
        {
            if (!Licensing.IsActivated)
            {
                _buyNow.Top = _registerNow.Top = (Height - _buyNow.Height)/2;
                _buyNow.Left = (Width - _buyNow.Width - _registerNow.Width - GapBetweenButtons)/2;
                _registerNow.Left = _buyNow.Left + _buyNow.Width + GapBetweenButtons;
            }
            else
            {
                _deactivate.Top = (Height - _deactivate.Height)/2;
                _deactivate.Left = (Width - _deactivate.Width)/2;
            }
        }

        /// <summary>
        /// Each factory applies GridFont, so every header and cell uses the same font.
        /// </summary>
        private Header CreateHeader(object value)
        {
            Header h = new Header(value);
            h.View.Font = GridFont;
            return h;
        }

        private RowHeader CreateRowHeader(object value)
        {
            RowHeader h = new RowHeader(value);
            h.View.Font = GridFont;
            return h;
        }

        /// <summary>
        /// The tooltip carries the full text, which may not fit the column.
        /// </summary>
        private Cell CreateFileNameCell(string text)
        {
            var cell = CreateRegularCell(text);
            cell.ToolTipText = text;

            return cell;
        }

        private Cell CreateRegularCell(object value)
        {
            Cell c = new Cell(value);
            c.View.Font = GridFont;
            return c;
        }

        /// <summary>
        /// Builds a spinner that AddLoadingCircle links over a status cell while its item is
        /// processed.
        /// </summary>
        private LoadingCircle CreateLoadingCircle()
        {
            var circle = new LoadingCircle();
            circle.BackColor = Color.Transparent;
            circle.Color = Color.Black;
            circle.ForeColor = Color.Black;
            circle.InnerCircleRadius = 8;
            circle.Name = "loadingCircle";
            circle.NumberSpoke = 24;
            circle.OuterCircleRadius = 9;
            circle.RotationSpeed = 80;
            circle.Size = new Size(38, 23);
            circle.SpokeThickness = 4;
            circle.StylePreset = LoadingCircle.StylePresets.IE7;
            circle.TabIndex = 0;
            circle.Active = true;

            return circle;
        }

        /// <summary>
        /// Recomputes every row's destination name, keeping the base name from the current page's
        /// destination and appending the destination format's extension. For example, report.pdf
        /// with an extension of .docx becomes report.docx.
        /// </summary>
        public void UpdateOutputExtension()
        {
            string outputExtension = Global.CurrentPage.DestinationFormat.Extension;
            for (int i = 1; i < RowsCount; i++)
            {
                Cell destinationCell = Destination[i];
                string sourceName = (string)Source.GetValueAt(i);
                string destinationName = Global.CurrentPage.GetDestination(sourceName);
                destinationCell.Value =
                    ZlpPathHelper.GetFileNameWithoutExtension(destinationName) + outputExtension;
            }
        }

        /// <summary>
        /// Up is possible unless the selected indexes, read in order, form an unbroken block
        /// starting at row 1; for example, 1, 2, 5 breaks at 5. If they do form such a block, down
        /// is set true without a check, because AllSelected is excluded, so the block must end
        /// above the last row. Otherwise down is possible unless the block runs up to the last row.
        /// With items 1 to 5, the selection 4, 5 gives up but not down.
        /// </summary>
        private void UpdateSelectionRelatedMembers()
        {
            var indexes = SelectedRowsIndex;
            if (!SelectionExists || AllSelected)
            {
                _canSelectionMoveUp = _canSelectionMoveDown = false;
            }
            else
            {
                var lastVal = 0;
                var count = indexes.Length;

                _canSelectionMoveUp = false;
                for (int i = 0; i < count; i++)
                {
                    var val = indexes[i];
                    if (val != lastVal + 1)
                    {
                        _canSelectionMoveUp = true;
                        break;
                    }
                    lastVal = val;
                }
                if (!_canSelectionMoveUp)
                {
                    _canSelectionMoveDown = true;
                    return;
                }
                _canSelectionMoveDown = false;
                lastVal = RowsCount;
                for (int i = count - 1; i >= 0; i--)
                {
                    var val = indexes[i];
                    if (val != lastVal - 1)
                    {
                        _canSelectionMoveDown = true;
                        break;
                    }
                    lastVal = val;
                }
            }
        }

        #endregion

        #region Remove

        /// <summary>
        /// The ribbon is refreshed after removal so commands that depend on items reflect the new
        /// rows.
        /// </summary>
        public override void RemoveSelection()
        {
            base.RemoveSelection();
            Global.MainWindow.UpdateRibbon();
        }

        /// <summary>
        /// Carries the row to the bottom by swapping it with each row below through MoveUpOneRow,
        /// which also carries selection states, then removes the last row.
        /// </summary>
        private void RemoveRow(int rowPos)
        {
            //remove
            for (int i = rowPos + 1; i < RowsCount; i++)
            {
                MoveUpOneRow(i);
            }
            Rows.Remove(RowsCount - 1);
            Global.MainWindow.UpdateRibbon();
        }
        #endregion  

        #region Move
        /// <summary>
        /// Walks the selected rows from the top. A selected row directly below another selected row
        /// moves only once some earlier row has moved, so a block pinned against row 1 stays put.
        /// For example, with the selection 1, 2, 4, rows 1 and 2 stay and row 4 moves to 3.
        /// </summary>
        public void MoveUpSelection()
        {
            int[] selectedIndexes = Selection.GetSelectionRegion().GetRowsIndex();
            bool moveNext = false;
            int lastIndex = 0;
            for (int i = 0; i < selectedIndexes.Length; i++)
            {
                var index = selectedIndexes[i];
                if (index == lastIndex + 1)
                {
                    if (moveNext)
                    {
                        MoveUpOneRow(index);
                    }
                }
                else
                {
                    MoveUpOneRow(index);
                    moveNext = true;
                }
                lastIndex = index;
            }
        }

        /// <summary>
        /// Swaps the row with the one above, and swaps their selection states so selection travels
        /// with the rows. Focus goes to the Source cell of whichever row ends up selected. Row 1
        /// never moves above the header.
        /// </summary>
        private void MoveUpOneRow(int rowIndex)
        {
            if (rowIndex > 1 && rowIndex < RowsCount)
            {
                bool selBelow = Selection.IsSelectedRow(rowIndex);
                bool selAbove = Selection.IsSelectedRow(rowIndex - 1);
                Rows.Move(rowIndex, rowIndex - 1);
                Selection.SelectRow(rowIndex, selAbove);
                if (selAbove)
                {
                    Selection.Focus(new Position(rowIndex, Source.Index), false);
                }
                Selection.SelectRow(rowIndex - 1, selBelow);
                if (selBelow)
                {
                    Selection.Focus(new Position(rowIndex - 1, Source.Index), false);
                }
            }
        }

        /// <summary>
        /// Mirrors MoveUpSelection from the bottom. lastIndex starts at RowsCount, so a block that
        /// reaches the last row stays put.
        /// </summary>
        public void MoveDownSelection()
        {
            int[] selectedIndexes = Selection.GetSelectionRegion().GetRowsIndex();
            bool moveNext = false;
            int lastIndex = RowsCount;
            for (int i = selectedIndexes.Length - 1; i >= 0; i--)
            {
                var index = selectedIndexes[i];
                if (index == lastIndex - 1)
                {
                    if (moveNext)
                    {
                        MoveDownOneRow(index);
                    }
                }
                else
                {
                    MoveDownOneRow(index);
                    moveNext = true;
                }
                lastIndex = index;
            }
        }

        /// <summary>
        /// Swaps the row with the one below, also swapping their selection states. The last row and
        /// the header row are left alone.
        /// </summary>
        private void MoveDownOneRow(int rowIndex)
        {
            if (rowIndex < RowsCount - 1 && rowIndex >= 1)
            {
                bool selBelow = Selection.IsSelectedRow(rowIndex);
                bool selAbove = Selection.IsSelectedRow(rowIndex + 1);
                Selection.SelectRow(rowIndex, selAbove);
                if (selAbove)
                {
                    Selection.Focus(new Position(rowIndex, Source.Index), false);
                }
                Selection.SelectRow(rowIndex + 1, selBelow);
                if (selBelow)
                {
                    Selection.Focus(new Position(rowIndex + 1, Source.Index), false);
                }
                Rows.Move(rowIndex, rowIndex + 1);
            }
        }
        #endregion

        #endregion

        #region Override

        /// <summary>
        /// Button positions are recomputed on every paint of an empty grid, so they stay centered
        /// as the grid is resized.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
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

        #region Handle

        private void EnableControllers(bool enabled)
        {
            KeyProcessor.Enabled = enabled;
        }

        /// <summary>
        /// Only columns with Width 0, which are Source and Destination, get an auto-size mode, so
        /// fixed columns keep their widths.
        /// </summary>
        private void EnableAutoSize(bool enabled)
        {
            AutoSize = enabled;
            AutoStretchColumnsToFitWidth = enabled;
            var mode = enabled ? AutoSizeMode.EnableAutoSize | AutoSizeMode.EnableStretch : AutoSizeMode.None;
            foreach (SellanexGridColumnInfo col in Columns)
            {
                if (col.Width == 0)
                {
                    col.AutoSizeMode = mode;
                }
            }
        }

        #region KeyController
        /// <summary>
        /// Delete removes the whole selection if the focused row is in it, otherwise just that row,
        /// then renumbers the ids. Ctrl+A selects all, but only without Shift or Alt. While
        /// disabled, keys skip even the base handling.
        /// </summary>
        private class KeyController : ControllerBase
        {
            public KeyController()
            {
                Enabled = true;
            }

            public override void OnKeyDown(CellContext sender, KeyEventArgs e)
            {
                if (!Enabled) return;
                base.OnKeyDown(sender, e);
                SellanexGrid grid = (SellanexGrid)sender.Grid;
                if (e.KeyCode == Keys.Delete)
                {
                    int row = sender.Position.Row;
                    if (grid.Selection.IsSelectedRow(row))
                    {
                        grid.RemoveSelection();
                    }
                    else
                    {
                        grid.RemoveRow(row);
                    }
                    grid.UpdateColumn(grid.Id);
                }
                else if (e.KeyCode == Keys.A && e.Control && !e.Shift && !e.Alt)
                {
                    grid.SelectAll();
                }
            }
        }
        #endregion

        #region ErrorController
        /// <summary>
        /// Clicking an error status cell shows the exception that RemoveLoadingCircle stored in the
        /// cell's Tag.
        /// </summary>
        private class ErrorController : SourceGrid.Cells.Controllers.Button
        {
            public override void OnClick(CellContext sender, EventArgs e)
            {
                base.OnClick(sender, e);
                Cell cell = (Cell)sender.Cell;
                var error = (SellanexException)cell.Tag;
                Helper.ShowError(error);
            }
        }
        #endregion

        #endregion

        #region Event

        /// <summary>
        /// AddItem calls this with null arguments, so the handler must not read them. Page updates
        /// run only on selection-sensitive pages while the main window is not busy.
        /// </summary>
        private void SelectionSelectionChanged(object sender, RangeRegionChangedEventArgs e)
        {
            UpdateSelectionRelatedMembers();
            Global.MainWindow.UpdateMoveGroup();
            if (Global.CurrentPage.SelectionSensitive && !Global.MainWindow.IsBusy)
            {
                Global.CurrentPage.UpdatePage();
            }
        }

        /// <summary>
        /// After sorting, ids are rewritten from each row's new position.
        /// </summary>
        protected override void OnSortedRangeRows(SortRangeRowsEventArgs e)
        {
            base.OnSortedRangeRows(e);
            for (int i = 1; i < RowsCount; i++)
            {
                Id.Update(i);
            }
        }
        #endregion

        #region Load & Add & Remove Item
        /// <summary>
        /// Sets up the single fixed header row and fixed id column, registers the key controller,
        /// and creates headers with each column's visibility. AddItem appends item rows after this
        /// header row.
        /// </summary>
        public void Load()
        {

            RowsCount = 1;
            FixedRows = 1;
            FixedColumns = 1;
            Controller.AddController(KeyProcessor);

            foreach (SellanexGridColumnInfo col in Columns)
            {
                CreateColumnHeader(col);
                col.Visible = IsColumnVisible(col);
            }
            JustifyCells();
            Selection.EnableMultiSelection = true;
            Selection.SelectionChanged += SelectionSelectionChanged;
        }

        /// <summary>
        /// Returns false if the file is missing, if the current page rejects it, or if the page
        /// disallows duplicates and the path is already listed, compared case-insensitively in the
        /// current culture. Otherwise it appends a row with height 28, matching JustifyCells, and
        /// runs each column's create callback in column order.
        /// </summary>
        public bool AddItem(string item)
        {
            if (!ZlpIOHelper.FileExists(item))
            {
                return false;
            }

            var currentPage = Global.CurrentPage;
            if (!currentPage.IsValidItem(item))
            {
                return false;                
            }            

            var oldRowsCount = RowsCount;

            if (!currentPage.AllowRedundancy)
            {
                for (int i = 1; i < RowsCount; i++)
                {
                    var source = (string) Source.GetValueAt(i);

                    if (source.Equals(item, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return false;
                    }
                }
            }

            //initialize Row and Cells          
            Rows.Insert(oldRowsCount);
            Rows[oldRowsCount].Height = 28;

            foreach (SellanexGridColumnInfo col in Columns)
            {
                //自动初始化
                col.Create(item);
            }
            SelectionSelectionChanged(null, null);
            return true;
        }

        /// <summary>
        /// A null array adds nothing. Rejected items are skipped without notice, and widths are
        /// recomputed once at the end.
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
        #endregion

        #region Loading Circle
        /// <summary>
        /// Clears the status text and links a spinner over the cell. In parallel mode only that
        /// cell is refreshed; otherwise the selection moves to this row alone and takes focus.
        /// </summary>
        public void AddLoadingCircle(int row)
        {
            var circle = CreateLoadingCircle();
            var cell = Status[row];
            cell.Value = string.Empty;
            var pos = new Position(row, Status.Index);
            var value = new LinkedControlValue(circle, pos);
            LinkedControls.Add(value);
            this.ArrangeLinkedControls();
            if (Global.CurrentPage.IsParallel)
            {
                Status.Update(row);
            }
            else
            {
                Selection.ResetSelection(false);
                Selection.SelectRow(row, true);
                Selection.FocusRow(row);
            }
        }

        /// <summary>
        /// Removes the spinner at the item's index and writes the final status. An error also
        /// stores the exception in Tag and attaches the shared ErrorController, once per cell.
        /// </summary>
        public void RemoveLoadingCircle(ProcessItemEventArgs e)
        {
            var index = e.Index;
            LinkedControls.RemoveByPosition(index, Status.Index);
            var cell = Status[e.Index];
            cell.Value = e.Status.ToString();
            Status.Update(index);
            if (e.Status == ItemStatus.Error)
            {
                cell.Tag = e.Exception;
                var c = cell.FindController(typeof (SellanexGrid.ErrorController));
                if (c == null)
                {
                    cell.AddController(ErrorProcessor);
                }
            }
        }
        #endregion

        #endregion
    }
}
