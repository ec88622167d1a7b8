using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Cells.Editors;
using SourceGrid.Cells.Views;
using SourceGrid.Cells.Controllers;
using DevAge.Drawing;
using Point = System.Drawing.Point;
using AutoSizeMode = SourceGrid.AutoSizeMode;
using ColumnHeader = SourceGrid.Cells.ColumnHeader;

namespace BatchPDFPro
{
    partial class SellanexGridBase<T> : Grid
    {
        #region Column methods

        protected SellanexGridColumnInfo CreateColumn(int width, string name, string description, SellanexGridColumn<T>.ColumnCreator<T> creator, SellanexGridColumn<T>.ColumnUpdator updator, bool sortable)
        {
            SellanexGridColumnInfo colInfo = new SellanexGridColumnInfo(this, creator, updator);
            colInfo.Width = width;
            // A width of zero or less leaves the automatic sizing mode unchanged.
            if (width > 0)
                colInfo.AutoSizeMode = AutoSizeMode.None;
            colInfo.MaximalWidth = MaxSellanexColumnWidth;
            colInfo.MinimalWidth = MinSellanexColumnWidth;
            colInfo.Name = name;
            colInfo.Description = description;
            colInfo.Sortable = sortable;
            return colInfo;
        }

        protected SellanexGridColumnInfo CreateColumn(int width, string name, string description, SellanexGridColumn<T>.ColumnCreator<T> creator, SellanexGridColumn<T>.ColumnUpdator updator)
        {
            // Columns are sortable unless stated otherwise.
            return CreateColumn(width, name, description, creator, updator, true);
        }

        protected void CreateColumnHeader(SellanexGridColumnInfo colInfo)
        {
            ColumnHeader colHeader = CreateColumnHeader(colInfo.Name, colInfo.Description, colInfo.Sortable);
            colInfo[0] = colHeader;
        }

        protected virtual void InitializeColumns()
        {
        }
        #endregion
        #region Rows
                
        protected int[] SelectedRowsIndex
        {
            get
            {
                return Selection.GetSelectionRegion().GetRowsIndex();
            }
        }

        public bool SelectionExists
        {
            get
            {
                return SelectedRowsIndex.Length > 0;
            }
        }

        protected bool AllSelected
        {
            get
            {
                // Row 0 is the header, so all items are selected when the selection covers
                // RowsCount - 1 rows.
                return SelectedRowsIndex.Length == RowsCount - 1;
            }
        }

        public bool HasItems
        {
            get 
            {
                return RowsCount > 1;
            }
        }

        public bool SingleSelected
        {
            get
            {
                return SelectedRowsIndex.Length == 1;
            }
        }

        public int SingleSelectedRowId
        {
            get
            {
                // With no single selection, a grid holding exactly one item row still yields that
                // row, 1. Otherwise -1 means no single row.
                if (SingleSelected)
                    return SelectedRowsIndex[0];
                else if (RowsCount == 2)
                    return 1;
                else
                    return -1;
            }
        }

        #endregion

        #region Constructor

        protected SellanexGridBase()
        {
            GridFont = new System.Drawing.Font("Arial", 9);
            EditorFont = new System.Drawing.Font("Arial", 13);

            // This virtual call runs before derived constructor bodies, so overrides cannot rely
            // on fields those bodies set. The fonts are already assigned.
            InitializeColumns();
        }

        #endregion

        /// <summary>
        /// The judge gets the original row index, but the remover gets the current one, because
        /// each removal shifts later rows up by one. Example: removing original rows 2 and 4 calls
        /// the remover with 2, then 3.
        /// </summary>
        public void RemoveRows(RowJudge judge, RowRemover remover)
        {
            // The count is taken once, before any removal, so the loop covers every original item
            // row.
            int numRows = RowsCount;
            int removedCount = 0;
            for (int i = 1; i < numRows; i++)
            {
                int adjustedRowId = i - removedCount;
                if (judge(i, removedCount, numRows))
                {
                    remover(adjustedRowId);
                    removedCount++;
                }
            }
        }

        public virtual void RemoveSelection()
        {
            if (!SelectionExists)
                return;

            int[] rows = SelectedRowsIndex;
            int removedCount = 0;
            // Each removal shifts the remaining rows up by one, so the number already removed is
            // subtracted. Example: selected rows 2 and 5 are removed as 2, then 4.
            foreach (int i in rows)
            {
                int adjustedRowId = i - removedCount;
                Rows.Remove(adjustedRowId);
                removedCount++;
            }
            Selection.ResetSelection(false);
        }

        protected void SelectAll()
        {
            // Selects item rows 1 to RowsCount - 1 in column 1 only, which is enough for
            // GetRowsIndex to report every item row.
            Position pos1 = new Position(1, 1);
            Position pos2 = new Position(RowsCount - 1, 1);
            Range groupRange = new Range(pos1, pos2);
            Selection.SelectRange(groupRange, true);
        }

        public virtual void RemoveAll()
        {
            // Shrinking to one row keeps the header row and all columns.
            Redim(1, ColumnsCount);
        }


        public class SellanexGridColumnInfo : SellanexGridColumn<T>
        {
            public SellanexGridColumnInfo(Grid grid, SellanexGridColumn<T>.ColumnCreator<T> creator, SellanexGridColumn<T>.ColumnUpdator updator)
                : base(grid, creator, updator)
            {
                // Constructing the column appends it, so creation order sets column order.
                grid.Columns.Insert(grid.Columns.Count, this);
            }
        }
   }


    public partial class SellanexGridColumn<ItemType> : SourceGrid.GridColumn
    {
        #region local variables

        readonly ColumnCreator<ItemType> _creator;
        readonly ColumnUpdator _updator;

        #endregion

        #region Local properties

        private Grid Owner
        {
            get
            {
                return (Grid)Grid;
            }
        }

        #endregion

        public Cell this[int row]
        {
            get
            {
                return (Cell)Owner[row, Index];
            }
            set
            {
                Owner[row, Index] = value;
            }
        }

        #region constructor

        protected SellanexGridColumn(Grid grid, ColumnCreator<ItemType> creator, ColumnUpdator updator)
            : base(grid)
        {
            _creator = creator;
            _updator = updator;
        }	

        #endregion
        #region Update, Create

        public bool Update(int row)
        {
            // A missing updator counts as success.
            return _updator == null || _updator(row);
        }

        public void Create(ItemType item)
        {
            if (_creator != null)
                _creator(item);
        }

        #endregion

        #region column data accesss

        public object GetValueAt(int row)
        {
            // Row 0 is the header and negative rows are invalid, so both yield null, as does an
            // empty cell.
            if (row <= 0)
                return null;

            Cell cell = this[row];
            return cell != null ? cell.Value : null;
        }

        public void SetValueAt(int row, object value)
        {
            // Writes to the header or to empty cells are ignored without error.
            if (row <= 0 || this[row] == null)
                return;

            this[row].Value = value;
        }

        public bool ExistsAt(int row)
        {
            return this[row] != null;
        }

        #endregion
    }
}
