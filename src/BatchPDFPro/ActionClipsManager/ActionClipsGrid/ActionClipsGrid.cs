/*
 * Shows action clips for the current page in a single-column grid whose cells carry their
 * SellanexActionClip in Tag. The clips come from a list that is filled lazily from the clips
 * folder. Load sets up the fixed header row and row selection, and LoadActionClips and Search then
 * rebuild the data rows, sort them and select the first. All cells share one name editor, one
 * hover controller and one key controller, created in the constructor. Removing a row deletes the
 * clip, drops it from the list and removes the grid row.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;
using BatchPDFPro.SellanexGrid;
using SourceGrid;
using ZetaLongPaths;
using System.Linq;

namespace BatchPDFPro.ActionClipsManager.ActionClipsGrid
{
    using Utilities;

    [ToolboxItem(true)]
    internal partial class ActionClipsGrid : SellanexGridBase<SellanexActionClip>
    {
        #region Grid Columns

        #region Grid Initialization

        protected override void InitializeColumns()
        {
            Id = CreateColumn(530, Properties.Resources.ActionClipIdColumnName, Properties.Resources.ActionClipIdColumnDescription, new SellanexGridColumn<SellanexActionClip>.ColumnCreator<SellanexActionClip>(CreateIDColumn), (SellanexGridColumn<SellanexActionClip>.ColumnUpdator)null);
        }

        protected void InitializeControllersAndEditors()
        {
            // One editor instance serves every name cell; the mode set here replaces the editor's
            // own Focus-only setting.
            nameCellEditor = new ActionClipNameEditor() { UseCellViewProperties = false };
            nameCellEditor.Control.Font = EditorFont;
            nameCellEditor.EditableMode = EditableMode.Focus | EditableMode.DoubleClick;

            hoverPreviewController = new HoverPreviewController();
            keyController = new KeyController();
        }

        #endregion

        #endregion

        #region Operation

        public List<SellanexActionClip> ActionClipsList
        {
            get
            {
                // The list is assigned before FindActionClips runs, because FindActionClips adds
                // through this same property and would otherwise re-enter this branch without end.
                if (actionClipsList == null)
                {
                    actionClipsList = new List<SellanexActionClip>();
                    FindActionClips();
                }

                return actionClipsList;
            }
        }

        public ActionClipsGrid()
        {
            InitializeControllersAndEditors();
        }

        #region Load

        public void Load()
        {
            // Row 0 becomes the fixed header; elsewhere in this class data rows start at index 1.
            RowsCount = 1;
            FixedRows = 1;

            foreach (SellanexGridColumnInfo info in Columns)
            {
                CreateColumnHeader(info);
            }

            Id.AutoSizeMode = AutoSizeMode.None;
            SelectionMode = GridSelectionMode.Row;
            Selection.EnableMultiSelection = true;
        }

        public void LoadActionClips()
        {
            ShowActionClips(ActionClipsList);
        }

        private void ShowActionClips(List<SellanexActionClip> actionClips)
        {
            // Reduces the grid to the header row before the rows are added again.
            Redim(1, ColumnsCount);

            foreach (SellanexActionClip actionClip in actionClips)
            {
                // Clips on other pages stay in the list but get no row.
                if (actionClip.Page == Global.CurrentPage)
                {
                    AddActionClipRow(actionClip);
                }
            }

            #region Set Default Sort Style

            {
                ColumnHeader columnHeader = (ColumnHeader)Id[0];
                // Keeps whatever comparer the sort menu last set, and falls back to by-name on the
                // first display.
                columnHeader.SortComparer = columnHeader.SortComparer ?? ActionClipOperationToolStrip.DefaultComparer;
                columnHeader.Sort(true);
            }

            #endregion

            #region Select First

            // A RowsCount above 1 means at least one data row exists.
            if (RowsCount > 1)
            {
                Selection.SelectRow(1, true);
                Selection.FocusRow(1);
            }

            #endregion
        }

        #endregion

        #endregion

        #region Data

        #region Retrieve

        private void FindActionClips()
        {
            string folder = SellanexActionClip.ActionClipsDir;
            // Files beyond the first 100 in FileInfoComparer order are deleted from disk, not just
            // skipped. Example: 120 files load 100 clips and delete 20 files.
            int max = 100;

            ZlpFileInfo[] fileInfos = Helper.FindFilesInDirectory(folder, SellanexActionClip.ActionClipFormat).ToArray();
            Array.Sort(fileInfos, new FileInfoComparer());

            int cnt = 0;

            foreach (ZlpFileInfo fileInfo in fileInfos)
            {
                cnt++;
                if (cnt <= max)
                {
                    SellanexActionClip actionClip = new SellanexActionClip()
                    {
                        FullName = fileInfo.FullName
                    };

                    ActionClipsList.Add(actionClip);
                }
                else
                {
                    Helper.DeleteFile(fileInfo.FullName);
                }
            }
        }

        #endregion

        #region Add

        public void AddActionClip(SellanexActionClip actionClip)
        {
            ActionClipsList.Add(actionClip);
        }

        protected void AddActionClipRow(SellanexActionClip actionClip)
        {
            // The new row is appended at index RowsCount, which becomes RowsCount - 1 after the
            // insert, and that is the slot CreateIDColumn writes. Example: with RowsCount 3, row 3
            // is inserted, RowsCount becomes 4, and Id[3] receives the cell.
            int rowIndex = RowsCount;

            Rows.Insert(rowIndex);
            Rows[rowIndex].Height = 28;

            foreach (SellanexGridColumnInfo info in Columns)
            {
                info.Create(actionClip);
            }
        }
        #endregion

        #region Create Cell

        protected Cell CreateActionClipCell(SellanexActionClip actionClip, string text, string toolTipText, EditorBase editor)
        {
            Cell cell = new Cell(text);
            cell.View.Font = GridFont;
            // Tag is how hover import, the name editor, the tool strip and the row lookups find
            // the clip behind a cell.
            cell.Tag = actionClip;
            cell.ToolTipText = toolTipText;
            cell.AddController(hoverPreviewController);
            cell.AddController(keyController);
            cell.Editor = editor;

            return cell;
        }

        protected Cell CreateActionClipNameCell(SellanexActionClip actionClip)
        {
            return CreateActionClipCell(actionClip, actionClip.Name, actionClip.Name, nameCellEditor);
        }

        #endregion

        #region Create Column

        protected void CreateIDColumn(SellanexActionClip actionClip)
        {
            Id[RowsCount - 1] = CreateActionClipNameCell(actionClip);
        }

        #endregion

        #region Remove

        #region ActionClips

        #region Retrieve Row Information

        public int GetActionClipRowIndex(SellanexActionClip actionClip)
        {
            // Linear scan over the data rows; returns -1 when the clip has no row, for example
            // when it belongs to another page or the search has filtered it out.
            for (int rowIndex = 1; rowIndex < Rows.Count; rowIndex++)
            {
                if (ExtractActionClipAtRow(rowIndex) == actionClip)
                {
                    return rowIndex;
                }
            }

            return -1;
        }

        protected SellanexActionClip ExtractActionClipAtRow(int rowIndex)
        {
            // Returns null for the header row or for an index past the end.
            if (rowIndex < 1 || rowIndex >= RowsCount)
            {
                return null;
            }

            return (SellanexActionClip)Id[rowIndex].Tag;
        }

        #endregion

        #region Remove Row

        /// <summary>
        /// Expects a data row index; the tool strip's RemoveRow checks that range before calling.
        /// </summary>
        protected void RemoveRow(int rowIndex)
        {
            SellanexActionClip refRange = ExtractActionClipAtRow(rowIndex);

            // Deletes the clip and then drops it from the list, so later searches and reloads no
            // longer show it, before the grid row is removed.
            refRange.Delete();

            ActionClipsList.Remove(refRange);

            Rows.Remove(rowIndex);
        }
        #endregion

        #endregion

        #endregion

        #endregion

        #region Search

        #region Search

        private bool MatchActionClip(SellanexActionClip actionClip)
        {
            // A null or empty keyword matches every clip.
            if (String.IsNullOrEmpty(searchKeyword))
            {
                return true;
            }

            // Case-insensitive substring match on the name: "inv" matches "Invoice".
            return actionClip.Name.IndexOf(searchKeyword, StringComparison.OrdinalIgnoreCase) != -1;
        }

        public void Search(string keyword)
        {
            searchKeyword = keyword;

            // Filters the loaded list; ShowActionClips then keeps only clips on the current page
            // and reapplies the sort and the first-row selection.
            List<SellanexActionClip> ret = actionClipsList.FindAll(MatchActionClip);

            ShowActionClips(ret);
        }

        #endregion

        #endregion
    }
}
