using System.Drawing;
using SourceGrid;
using ColumnHeader = SourceGrid.Cells.ColumnHeader;

namespace BatchPDFPro
{
    partial class SellanexGridBase<T>
    {
        #region Row removal delegates

        /// <summary>
        /// Tells whether the row (its original index) is to be removed.
        /// </summary>
        public delegate bool RowJudge(int row, int removedCount, int rowsCount);

        /// <summary>
        /// Removes the row at the given (current) index.
        /// </summary>
        public delegate void RowRemover(int row);

        #endregion

        #region Fonts & sizes

        // The bounds that autosizing keeps a column's width within.
        protected const int MinSellanexColumnWidth = 40;
        protected const int MaxSellanexColumnWidth = 1000;

        // The room kept free beside the columns (the width of a vertical scroll bar) and between
        // the licensing buttons.
        protected const int GapBetweenButtons = 20;

        protected Font GridFont;
        protected Font EditorFont;

        #endregion

        #region Columns

        public SellanexGridColumnInfo Id { get; protected set; }
        public SellanexGridColumnInfo Source { get; protected set; }
        public SellanexGridColumnInfo Destination { get; protected set; }
        public SellanexGridColumnInfo Start { get; protected set; }
        public SellanexGridColumnInfo End { get; protected set; }
        public SellanexGridColumnInfo Status { get; protected set; }

        /// <summary>
        /// A column whose cells are created and updated by another column's handlers.
        /// </summary>
        protected SellanexGridColumnInfo CreateColumn(int width, string name, string description)
        {
            return CreateColumn(width, name, description, null, null);
        }

        protected ColumnHeader CreateColumnHeader(string name, string description, bool sortable)
        {
            ColumnHeader header = new ColumnHeader(name);
            header.View.Font = GridFont;
            header.ToolTipText = description;
            header.AutomaticSortEnabled = sortable;
            return header;
        }

        #endregion
    }

    public partial class SellanexGridColumn<ItemType>
    {
        /// <summary>
        /// Creates the column's cell in the row just added for the item.
        /// </summary>
        public delegate void ColumnCreator<T>(T item);

        /// <summary>
        /// Updates the column's cell in a row; false means the row was removed.
        /// </summary>
        public delegate bool ColumnUpdator(int row);

        public string Name { get; set; }
        public string Description { get; set; }
        public bool Sortable { get; set; }
    }
}
