// Stands in for SourceGrid's row and column objects and their collections, the list of controls linked
// to cells and the grid-wide controller list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;

namespace SourceGrid
{
    public class RowInfo
    {
        private int height;

        internal readonly List<Cell> Cells = new List<Cell>();

        internal RowInfo(Grid grid, int height)
        {
            Grid = grid;
            this.height = height;
        }

        public Grid Grid { get; }

        public int Index
        {
            get { return Grid.Rows.IndexOf(this); }
        }

        public int Height
        {
            get { return height; }
            set
            {
                height = Math.Max(1, value);
                Grid.LayoutChanged();
            }
        }
    }

    public class GridColumn
    {
        private int width = 80;
        private bool visible = true;

        public GridColumn(Grid grid)
        {
            Grid = grid;
            AutoSizeMode = AutoSizeMode.Default;
            MinimalWidth = 10;
            MaximalWidth = int.MaxValue;
        }

        public Grid Grid { get; }
        public AutoSizeMode AutoSizeMode { get; set; }
        public int MinimalWidth { get; set; }
        public int MaximalWidth { get; set; }

        public int Index
        {
            get { return Grid.Columns.IndexOf(this); }
        }

        public int Width
        {
            get { return width; }
            set
            {
                width = Math.Max(0, value);
                Grid.LayoutChanged();
            }
        }

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                Grid.LayoutChanged();
            }
        }
    }

    public class RowInfoCollection : IEnumerable<RowInfo>
    {
        private readonly Grid grid;
        internal readonly List<RowInfo> List = new List<RowInfo>();

        internal RowInfoCollection(Grid grid)
        {
            this.grid = grid;
        }

        /// <summary>
        /// Raised before rows are removed, while their cells can still be read.
        /// </summary>
        public event IndexRangeEventHandler RowsRemoving;

        public int Count
        {
            get { return List.Count; }
        }

        public RowInfo this[int index]
        {
            get { return List[index]; }
        }

        public int IndexOf(RowInfo row)
        {
            return List.IndexOf(row);
        }

        public void Insert(int index)
        {
            var row = new RowInfo(grid, grid.DefaultRowHeight);
            for (int i = 0; i < grid.Columns.Count; i++)
                row.Cells.Add(null);
            List.Insert(index, row);
            grid.Selection.RowsInserted(index);
            grid.LayoutChanged();
        }

        public void Remove(int index)
        {
            RowsRemoving?.Invoke(this, new IndexRangeEventArgs(index, 1));
            grid.EndEditAt(index);
            foreach (var cell in List[index].Cells.Where(c => c != null))
                cell.Detach();
            List.RemoveAt(index);
            grid.Selection.RowRemoved(index);
            grid.LinkedControls.RowRemoved(index);
            grid.LayoutChanged();
        }

        /// <summary>
        /// Moves a row; the selection stays with the row numbers, not with the moved row.
        /// </summary>
        public void Move(int from, int to)
        {
            grid.EndEditAt(from);
            var row = List[from];
            List.RemoveAt(from);
            List.Insert(to, row);
            grid.LayoutChanged();
        }

        internal void SetCount(int count)
        {
            while (List.Count > count)
                Remove(List.Count - 1);
            while (List.Count < count)
                Insert(List.Count);
        }

        public IEnumerator<RowInfo> GetEnumerator()
        {
            return List.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ColumnInfoCollection : IEnumerable<GridColumn>
    {
        private readonly Grid grid;
        private readonly List<GridColumn> list = new List<GridColumn>();

        internal ColumnInfoCollection(Grid grid)
        {
            this.grid = grid;
        }

        public int Count
        {
            get { return list.Count; }
        }

        public GridColumn this[int index]
        {
            get { return list[index]; }
        }

        public int IndexOf(GridColumn column)
        {
            return list.IndexOf(column);
        }

        public void Insert(int index, GridColumn column)
        {
            list.Insert(index, column);
            foreach (var row in grid.Rows)
                row.Cells.Insert(index, null);
            grid.LayoutChanged();
        }

        internal void RemoveAt(int index)
        {
            list.RemoveAt(index);
            foreach (var row in grid.Rows)
            {
                row.Cells[index]?.Detach();
                row.Cells.RemoveAt(index);
            }
            grid.LayoutChanged();
        }

        internal void SetCount(int count)
        {
            while (list.Count > count)
                RemoveAt(list.Count - 1);
            while (list.Count < count)
                Insert(list.Count, new GridColumn(grid));
        }

        public IEnumerator<GridColumn> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Controls shown over cells. Adding one puts it on the grid; removing it takes it off and
    /// disposes it.
    /// </summary>
    public class LinkedControlsList : IEnumerable<LinkedControlValue>
    {
        private readonly Grid grid;
        private readonly List<LinkedControlValue> list = new List<LinkedControlValue>();

        internal LinkedControlsList(Grid grid)
        {
            this.grid = grid;
        }

        public void Add(LinkedControlValue value)
        {
            list.Add(value);
            grid.Controls.Add(value.Control);
        }

        public void RemoveByPosition(int row, int column)
        {
            foreach (var value in list.Where(v => v.Position.Row == row && v.Position.Column == column).ToList())
                Remove(value);
        }

        private void Remove(LinkedControlValue value)
        {
            list.Remove(value);
            grid.Controls.Remove(value.Control);
            value.Control.Dispose();
        }

        internal void RowRemoved(int row)
        {
            foreach (var value in list.Where(v => v.Position.Row == row).ToList())
                Remove(value);
        }

        public IEnumerator<LinkedControlValue> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Controllers that get the events of every cell of the grid.
    /// </summary>
    public class ControllerContainer : IEnumerable<ControllerBase>
    {
        private readonly List<ControllerBase> list = new List<ControllerBase>();

        public void AddController(ControllerBase controller)
        {
            if (!list.Contains(controller))
                list.Add(controller);
        }

        public IEnumerator<ControllerBase> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
