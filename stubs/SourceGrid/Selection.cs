// Stands in for SourceGrid's row selection: the set of selected rows, the focused (active) cell and the
// SelectionChanged event.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SourceGrid.Selection
{
    public class RowSelection
    {
        private readonly SortedSet<int> rows = new SortedSet<int>();
        private int anchorRow = -1;

        internal RowSelection(Grid grid)
        {
            Grid = grid;
            ActivePosition = Position.Empty;
        }

        public event RangeRegionChangedEventHandler SelectionChanged;

        public Grid Grid { get; }
        public Position ActivePosition { get; private set; }
        public bool EnableMultiSelection { get; set; }

        public RangeRegion GetSelectionRegion()
        {
            return new RangeRegion(rows.ToArray());
        }

        public bool IsSelectedRow(int row)
        {
            return rows.Contains(row);
        }

        public void SelectRow(int row, bool select)
        {
            if (row < 0 || row >= Grid.RowsCount)
                return;
            if (select && !EnableMultiSelection)
                rows.Clear();
            if (select)
                rows.Add(row);
            else
                rows.Remove(row);
            OnChanged();
        }

        public void SelectRange(Range range, bool select)
        {
            int first = Math.Max(0, Math.Min(range.Start.Row, range.End.Row));
            int last = Math.Min(Grid.RowsCount - 1, Math.Max(range.Start.Row, range.End.Row));
            for (int row = first; row <= last; row++)
            {
                if (select)
                    rows.Add(row);
                else
                    rows.Remove(row);
            }
            OnChanged();
        }

        public void ResetSelection(bool maintainFocus)
        {
            rows.Clear();
            if (!maintainFocus)
                ActivePosition = Position.Empty;
            OnChanged();
        }

        /// <summary>
        /// Makes the cell the active one and scrolls it into view; resetSelection also makes its
        /// row the only selected one.
        /// </summary>
        public void Focus(Position position, bool resetSelection)
        {
            ActivePosition = position;
            anchorRow = position.Row;
            if (resetSelection)
            {
                rows.Clear();
                rows.Add(position.Row);
            }
            Grid.ShowCell(position);
            OnChanged();
        }

        public void FocusRow(int row)
        {
            int column = ActivePosition.Column >= 0 ? ActivePosition.Column : Grid.FixedColumns;
            Focus(new Position(row, Math.Min(column, Grid.ColumnsCount - 1)), false);
        }

        /// <summary>
        /// A click or an arrow key on a row: alone it selects just that row, with Ctrl it toggles
        /// the row and with Shift it selects the rows from the last focused one.
        /// </summary>
        internal void SelectByUser(Position position, bool toggle, bool extend)
        {
            if (!EnableMultiSelection)
                toggle = extend = false;
            if (extend && anchorRow >= 0)
            {
                rows.Clear();
                for (int row = Math.Min(anchorRow, position.Row); row <= Math.Max(anchorRow, position.Row); row++)
                    rows.Add(row);
            }
            else if (toggle)
            {
                if (!rows.Remove(position.Row))
                    rows.Add(position.Row);
                anchorRow = position.Row;
            }
            else
            {
                rows.Clear();
                rows.Add(position.Row);
                anchorRow = position.Row;
            }
            ActivePosition = position;
            Grid.ShowCell(position);
            OnChanged();
        }

        internal void RowsInserted(int index)
        {
            Shift(r => r >= index ? r + 1 : r);
        }

        internal void RowRemoved(int index)
        {
            rows.Remove(index);
            if (ActivePosition.Row == index)
                ActivePosition = Position.Empty;
            Shift(r => r > index ? r - 1 : r);
        }

        /// <summary>
        /// Renumbers the selected and active rows after rows were inserted, removed or sorted.
        /// </summary>
        internal void Shift(Func<int, int> map)
        {
            var moved = rows.Select(map).ToList();
            rows.Clear();
            rows.UnionWith(moved);
            if (ActivePosition != Position.Empty)
                ActivePosition = new Position(map(ActivePosition.Row), ActivePosition.Column);
            if (anchorRow >= 0)
                anchorRow = map(anchorRow);
        }

        internal void OnChanged()
        {
            Grid.Invalidate();
            SelectionChanged?.Invoke(this, new RangeRegionChangedEventArgs());
        }
    }

    public class RangeRegion
    {
        private readonly int[] rows;

        internal RangeRegion(int[] rows)
        {
            this.rows = rows;
        }

        /// <summary>
        /// The selected rows in ascending order.
        /// </summary>
        public int[] GetRowsIndex()
        {
            return (int[])rows.Clone();
        }
    }
}
