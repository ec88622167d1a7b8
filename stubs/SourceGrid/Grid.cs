// Stands in for SourceGrid's Grid: a WinForms control that draws a table of cells (the first FixedRows
// rows stay on top as headers), selects rows with the mouse and the arrow keys, sorts rows from a column
// header, opens cell editors, hands key, mouse and click events to controllers and keeps controls linked
// over cells.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevAge.Drawing;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;
using ColumnHeader = SourceGrid.Cells.ColumnHeader;

namespace SourceGrid
{
    public class Grid : ScrollableControl
    {
        private readonly ToolTip toolTip = new ToolTip();
        private Position hoverPosition = Position.Empty;
        private Position mouseDownPosition = Position.Empty;
        private EditorBase activeEditor;
        private bool autoSize = true;
        private BorderStyle borderStyle;

        public Grid()
        {
            Rows = new RowInfoCollection(this);
            Columns = new ColumnInfoCollection(this);
            Selection = new global::SourceGrid.Selection.RowSelection(this);
            Controller = new ControllerContainer();
            LinkedControls = new LinkedControlsList(this);
            EnableSort = true;
            SetStyle(ControlStyles.Selectable | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            TabStop = true;
            AutoScroll = true;
            BackColor = SystemColors.Window;
        }

        public BorderStyle BorderStyle
        {
            get { return borderStyle; }
            set
            {
                borderStyle = value;
                if (IsHandleCreated)
                    RecreateHandle();
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                const int WS_BORDER = 0x00800000;
                const int WS_EX_CLIENTEDGE = 0x00000200;
                var cp = base.CreateParams;
                if (borderStyle == BorderStyle.FixedSingle)
                    cp.Style |= WS_BORDER;
                else if (borderStyle == BorderStyle.Fixed3D)
                    cp.ExStyle |= WS_EX_CLIENTEDGE;
                return cp;
            }
        }

        public RowInfoCollection Rows { get; }
        public ColumnInfoCollection Columns { get; }
        public global::SourceGrid.Selection.RowSelection Selection { get; }
        public ControllerContainer Controller { get; }
        public LinkedControlsList LinkedControls { get; }
        public int FixedRows { get; set; }
        public int FixedColumns { get; set; }
        public bool EnableSort { get; set; }
        public bool AutoStretchColumnsToFitWidth { get; set; }
        public CellOptimizeMode OptimizeMode { get; set; }
        public GridSelectionMode SelectionMode { get; set; }

        /// <summary>
        /// Shown over cells that have no tool tip of their own.
        /// </summary>
        public string ToolTipText { get; set; }

        /// <summary>
        /// Whether AutoSizeCells sizes the cells to their content. It does not size the control.
        /// </summary>
        public override bool AutoSize
        {
            get { return autoSize; }
            set { autoSize = value; }
        }

        public int RowsCount
        {
            get { return Rows.Count; }
            set { Rows.SetCount(value); }
        }

        public int ColumnsCount
        {
            get { return Columns.Count; }
            set { Columns.SetCount(value); }
        }

        internal int DefaultRowHeight
        {
            get { return Font.Height + 6; }
        }

        public Cell this[int row, int column]
        {
            get
            {
                if (row < 0 || row >= RowsCount || column < 0 || column >= ColumnsCount)
                    return null;
                return Rows[row].Cells[column];
            }
            set
            {
                var rowInfo = Rows[row];
                rowInfo.Cells[column]?.Detach();
                rowInfo.Cells[column] = value;
                value?.Attach(this, rowInfo, Columns[column]);
                Invalidate();
            }
        }

        public void Redim(int rows, int columns)
        {
            ColumnsCount = columns;
            RowsCount = rows;
        }

        #region Layout

        /// <summary>
        /// Sets the columns that allow it to the width of their content and the rows to the height
        /// of their fonts, then stretches the columns to the control's width if that is wanted.
        /// </summary>
        public void AutoSizeCells()
        {
            if (AutoSize)
            {
                using (var g = CreateGraphics())
                {
                    foreach (var column in Columns.Where(c => (c.AutoSizeMode & global::SourceGrid.AutoSizeMode.EnableAutoSize) != 0))
                    {
                        int width = column.MinimalWidth;
                        foreach (var row in Rows)
                        {
                            var cell = row.Cells[column.Index];
                            if (cell != null)
                                width = Math.Max(width, TextRenderer.MeasureText(g, Convert.ToString(cell.Value), CellFont(cell)).Width + 16);
                        }
                        column.Width = Math.Min(width, column.MaximalWidth);
                    }
                }
                foreach (var row in Rows)
                    row.Height = row.Cells.Where(c => c != null).Select(c => CellFont(c).Height + 6).DefaultIfEmpty(DefaultRowHeight).Max();
            }
            if (AutoStretchColumnsToFitWidth)
                StretchColumns();
        }

        private void StretchColumns()
        {
            var visible = Columns.Where(c => c.Visible).ToList();
            var stretchable = visible.Where(c => (c.AutoSizeMode & global::SourceGrid.AutoSizeMode.EnableStretch) != 0).ToList();
            int extra = ClientSize.Width - visible.Sum(c => c.Width);
            if (extra <= 0 || stretchable.Count == 0)
                return;
            foreach (var column in stretchable)
                column.Width += extra / stretchable.Count;
        }

        /// <summary>
        /// Places the linked controls over their cells.
        /// </summary>
        public void ArrangeLinkedControls()
        {
            foreach (var linked in LinkedControls)
            {
                var pos = linked.Position;
                bool shown = pos.Row < RowsCount && pos.Column < ColumnsCount && Columns[pos.Column].Visible;
                if (shown)
                    linked.Control.Bounds = GetCellRectangle(pos);
                linked.Control.Visible = shown;
            }
        }

        internal void LayoutChanged()
        {
            AutoScrollMinSize = new Size(Columns.Where(c => c.Visible).Sum(c => c.Width), Rows.Sum(r => r.Height));
            ArrangeLinkedControls();
            Invalidate();
        }

        private int FixedHeight
        {
            get { return Rows.Take(FixedRows).Sum(r => r.Height); }
        }

        /// <summary>
        /// The cell's place in client coordinates. Header rows do not scroll vertically.
        /// </summary>
        internal Rectangle GetCellRectangle(Position pos)
        {
            int x = AutoScrollPosition.X;
            for (int c = 0; c < pos.Column; c++)
            {
                if (Columns[c].Visible)
                    x += Columns[c].Width;
            }
            int y = pos.Row < FixedRows ? 0 : AutoScrollPosition.Y;
            for (int r = 0; r < pos.Row; r++)
                y += Rows[r].Height;
            return new Rectangle(x, y, Columns[pos.Column].Width, Rows[pos.Row].Height);
        }

        private Position PositionAt(Point point)
        {
            int row = -1;
            int y = 0;
            for (int r = 0; r < RowsCount; r++)
            {
                if (r == FixedRows)
                {
                    if (point.Y < y)
                        break;
                    y += AutoScrollPosition.Y;
                }
                if (point.Y >= y && point.Y < y + Rows[r].Height)
                {
                    row = r;
                    break;
                }
                y += Rows[r].Height;
            }
            int x = AutoScrollPosition.X;
            for (int c = 0; c < ColumnsCount && row >= 0; c++)
            {
                if (!Columns[c].Visible)
                    continue;
                if (point.X >= x && point.X < x + Columns[c].Width)
                    return new Position(row, c);
                x += Columns[c].Width;
            }
            return Position.Empty;
        }

        /// <summary>
        /// Scrolls so that the cell's row is visible below the header rows.
        /// </summary>
        internal void ShowCell(Position pos)
        {
            if (pos.Row < FixedRows || pos.Row >= RowsCount)
                return;
            var rect = GetCellRectangle(pos);
            int scrollY = -AutoScrollPosition.Y;
            if (rect.Top < FixedHeight)
                scrollY -= FixedHeight - rect.Top;
            else if (rect.Bottom > ClientSize.Height)
                scrollY += rect.Bottom - ClientSize.Height;
            AutoScrollPosition = new Point(-AutoScrollPosition.X, scrollY);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (AutoStretchColumnsToFitWidth)
                StretchColumns();
            Invalidate();
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            ArrangeLinkedControls();
            Invalidate();
        }

        #endregion

        #region Painting

        private Font CellFont(Cell cell)
        {
            return cell.View?.Font ?? Font;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int fixedHeight = FixedHeight;
            for (int r = FixedRows; r < RowsCount; r++)
                PaintRow(e.Graphics, r, fixedHeight);
            for (int r = 0; r < Math.Min(FixedRows, RowsCount); r++)
                PaintRow(e.Graphics, r, 0);
        }

        private void PaintRow(Graphics g, int row, int top)
        {
            bool selected = Selection.IsSelectedRow(row);
            for (int c = 0; c < ColumnsCount; c++)
            {
                if (!Columns[c].Visible)
                    continue;
                var rect = GetCellRectangle(new Position(row, c));
                if (rect.Bottom <= top || rect.Top >= ClientSize.Height || rect.Right <= 0 || rect.Left >= ClientSize.Width)
                    continue;
                var cell = Rows[row].Cells[c];
                if (cell != null)
                    cell.Draw(g, rect, CellFont(cell), selected);
                else if (selected)
                    g.FillRectangle(SystemBrushes.Highlight, rect);
                if (Selection.ActivePosition.Row == row && Selection.ActivePosition.Column == c && Focused)
                    ControlPaint.DrawFocusRectangle(g, rect);
            }
        }

        #endregion

        #region Sorting

        /// <summary>
        /// Sorts the rows below the header rows by the cells of a column, with the comparer given
        /// (it gets two cells) or else by the cells' values. Equal rows keep their order, and the
        /// selection moves with the rows and SelectionChanged tells of it.
        /// </summary>
        internal void SortRows(int column, bool ascending, IComparer comparer)
        {
            EndEdit();
            IComparer cellComparer = comparer ?? new CellValueComparer();
            var order = Enumerable.Range(FixedRows, Math.Max(0, RowsCount - FixedRows)).ToList();
            var sorted = ascending
                ? order.OrderBy(r => Rows[r].Cells[column], new ComparerAdapter(cellComparer)).ToList()
                : order.OrderByDescending(r => Rows[r].Cells[column], new ComparerAdapter(cellComparer)).ToList();
            var newIndex = new Dictionary<int, int>();
            for (int i = 0; i < sorted.Count; i++)
                newIndex[sorted[i]] = FixedRows + i;
            var rows = sorted.Select(r => Rows[r]).ToList();
            Rows.List.RemoveRange(FixedRows, rows.Count);
            Rows.List.InsertRange(FixedRows, rows);
            Selection.Shift(r => newIndex.ContainsKey(r) ? newIndex[r] : r);

            for (int r = 0; r < FixedRows; r++)
            {
                foreach (var header in Rows[r].Cells.OfType<ColumnHeader>())
                    header.SortStyle = HeaderSortStyle.None;
            }
            if (this[0, column] is ColumnHeader sortedHeader)
                sortedHeader.SortStyle = ascending ? HeaderSortStyle.Ascending : HeaderSortStyle.Descending;

            OnSortedRangeRows(new SortRangeRowsEventArgs());
            LayoutChanged();
            Selection.OnChanged();
        }

        protected virtual void OnSortedRangeRows(SortRangeRowsEventArgs e)
        {
        }

        private class ComparerAdapter : IComparer<Cell>
        {
            private readonly IComparer comparer;

            public ComparerAdapter(IComparer comparer)
            {
                this.comparer = comparer;
            }

            public int Compare(Cell x, Cell y)
            {
                return comparer.Compare(x, y);
            }
        }

        private class CellValueComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                var a = (x as Cell)?.Value;
                var b = (y as Cell)?.Value;
                if (a == null || b == null)
                    return (a == null ? 0 : 1) - (b == null ? 0 : 1);
                if (a.GetType() == b.GetType() && a is IComparable)
                    return ((IComparable)a).CompareTo(b);
                return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCultureIgnoreCase);
            }
        }

        #endregion

        #region Editing

        internal void StartEdit(Position pos)
        {
            var cell = this[pos.Row, pos.Column];
            if (cell == null || cell.Editor == null || !Columns[pos.Column].Visible)
                return;
            if (activeEditor != null && activeEditor.EditCell == cell)
                return;
            EndEdit();
            if (activeEditor != null)
                return;
            ShowCell(pos);
            activeEditor = cell.Editor;
            activeEditor.BeginEdit(cell, GetCellRectangle(pos));
        }

        private void EndEdit()
        {
            activeEditor?.EndEdit(true);
            if (activeEditor?.EditCell == null)
                activeEditor = null;
        }

        /// <summary>
        /// Ends an edit of a cell in a row that is about to be removed or moved, without saving it.
        /// </summary>
        internal void EndEditAt(int row)
        {
            var cell = activeEditor?.EditCell;
            if (cell != null && cell.Row == Rows[row])
                activeEditor.EndEdit(false);
        }

        private bool StartsEdit(Cell cell, EditableMode mode)
        {
            return cell != null && cell.Editor != null && (cell.Editor.EditableMode & mode) != 0;
        }

        #endregion

        #region Controllers, mouse and keys

        private IEnumerable<ControllerBase> ControllersOf(Position pos)
        {
            var cell = this[pos.Row, pos.Column];
            var controllers = cell == null ? Controller : cell.Controllers.Concat(Controller);
            return controllers.Where(c => c.Enabled).ToList();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            mouseDownPosition = PositionAt(e.Location);
            if (e.Button != MouseButtons.Left || mouseDownPosition == Position.Empty || mouseDownPosition.Row < FixedRows)
                return;
            Selection.SelectByUser(mouseDownPosition, (ModifierKeys & Keys.Control) != 0, (ModifierKeys & Keys.Shift) != 0);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            var pos = PositionAt(e.Location);
            if (e.Button != MouseButtons.Left || pos == Position.Empty || pos != mouseDownPosition)
                return;
            var cell = this[pos.Row, pos.Column];
            var header = cell as ColumnHeader;
            if (header != null && EnableSort && header.AutomaticSortEnabled)
                header.Sort(header.SortStyle != HeaderSortStyle.Ascending);
            var context = new CellContext(this, pos);
            foreach (var controller in ControllersOf(pos))
                controller.OnClick(context, EventArgs.Empty);
            if (ModifierKeys == Keys.None && StartsEdit(this[pos.Row, pos.Column], EditableMode.SingleClick | EditableMode.Focus))
                StartEdit(pos);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            var pos = PositionAt(e.Location);
            if (pos != Position.Empty && StartsEdit(this[pos.Row, pos.Column], EditableMode.DoubleClick))
                StartEdit(pos);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            SetHoverPosition(PositionAt(e.Location));
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            SetHoverPosition(Position.Empty);
        }

        private void SetHoverPosition(Position pos)
        {
            if (pos == hoverPosition)
                return;
            if (this[hoverPosition.Row, hoverPosition.Column] != null)
            {
                var context = new CellContext(this, hoverPosition);
                foreach (var controller in ControllersOf(hoverPosition))
                    controller.OnMouseLeave(context, EventArgs.Empty);
            }
            hoverPosition = pos;
            var cell = this[pos.Row, pos.Column];
            toolTip.SetToolTip(this, cell?.ToolTipText ?? ToolTipText);
            if (cell != null)
            {
                var context = new CellContext(this, pos);
                foreach (var controller in ControllersOf(pos))
                    controller.OnMouseEnter(context, EventArgs.Empty);
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.Home:
                case Keys.End:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Keys go to the controllers of the active cell; the arrow, page, Home and End keys then
        /// move the focus over the rows (with Shift they select the rows passed).
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            var active = Selection.ActivePosition;
            if (e.Handled || active == Position.Empty || active.Row >= RowsCount)
                return;
            var context = new CellContext(this, active);
            foreach (var controller in ControllersOf(active))
            {
                controller.OnKeyDown(context, e);
                if (e.Handled)
                    return;
            }
            active = Selection.ActivePosition;
            if (active == Position.Empty || RowsCount <= FixedRows)
                return;
            int page = Math.Max(1, (ClientSize.Height - FixedHeight) / Math.Max(1, DefaultRowHeight));
            int row = active.Row;
            switch (e.KeyCode)
            {
                case Keys.Up: row--; break;
                case Keys.Down: row++; break;
                case Keys.PageUp: row -= page; break;
                case Keys.PageDown: row += page; break;
                case Keys.Home: row = FixedRows; break;
                case Keys.End: row = RowsCount - 1; break;
                default: return;
            }
            row = Math.Max(FixedRows, Math.Min(RowsCount - 1, row));
            Selection.SelectByUser(new Position(row, active.Column), false, e.Shift);
            e.Handled = true;
        }

        #endregion
    }
}
