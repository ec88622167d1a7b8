// Stands in for SourceGrid's cells (plain cells and the column, row and corner headers), the view that
// sets how a cell is drawn, and the controllers that get a cell's key, mouse and click events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevAge.Drawing;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;
using SourceGrid.Cells.Views;

namespace SourceGrid.Cells
{
    public class Cell
    {
        private object value;
        private readonly List<ControllerBase> controllers = new List<ControllerBase>();

        public Cell(object value)
        {
            this.value = value;
            View = new ViewBase();
        }

        public object Value
        {
            get { return value; }
            set
            {
                this.value = value;
                Grid?.Invalidate();
            }
        }

        public object Tag { get; set; }
        public ViewBase View { get; set; }
        public EditorBase Editor { get; set; }
        public string ToolTipText { get; set; }

        /// <summary>
        /// The grid the cell is in, null while it is in none.
        /// </summary>
        public Grid Grid { get; private set; }

        internal RowInfo Row { get; private set; }
        internal GridColumn Column { get; private set; }

        internal Position Position
        {
            get { return Grid == null ? Position.Empty : new Position(Row.Index, Column.Index); }
        }

        internal IEnumerable<ControllerBase> Controllers
        {
            get { return controllers; }
        }

        public void AddController(ControllerBase controller)
        {
            if (!controllers.Contains(controller))
                controllers.Add(controller);
        }

        public ControllerBase FindController(Type type)
        {
            return controllers.FirstOrDefault(type.IsInstanceOfType);
        }

        internal void Attach(Grid grid, RowInfo row, GridColumn column)
        {
            Grid = grid;
            Row = row;
            Column = column;
        }

        internal void Detach()
        {
            Grid = null;
            Row = null;
            Column = null;
        }

        internal virtual void Draw(Graphics g, Rectangle rect, Font font, bool selected)
        {
            Color back = selected ? SystemColors.Highlight : SystemColors.Window;
            Color fore = selected ? SystemColors.HighlightText : SystemColors.WindowText;
            using (var brush = new SolidBrush(back))
                g.FillRectangle(brush, rect);
            g.DrawRectangle(SystemPens.ControlLight, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
            DrawText(g, rect, font, fore, TextFormatFlags.Left);
        }

        protected void DrawText(Graphics g, Rectangle rect, Font font, Color color, TextFormatFlags align)
        {
            var text = Convert.ToString(value);
            rect.Inflate(-3, 0);
            TextRenderer.DrawText(g, text, font, rect, color,
                align | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
        }
    }

    /// <summary>
    /// A header cell: a button-like cell.
    /// </summary>
    public class Header : Cell
    {
        public Header(object value)
            : base(value)
        {
        }

        internal override void Draw(Graphics g, Rectangle rect, Font font, bool selected)
        {
            g.FillRectangle(SystemBrushes.Control, rect);
            g.DrawRectangle(SystemPens.ControlDark, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
            DrawText(g, rect, font, SystemColors.ControlText, TextFormatFlags.HorizontalCenter);
        }
    }

    public class RowHeader : Header
    {
        public RowHeader(object value)
            : base(value)
        {
        }
    }

    /// <summary>
    /// The header of a column. A click on it sorts the rows below it by this column (see Sort).
    /// </summary>
    public class ColumnHeader : Header
    {
        public ColumnHeader(object value)
            : base(value)
        {
            AutomaticSortEnabled = true;
        }

        /// <summary>
        /// Compares two cells of the column; null compares their values.
        /// </summary>
        public IComparer SortComparer { get; set; }
        public bool AutomaticSortEnabled { get; set; }
        public HeaderSortStyle SortStyle { get; internal set; }

        public void Sort(bool ascending)
        {
            if (Grid != null)
                Grid.SortRows(Column.Index, ascending, SortComparer);
        }

        internal override void Draw(Graphics g, Rectangle rect, Font font, bool selected)
        {
            base.Draw(g, rect, font, selected);
            if (SortStyle == HeaderSortStyle.None || rect.Width < 20)
                return;
            int x = rect.Right - 12;
            int y = rect.Top + rect.Height / 2;
            var arrow = SortStyle == HeaderSortStyle.Ascending
                ? new[] { new Point(x, y + 2), new Point(x + 8, y + 2), new Point(x + 4, y - 3) }
                : new[] { new Point(x, y - 2), new Point(x + 8, y - 2), new Point(x + 4, y + 3) };
            g.FillPolygon(SystemBrushes.ControlDarkDark, arrow);
        }
    }
}

namespace SourceGrid.Cells.Views
{
    /// <summary>
    /// How a cell is drawn; a null font means the grid's font.
    /// </summary>
    public class ViewBase
    {
        public Font Font { get; set; }
    }
}

namespace SourceGrid.Cells.Controllers
{
    /// <summary>
    /// Gets the events of the cells it is added to (or of all cells, when added to the grid's
    /// Controller). A disabled controller gets none.
    /// </summary>
    public class ControllerBase
    {
        public ControllerBase()
        {
            Enabled = true;
            MouseHoverDelay = SystemInformation.MouseHoverTime;
        }

        public bool Enabled { get; set; }

        /// <summary>
        /// How long, in milliseconds, the mouse rests on a cell before it counts as hovering.
        /// </summary>
        public int MouseHoverDelay { get; set; }

        public virtual void OnKeyDown(CellContext sender, KeyEventArgs e)
        {
        }

        public virtual void OnMouseEnter(CellContext sender, EventArgs e)
        {
        }

        public virtual void OnMouseLeave(CellContext sender, EventArgs e)
        {
        }

        public virtual void OnClick(CellContext sender, EventArgs e)
        {
        }
    }

    /// <summary>
    /// Makes a cell act as a button: a hand cursor over it, and the space key clicks it too.
    /// </summary>
    public class Button : ControllerBase
    {
        public override void OnKeyDown(CellContext sender, KeyEventArgs e)
        {
            base.OnKeyDown(sender, e);
            if (e.KeyCode == Keys.Space)
            {
                OnClick(sender, EventArgs.Empty);
                e.Handled = true;
            }
        }

        public override void OnMouseEnter(CellContext sender, EventArgs e)
        {
            base.OnMouseEnter(sender, e);
            sender.Grid.Cursor = Cursors.Hand;
        }

        public override void OnMouseLeave(CellContext sender, EventArgs e)
        {
            base.OnMouseLeave(sender, e);
            sender.Grid.Cursor = Cursors.Default;
        }
    }
}
