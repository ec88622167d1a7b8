/*
 * Provides the command bar above the action clip grid: an edit button, a sort drop-down, a remove
 * drop-down and a search box. It tracks a grid position through a CellContext, which
 * ActionClipsGridSelection_SelectionChanged or the CellContext setter supplies; the grid, cell and
 * row properties all read from that context. Sort menu items carry an IComparer in Tag and remove
 * menu items carry a RowJudge in Tag, so one click handler serves each group. A remove click takes
 * a snapshot of the selected rows, passes the judge and the range-checked RemoveRow callback to
 * the grid's RemoveRows, then resets the selection.
 */
using System;
using System.Windows.Forms;
using SourceGrid;
using SourceGrid.Cells;
using BatchPDFPro.Utilities;
using BatchPDFPro.Properties;
using BatchPDFPro.SellanexGrid;
using DevAge.Drawing;
using SourceGrid.Selection;
using System.Collections;

namespace BatchPDFPro.ActionClipsManager.ActionClipsGrid
{
    internal partial class ActionClipsGrid
    {
        internal partial class ActionClipOperationToolStrip : ToolStrip
        {
            #region ActionClip & Cell

            /// <summary>
            /// Read from the stored cell context, so every member that reaches the grid depends on
            /// that context having been set first.
            /// </summary>
            protected ActionClipsGrid ActionClipsGrid
            {
                get
                {
                    return (ActionClipsGrid)_cellContext.Grid;
                }
            }

            protected Cell Cell
            {
                get
                {
                    return (Cell)_cellContext.Cell;
                }
            }

            protected SellanexActionClip CurrentActionClip
            {
                get
                {
                    // Every clip cell carries its SellanexActionClip in Tag, so the clip is read
                    // back from there.
                    return (SellanexActionClip)Cell.Tag;
                }
            }

            #endregion

            #region Row Information

            /// <summary>
            /// Row of the active position captured in the cell context; the before and after remove
            /// judges compare rows against it.
            /// </summary>
            protected int CurrentRowIndex
            {
                get
                {
                    return _cellContext.Position.Row;
                }
            }

            protected int RowsCount
            {
                get
                {
                    return ActionClipsGrid.RowsCount;
                }
            }

            #endregion

            /// <summary>
            /// Used by ActionClipsGrid.ShowActionClips when the column header has no comparer yet.
            /// </summary>
            public static IComparer DefaultComparer { get { return ByNameComparer; } }

            public CellContext CellContext
            {
                set
                {
                    _cellContext = value;
                }

                get
                {
                    return _cellContext;
                }
            }

            #region Search Events

            /// <summary>
            /// Subscriptions go straight to the search box's TextChanged, so handlers run on each
            /// text change, including when Reset clears non-empty text.
            /// </summary>
            public event EventHandler Searching
            {
                add
                {
                    _searchToolStripTextBox.TextBox.TextChanged += value;
                }

                remove
                {
                    _searchToolStripTextBox.TextBox.TextChanged -= value;
                }
            }

            public string SearchText { get { return _searchToolStripTextBox.Text; } }

            #endregion

            #region Initialize Components

            public ActionClipOperationToolStrip()
            {
                InitializeComponent();
            }

            private void InitializeComponent()
            {
                _editToolStripButton = new System.Windows.Forms.ToolStripButton();
                _sortToolStripDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
                _sortByNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                _sortByTimeModifiedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                _removeToolStripDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
                _removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                _invertRemoveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                _removeActionClipsBeforeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                _removeActionClipsAfterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                _removeAllActionClipsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                _searchLabel = new System.Windows.Forms.ToolStripLabel();
                _searchToolStripTextBox = new BatchPDFPro.Controls.CueToolStripTextBox();
                Items.AddRange(new System.Windows.Forms.ToolStripItem[] { _editToolStripButton, _sortToolStripDropDownButton, _removeToolStripDropDownButton, _searchLabel, _searchToolStripTextBox });

                _editToolStripButton.Click += new EventHandler(EditToolStripButton_Click);
                _editToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                _editToolStripButton.Image = Resources.EditActionClip;
                _editToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
                _editToolStripButton.Name = "_editToolStripButton";
                _editToolStripButton.Size = new System.Drawing.Size(23, 22);
                _editToolStripButton.Text = Resources.ActionClips_Edit;

                _sortToolStripDropDownButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                _sortToolStripDropDownButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { _sortByNameToolStripMenuItem, _sortByTimeModifiedToolStripMenuItem });
                _sortToolStripDropDownButton.Image = Resources.SortActionClips;
                _sortToolStripDropDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;
                _sortToolStripDropDownButton.Name = "_sortToolStripDropDownButton";
                _sortToolStripDropDownButton.Size = new System.Drawing.Size(29, 22);
                _sortToolStripDropDownButton.Text = Resources.ActionClips_Sort;

                _sortByNameToolStripMenuItem.Checked = false;
                _sortByNameToolStripMenuItem.Click += new EventHandler(SortMenuItem_Click);
                _sortByNameToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
                _sortByNameToolStripMenuItem.Name = "_sortByNameToolStripMenuItem";
                _sortByNameToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
                _sortByNameToolStripMenuItem.Tag = ByNameComparer;
                _sortByNameToolStripMenuItem.Text = Resources.ActionClips_SortByName;

                _sortByTimeModifiedToolStripMenuItem.Checked = true;
                _sortByTimeModifiedToolStripMenuItem.Click += new EventHandler(SortMenuItem_Click);
                _sortByTimeModifiedToolStripMenuItem.Name = "_sortByTimeModifiedToolStripMenuItem";
                _sortByTimeModifiedToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
                _sortByTimeModifiedToolStripMenuItem.Tag = ByTimeModifiedComparer;
                _sortByTimeModifiedToolStripMenuItem.Text = Resources.ActionClips_SortByTimeModified;

                _removeToolStripDropDownButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                _removeToolStripDropDownButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { _removeToolStripMenuItem, _invertRemoveToolStripMenuItem, _removeActionClipsBeforeToolStripMenuItem, _removeActionClipsAfterToolStripMenuItem, _removeAllActionClipsToolStripMenuItem });
                _removeToolStripDropDownButton.Image = Resources.Remove16;
                _removeToolStripDropDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;
                _removeToolStripDropDownButton.Name = "removeToolStripButton";
                _removeToolStripDropDownButton.Size = new System.Drawing.Size(23, 22);
                _removeToolStripDropDownButton.Text = Resources.ActionClips_Remove;

                _removeToolStripMenuItem.Click += new EventHandler(RemoveToolStripButton_Click);
                _removeToolStripMenuItem.Name = "_removeToolStripMenuItem";
                _removeToolStripMenuItem.Size = new System.Drawing.Size(23, 22);
                _removeToolStripMenuItem.Tag = new RowJudge(RemoveJudge);
                _removeToolStripMenuItem.Text = Resources.ActionClips_RemoveSelection;

                _invertRemoveToolStripMenuItem.Click += new EventHandler(RemoveToolStripButton_Click);
                _invertRemoveToolStripMenuItem.Name = "_invertRemoveToolStripMenuItem";
                _invertRemoveToolStripMenuItem.Size = new System.Drawing.Size(23, 22);
                _invertRemoveToolStripMenuItem.Tag = new RowJudge(InvertRemoveJudge);
                _invertRemoveToolStripMenuItem.Text = Resources.ActionClips_RemoveOtherClips;


                _removeActionClipsBeforeToolStripMenuItem.Click += new EventHandler(RemoveToolStripButton_Click);
                _removeActionClipsBeforeToolStripMenuItem.Name = "_removeActionClipsBeforeToolStripMenuItem";
                _removeActionClipsBeforeToolStripMenuItem.Size = new System.Drawing.Size(23, 22);
                _removeActionClipsBeforeToolStripMenuItem.Tag = new RowJudge(RemoveActionClipsBeforeJudge);
                _removeActionClipsBeforeToolStripMenuItem.Text = Resources.ActionClips_RemoveBeforeSelection;


                _removeActionClipsAfterToolStripMenuItem.Click += new EventHandler(RemoveToolStripButton_Click);
                _removeActionClipsAfterToolStripMenuItem.Name = "_removeActionClipsAfterToolStripMenuItem";
                _removeActionClipsAfterToolStripMenuItem.Size = new System.Drawing.Size(23, 22);
                _removeActionClipsAfterToolStripMenuItem.Tag = new RowJudge(RemoveActionClipsAfterJudge);
                _removeActionClipsAfterToolStripMenuItem.Text = Resources.ActionClips_RemoveAfterSelection;

                _removeAllActionClipsToolStripMenuItem.Click += new EventHandler(RemoveToolStripButton_Click);
                _removeAllActionClipsToolStripMenuItem.Name = "_removeAllActionClipsToolStripMenuItem";
                _removeAllActionClipsToolStripMenuItem.Size = new System.Drawing.Size(23, 22);
                _removeAllActionClipsToolStripMenuItem.Tag = new RowJudge(RemoveAllActionClipsJudge);
                _removeAllActionClipsToolStripMenuItem.Text = Resources.ActionClips_RemoveAll;

                _searchLabel.DisplayStyle = ToolStripItemDisplayStyle.Image;
                _searchLabel.Image = Resources.Search;

                _searchToolStripTextBox.Width = 80;
                _searchToolStripTextBox.CueText = Resources.ActionClips_Search;
            }

            #endregion

            /// <summary>
            /// Restores the default state: the time-modified item is checked, the search text is
            /// cleared, and the time-modified sort is applied to the grid.
            /// </summary>
            public void Reset()
            {
                _sortByNameToolStripMenuItem.Checked = false;
                _sortByTimeModifiedToolStripMenuItem.Checked = true;
                _searchToolStripTextBox.Clear();

                // Calling the click handler directly reuses its comparer and direction logic; it
                // also rechecks the sort items itself.
                SortMenuItem_Click(_sortByTimeModifiedToolStripMenuItem, new EventArgs());
            }

            /// <summary>
            /// Recomputes which commands are enabled from the grid's active position, its selected
            /// rows and whether it has items.
            /// </summary>
            public void UpdateToolStripButtons()
            {
                bool activePositionValid = ActionClipsGrid.Selection.ActivePosition != Position.Empty;

                //Edit
                _editToolStripButton.Enabled = activePositionValid;

                //Remove
                int[] selectedRowsIndex = ActionClipsGrid.SelectedRowsIndex;

                bool selected = selectedRowsIndex.Length > 0;
                _removeToolStripMenuItem.Enabled = selected;
                _invertRemoveToolStripMenuItem.Enabled = selected;

                _removeActionClipsBeforeToolStripMenuItem.Enabled = selected;

                _removeActionClipsAfterToolStripMenuItem.Enabled = selected;

                // Row 0 is the header, so nothing lies before a selection that starts at row 1,
                // and nothing lies after one that ends at RowsCount - 1. The first and last array
                // elements are taken as the ends. Example: a header plus four clips gives
                // RowsCount 5; selecting rows 1 and 2 disables Before and enables After, since 2 <
                // 4.
                if (selected)
                {
                    int firstSelectedRowIndex = selectedRowsIndex[0];
                    _removeActionClipsBeforeToolStripMenuItem.Enabled = firstSelectedRowIndex > 1;

                    int lastSelectedRowIndex = selectedRowsIndex[selectedRowsIndex.Length - 1];
                    _removeActionClipsAfterToolStripMenuItem.Enabled = lastSelectedRowIndex < RowsCount - 1;
                }

                _sortToolStripDropDownButton.Enabled = ActionClipsGrid.HasItems;

                _removeAllActionClipsToolStripMenuItem.Enabled = ActionClipsGrid.HasItems;

                _searchToolStripTextBox.Enabled = true;
            }

            #region Command

            #region Remove

            /// <summary>
            /// RemoveRow is passed as the callback so that each deletion goes through its range
            /// check.
            /// </summary>
            private void RemoveRows(RowJudge judge)
            {
                ActionClipsGrid.RemoveRows(judge, RemoveRow);
            }

            /// <summary>
            /// Ignores the header row and any index past the current row count before deleting the
            /// clip and its row through the grid.
            /// </summary>
            private void RemoveRow(int rowIndex)
            {
                if (rowIndex < 1 || rowIndex >= ActionClipsGrid.RowsCount)
                {
                    return;
                }

                ActionClipsGrid.RemoveRow(rowIndex);
            }

            #endregion

            /// <summary>
            /// Starts editing the cell at the stored context, which for clip cells uses the shared
            /// name editor.
            /// </summary>
            private void EditToolStripButton_Click(object sender, EventArgs e)
            {
                _cellContext.StartEdit();
            }

            /// <summary>
            /// Applies the comparer stored in the clicked item's Tag to the single column header,
            /// then sorts.
            /// </summary>
            private void SortMenuItem_Click(object sender, EventArgs e)
            {
                ToolStripMenuItem selectedMenuItem = (ToolStripMenuItem)sender;

                #region Remember Check Status

                // Leaves exactly one sort item checked: the one that raised the click.
                foreach (ToolStripMenuItem item in _sortToolStripDropDownButton.DropDown.Items)
                {
                    item.Checked = sender == item;
                }

                #endregion

                IComparer comparer = (IComparer)selectedMenuItem.Tag;

                SourceGrid.Cells.ColumnHeader columnHeader = (SourceGrid.Cells.ColumnHeader)ActionClipsGrid.Id[0];

                // The default flag passed to Sort is false for the time-modified comparer and true
                // for any other comparer.
                bool descending = !Object.Equals(comparer, ByTimeModifiedComparer);

                // When the header already uses this comparer, the flag follows the header's
                // current SortStyle instead: Ascending gives false, while None or Descending gives
                // true. Example: if the header is sorted by name with style Ascending, choosing By
                // Name again passes false.
                if (Object.Equals(columnHeader.SortComparer, comparer))
                {
                    switch (columnHeader.SortStyle)
                    {
                        case HeaderSortStyle.Ascending:
                            descending = false;
                            break;
                        case HeaderSortStyle.None:
                        case HeaderSortStyle.Descending:
                            descending = true;
                            break;
                    }
                }

                columnHeader.SortComparer = comparer;

                columnHeader.Sort(descending);
            }

            /// <summary>
            /// Shared by every remove menu item; the item's Tag selects which RowJudge decides the
            /// rows.
            /// </summary>
            private void RemoveToolStripButton_Click(object sender, EventArgs e)
            {
                RowJudge judge = (RowJudge)((ToolStripMenuItem)sender).Tag;

                // The snapshot is taken before any row is removed, because RemoveJudge and
                // InvertRemoveJudge look rows up in it.
                _selectedRowsIndex = ActionClipsGrid.SelectedRowsIndex;

                RemoveRows(judge);

                ActionClipsGrid.Selection.ResetSelection(false);
            }

            /// <summary>
            /// True when the row is in the snapshot of selected rows.
            /// </summary>
            private bool RemoveJudge(int row, int removedRowsCnt, int rowsCnt)
            {
                return Array.IndexOf(_selectedRowsIndex, row) != -1;
            }

            /// <summary>
            /// The complement of RemoveJudge: true for rows that are not in the snapshot.
            /// </summary>
            private bool InvertRemoveJudge(int row, int removedRowsCnt, int rowsCnt)
            {
                return Array.IndexOf(_selectedRowsIndex, row) == -1;
            }

            /// <summary>
            /// Compares against the active row from the cell context, not against the selected-rows
            /// snapshot.
            /// </summary>
            private bool RemoveActionClipsBeforeJudge(int row, int removedRowsCnt, int rowsCnt)
            {
                return row < CurrentRowIndex;
            }

            private bool RemoveActionClipsAfterJudge(int row, int removedRowsCnt, int rowsCnt)
            {
                return row > CurrentRowIndex;
            }

            private static bool RemoveAllActionClipsJudge(int row, int removedRowsCnt, int rowsCnt)
            {
                return true;
            }

            #endregion

            #region Event Response

            /// <summary>
            /// Rebuilds the cell context from the selection's grid and active position, so that
            /// edit and the before and after removals act on the current row. The sender must be a
            /// RowSelection.
            /// </summary>
            public void ActionClipsGridSelection_SelectionChanged(object sender, RangeRegionChangedEventArgs e)
            {
                RowSelection rowSelection = (RowSelection)sender;
                _cellContext = new CellContext(rowSelection.Grid, rowSelection.ActivePosition);

                UpdateToolStripButtons();
            }

            public void HideDropDown()
            {
                _sortToolStripDropDownButton.HideDropDown();
                _removeToolStripDropDownButton.HideDropDown();
            }


            #endregion

            /// <summary>
            /// Creates the two comparers once; the menu item Tags and DefaultComparer hand out
            /// these same instances, and SortMenuItem_Click compares against them.
            /// </summary>
            static ActionClipOperationToolStrip()
            {
                ByNameComparer = new ActionClipsGridRowByNameComparer();
                ByTimeModifiedComparer = new ActionClipsGridRowByTimeModifiedComparer();
            }
        }
    }
}
