/*
 * Lists action clips, which are stored as files on disk, in a one-column grid, and offers a
 * toolbar to sort, remove and search them, an in-place editor to rename them, and controllers for
 * hover preview and keyboard use. The clip list is loaded lazily from the clips folder and capped
 * at 100 files. ShowActionClips rebuilds the rows from that list, showing only clips on
 * Global.CurrentPage. Each row's Id cell carries its clip in Tag, and the editor, the controllers,
 * the toolbar and the row helpers all read the clip back from there. Load must run before any
 * clips are shown, because ShowActionClips and the sort handler cast Id[0] to the column header
 * that Load creates.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Linq;
using System.IO;
using ZetaLongPaths;
using DevAge.Drawing;
using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;
using SourceGrid.Selection;
using NLog;
using TeltaDex.Properties;
using BatchPDFPro;
using BatchPDFPro.Utilities;

namespace TeltaDex {
    [ToolboxItem(true)]
    internal partial class ActionClipsGrid : SellanexGridBase<SellanexActionClip>{
        /// <summary>
        /// Declares the single Id column, 400 wide. CreateIDColumn is passed as the column's
        /// per-row cell builder, which AddActionClipRow later invokes through column.Create.
        /// </summary>
        protected override void InitializeColumns() {
            Id = CreateColumn(400, Resources.ActionClipIdColumnName, Resources.ActionClipIdColumnDescription, CreateIDColumn, null);
        }
        /// <summary>
        /// One editor and one instance of each controller are shared by every cell that
        /// CreateActionClipCell builds. Any per-cell state, such as the hover timer's target cell,
        /// therefore lives in these shared objects.
        /// </summary>
        protected void InitializeControllersAndEditors() {
            nameCellEditor = new ActionClipNameEditor();
            nameCellEditor.UseCellViewProperties = false;
            nameCellEditor.Control.Font = EditorFont;
            // This replaces the Focus-only mode set in ActionClipNameEditor's constructor, so a
            // double click also starts editing.
            nameCellEditor.EditableMode = EditableMode.Focus | EditableMode.DoubleClick;
            hoverPreviewController = new HoverPreviewController();
            keyController = new KeyController();
        }
        public List<SellanexActionClip> ActionClipsList {
            get {
                // The list is assigned before FindActionClips runs. FindActionClips adds through
                // this same property, so the getter then returns this list instead of scanning the
                // folder again.
                if (actionClipsList == null) {
                    actionClipsList = new List<SellanexActionClip>();
                    FindActionClips();
                }

                return actionClipsList;
            }

        }

        public ActionClipsGrid() {
            InitializeControllersAndEditors();
        }

        /// <summary>
        /// Builds only the header row 0 and keeps it fixed. Row selection mode matters because the
        /// toolbar's selection handler casts its sender to RowSelection.
        /// </summary>
        public void Load() {
            RowsCount = 1;
            FixedRows = 1;
            foreach (SellanexGridColumnInfo column in Columns) {
                CreateColumnHeader(column);
            }
            Id.AutoSizeMode = SourceGrid.AutoSizeMode.None;
            SelectionMode = GridSelectionMode.Row;
            Selection.EnableMultiSelection = true;
        }

        public void LoadActionClips() {
            ShowActionClips(ActionClipsList);
        }

        /// <summary>
        /// Redim(1, …) drops every data row but keeps the header. The list may hold clips from
        /// every page, but only clips whose Page equals Global.CurrentPage get a row. For example,
        /// if 2 of 3 clips are on the current page, RowsCount becomes 3 and row 1 is selected and
        /// focused.
        /// </summary>
        private void ShowActionClips(List<SellanexActionClip> actionClips) {
            Redim(1, ColumnsCount);
            foreach (var actionClip in actionClips) {
                if (actionClip.Page == Global.CurrentPage) {
                    AddActionClipRow(actionClip);
                }
            }

            SourceGrid.Cells.ColumnHeader columnHeader = (SourceGrid.Cells.ColumnHeader)Id[0];
            // Reuses whatever comparer the user last picked and falls back to the by-name comparer
            // when none has been set yet. Sort(true) sorts ascending.
            columnHeader.SortComparer = columnHeader.SortComparer ?? ActionClipOperationToolStrip.DefaultComparer;
            columnHeader.Sort(true);
            if (RowsCount > 1) {
                Selection.SelectRow(1, true);
                Selection.FocusRow(1);
            }
        }

        /// <summary>
        /// After sorting with FileInfoComparer, the first 100 files become clips and every later
        /// file is deleted from disk. With 103 files, files 101 to 103 are removed.
        /// </summary>
        private void FindActionClips() {
            var dir = SellanexActionClip.ActionClipsDir;
            var ActionClipCountLimit = 100;
            var files = Helper.FindFilesInDirectory(dir, SellanexActionClip.ActionClipFormat).ToArray();
            Array.Sort(files, new FileInfoComparer());
            int i = 0;
            foreach (var file in files)
            {
                ++i;
                if (i <= ActionClipCountLimit)
                {
                    var actionClip = new SellanexActionClip()
                    {
                        FullName = file.FullName
                    };
                    ActionClipsList.Add(actionClip);
                }
                else
                {
                    Helper.DeleteFile(file.FullName);
                }
            }
        }


        /// <summary>
        /// Adds the clip to the list only. No row appears until ShowActionClips runs again, and
        /// then only if the clip is on the current page.
        /// </summary>
        public void AddActionClip(SellanexActionClip actionClip) {
            ActionClipsList.Add(actionClip);
        }

        protected void AddActionClipRow(SellanexActionClip actionClip) {
            // The new row goes after the header and all existing rows. CreateIDColumn writes to
            // RowsCount - 1, which after this insert is exactly this row.
            var rowIndex = RowsCount;
            Rows.Insert(rowIndex);
            Rows[rowIndex].Height = 28;

            foreach (SellanexGridColumnInfo column in Columns) {
                column.Create(actionClip);
            }
        }

        protected Cell CreateActionClipCell(SellanexActionClip actionClip, string text, string toolTipText, EditorBase editor) {
            Cell cell = new Cell(text);
            cell.View.Font = GridFont;
            // Every later lookup of a clip reads it back from this Tag: ExtractActionClipAtRow,
            // the name editor, the hover controller and the toolbar's CurrentActionClip.
            cell.Tag = actionClip;
            cell.ToolTipText = toolTipText;
            cell.AddController(hoverPreviewController);
            cell.AddController(keyController);
            cell.Editor = editor;
            return cell;
        }

        protected Cell CreateActionClipNameCell(SellanexActionClip actionClip) {
            return CreateActionClipCell(actionClip, actionClip.Name, actionClip.Name, nameCellEditor);
        }

        protected void CreateIDColumn(SellanexActionClip actionClip) {
            Id[RowsCount - 1] = CreateActionClipNameCell(actionClip);
        }

        /// <returns>-1 if no actionClip matched</returns>
        public int GetActionClipRowIndex(SellanexActionClip actionClip) {
            // Starts at 1 to skip the header and matches with ==, so the lookup finds the row only
            // if it holds that clip.
            for (int i = 1; i < Rows.Count; ++i) {
                var currentActionClip = ExtractActionClipAtRow(i);
                if (currentActionClip == actionClip) {
                    return i;
                }
            }
            return -1;
        }

        /// <returns>null if not found</returns>
        protected SellanexActionClip ExtractActionClipAtRow(int rowIndex) {
            // Row 0 is the header, so it returns null just like an out-of-range index does,
            // instead of throwing.
            if (rowIndex < 1 || rowIndex >= RowsCount)
            {
                return null;
            }

            var cell = Id[rowIndex];
            return (SellanexActionClip)cell.Tag;
        }

        protected void RemoveRow(int rowIndex) {
            // The clip must be read before Rows.Remove, because it is found through the row's
            // cell. The clip's file is deleted and the clip is dropped from the list as well as
            // from the grid.
            var actionClip = ExtractActionClipAtRow(rowIndex);
            actionClip.Delete();
            ActionClipsList.Remove(actionClip);
            Rows.Remove(rowIndex);
        }

        private bool MatchActionClip(SellanexActionClip actionClip) {
            // A null or empty keyword matches every clip. Otherwise the match is a
            // case-insensitive substring test, so "intro" matches "My Intro Clip".
            if (string.IsNullOrEmpty(searchKeyword)) {
                return true;
            }
            return actionClip.Name.IndexOf(searchKeyword, StringComparison.OrdinalIgnoreCase) != -1;
        }

        public void Search(string keyword) {
            // The keyword is stored in a field because FindAll only accepts a one-argument
            // predicate. The matches then go through ShowActionClips, so the page filter still
            // applies.
            searchKeyword = keyword;
            var matchedActionClips = actionClipsList.FindAll(MatchActionClip);
            ShowActionClips(matchedActionClips);
        }

        #region ActionClipOperationToolBar
        internal partial class ActionClipOperationToolStrip : ToolStrip {
            /// <summary>
            /// Both comparers must exist before any instance's InitializeComponent stores them in
            /// menu item Tags. SortMenuItem_Click checks against byTimeModifiedComparer by
            /// reference, so these single instances must be reused.
            /// </summary>
            static ActionClipOperationToolStrip() {
                byNameComparer = new ActionClipsGridRowByNameComparer();
                byTimeModifiedComparer = new ActionClipsGridRowByTimeModifiedComparer();
            }

            /// <summary>
            /// This and the helper properties below all read cellContext. That field is set by
            /// ActionClipsGridSelection_SelectionChanged or by the CellContext setter, so these
            /// helpers need a selection change or an explicit assignment first.
            /// </summary>
            protected ActionClipsGrid ActionClipsGrid {
                get { return (ActionClipsGrid)cellContext.Grid; }
            }

            protected Cell Cell {
                get { return (Cell)cellContext.Cell; }
            }

            protected SellanexActionClip CurrentActionClip {
                get { return (SellanexActionClip)Cell.Tag; }
            }

            protected int CurrentRowIndex {
                get { return cellContext.Position.Row; }
            }

            protected int RowsCount {
                get { return ActionClipsGrid.RowsCount; }
            }

            public static IComparer DefaultComparer {
                get { return byNameComparer; }
            }
            public CellContext CellContext {
                get { return cellContext; }
                set { cellContext = value; }
            }
            /// <summary>
            /// Handlers attach straight to the inner text box's TextChanged, so they run on every
            /// keystroke and receive that TextBox as sender.
            /// </summary>
            public event EventHandler Searching {
                add { searchToolStripTextBox.TextBox.TextChanged += value; }
                remove { searchToolStripTextBox.TextBox.TextChanged -= value; }
            }
            public string SearchText {
                get { return searchToolStripTextBox.Text; }
            }
            public ActionClipOperationToolStrip() {
                InitializeComponent();
            }
            #region Wedopw Generating
            /// <summary>
            /// Each sort item's Tag holds its comparer, and each remove item's Tag holds a RowJudge
            /// delegate. The shared click handlers read Tag to decide what to do, so a new menu
            /// item needs only a Tag and the matching handler.
            /// </summary>
            private void InitializeComponent() {
                this.editToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.sortToolStripDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
                this.sortByNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.sortByTimeModifiedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.removeToolStripDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
                this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.invertRemoveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.removeActionClipsBeforeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.removeActionClipsAfterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.removeAllActionClipsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.searchLabel = new System.Windows.Forms.ToolStripLabel();
                this.searchToolStripTextBox = new System.Windows.Forms.CueToolStripTextBox();
                this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editToolStripButton,
            this.sortToolStripDropDownButton,
            this.removeToolStripDropDownButton,
            this.searchLabel,
            this.searchToolStripTextBox});
                // 
                // editToolStripButton
                // 
                this.editToolStripButton.Click += new System.EventHandler(this.EditToolStripButton_Click);
                this.editToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
                this.editToolStripButton.Image = global::TeltaDex.Properties.Resources.EditActionClip;
                this.editToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
                this.editToolStripButton.Name = "editToolStripButton";
                this.editToolStripButton.Size = new System.Drawing.Size(23, 22);
                this.editToolStripButton.Text = global::TeltaDex.Properties.Resources.ActionClips_Edit;
                // 
                // sortToolStripDropDownButton
                // 
                this.sortToolStripDropDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
                this.sortToolStripDropDownButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sortByNameToolStripMenuItem,
            this.sortByTimeModifiedToolStripMenuItem});
                this.sortToolStripDropDownButton.Image = global::TeltaDex.Properties.Resources.SortActionClips;
                this.sortToolStripDropDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;
                this.sortToolStripDropDownButton.Name = "sortToolStripDropDownButton";
                this.sortToolStripDropDownButton.Size = new System.Drawing.Size(29, 22);
                this.sortToolStripDropDownButton.Text = global::TeltaDex.Properties.Resources.ActionClips_Sort;
                // 
                // sortByNameToolStripMenuItem
                // 
                this.sortByNameToolStripMenuItem.Checked = false;
                this.sortByNameToolStripMenuItem.Click += new System.EventHandler(this.SortMenuItem_Click);
                this.sortByNameToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
                this.sortByNameToolStripMenuItem.Name = "sortByNameToolStripMenuItem";
                this.sortByNameToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
                this.sortByNameToolStripMenuItem.Tag = TeltaDex.ActionClipsGrid.ActionClipOperationToolStrip.byNameComparer;
                this.sortByNameToolStripMenuItem.Text = global::TeltaDex.Properties.Resources.ActionClips_SortByName;
                // 
                // sortByTimeModifiedToolStripMenuItem
                // 
                this.sortByTimeModifiedToolStripMenuItem.Checked = true;
                this.sortByTimeModifiedToolStripMenuItem.Click += new System.EventHandler(this.SortMenuItem_Click);
                this.sortByTimeModifiedToolStripMenuItem.Name = "sortByTimeModifiedToolStripMenuItem";
                this.sortByTimeModifiedToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
                this.sortByTimeModifiedToolStripMenuItem.Tag = TeltaDex.ActionClipsGrid.ActionClipOperationToolStrip.byTimeModifiedComparer;
                this.sortByTimeModifiedToolStripMenuItem.Text = global::TeltaDex.Properties.Resources.ActionClips_SortByTimeModified;
                // 
                // removeToolStripDropDownButton
                // 
                this.removeToolStripDropDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
                this.removeToolStripDropDownButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.removeToolStripMenuItem,
            this.invertRemoveToolStripMenuItem,
            this.removeActionClipsBeforeToolStripMenuItem,
            this.removeActionClipsAfterToolStripMenuItem,
            this.removeAllActionClipsToolStripMenuItem});
                this.removeToolStripDropDownButton.Image = global::TeltaDex.Properties.Resources.Remove16;
                this.removeToolStripDropDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;
                this.removeToolStripDropDownButton.Name = "removeToolStripButton";
                this.removeToolStripDropDownButton.Size = new System.Drawing.Size(23, 22);
                this.removeToolStripDropDownButton.Text = global::TeltaDex.Properties.Resources.ActionClips_Remove;
                // 
                // removeToolStripMenuItem
                // 
                this.removeToolStripMenuItem.Click += new System.EventHandler(this.RemoveToolStripButton_Click);
                this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
                this.removeToolStripMenuItem.Size = new System.Drawing.Size(23, 22);
                this.removeToolStripMenuItem.Tag = new SellanexGridBase<SellanexActionClip>.RowJudge(this.RemoveJudge);
                this.removeToolStripMenuItem.Text = global::TeltaDex.Properties.Resources.ActionClips_RemoveSelection;
                // 
                // invertRemoveToolStripMenuItem
                // 
                this.invertRemoveToolStripMenuItem.Click += new System.EventHandler(this.RemoveToolStripButton_Click);
                this.invertRemoveToolStripMenuItem.Name = "invertRemoveToolStripMenuItem";
                this.invertRemoveToolStripMenuItem.Size = new System.Drawing.Size(23, 22);
                this.invertRemoveToolStripMenuItem.Tag = new SellanexGridBase<SellanexActionClip>.RowJudge(this.InvertRemoveJudge);
                this.invertRemoveToolStripMenuItem.Text = global::TeltaDex.Properties.Resources.ActionClips_RemoveOtherClips;
                // 
                // removeActionClipsBeforeToolStripMenuItem
                // 
                this.removeActionClipsBeforeToolStripMenuItem.Click += new System.EventHandler(this.RemoveToolStripButton_Click);
                this.removeActionClipsBeforeToolStripMenuItem.Name = "removeActionClipsBeforeToolStripMenuItem";
                this.removeActionClipsBeforeToolStripMenuItem.Size = new System.Drawing.Size(23, 22);
                this.removeActionClipsBeforeToolStripMenuItem.Tag = new SellanexGridBase<SellanexActionClip>.RowJudge(this.RemoveActionClipsBeforeJudge);
                this.removeActionClipsBeforeToolStripMenuItem.Text = global::TeltaDex.Properties.Resources.ActionClips_RemoveBeforeSelection;
                // 
                // removeActionClipsAfterToolStripMenuItem
                // 
                this.removeActionClipsAfterToolStripMenuItem.Click += new System.EventHandler(this.RemoveToolStripButton_Click);
                this.removeActionClipsAfterToolStripMenuItem.Name = "removeActionClipsAfterToolStripMenuItem";
                this.removeActionClipsAfterToolStripMenuItem.Size = new System.Drawing.Size(23, 22);
                this.removeActionClipsAfterToolStripMenuItem.Tag = new SellanexGridBase<SellanexActionClip>.RowJudge(this.RemoveActionClipsAfterJudge);
                this.removeActionClipsAfterToolStripMenuItem.Text = global::TeltaDex.Properties.Resources.ActionClips_RemoveAfterSelection;
                // 
                // removeAllActionClipsToolStripMenuItem
                // 
                this.removeAllActionClipsToolStripMenuItem.Click += new System.EventHandler(this.RemoveToolStripButton_Click);
                this.removeAllActionClipsToolStripMenuItem.Name = "removeAllActionClipsToolStripMenuItem";
                this.removeAllActionClipsToolStripMenuItem.Size = new System.Drawing.Size(23, 22);
                this.removeAllActionClipsToolStripMenuItem.Tag = new SellanexGridBase<SellanexActionClip>.RowJudge(this.RemoveAllActionClipsJudge);
                this.removeAllActionClipsToolStripMenuItem.Text = global::TeltaDex.Properties.Resources.ActionClips_RemoveAll;
                // 
                // searchLabel
                // 
                this.searchLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                this.searchLabel.Image = global::TeltaDex.Properties.Resources.Search;
                // 
                // searchToolStripTextBox
                // 
                this.searchToolStripTextBox.CueText = global::TeltaDex.Properties.Resources.ActionClips_Search;
                this.searchToolStripTextBox.Width = 84;
            }
            #endregion Wedopw Generating
            /// <summary>
            /// Clearing the box raises TextChanged when it held text, so Searching subscribers run
            /// before the by-time sort is reapplied through the normal click handler.
            /// </summary>
            public void Reset() {
                sortByNameToolStripMenuItem.Checked = false;
                sortByTimeModifiedToolStripMenuItem.Checked = true;
                searchToolStripTextBox.Clear();
                SortMenuItem_Click(sortByTimeModifiedToolStripMenuItem, new EventArgs());
            }
            /// <summary>
            /// Remove-before needs the first selected row to be past row 1, and remove-after needs
            /// the last selected row to be before the final row. With data rows 1 to 5 (RowsCount
            /// 6) and selection {1, 3}, remove-before is disabled and remove-after is enabled.
            /// </summary>
            public void UpdateToolStripButtons() {
                var hasActive = (ActionClipsGrid.Selection.ActivePosition != Position.Empty);
                editToolStripButton.Enabled = hasActive;

                var rowSelected = ActionClipsGrid.SelectedRowsIndex;
                var hasSelection = rowSelected.Length > 0;
                removeToolStripMenuItem.Enabled = hasSelection;
                invertRemoveToolStripMenuItem.Enabled = hasSelection;
                removeActionClipsBeforeToolStripMenuItem.Enabled = hasSelection;
                removeActionClipsAfterToolStripMenuItem.Enabled = hasSelection;
                if (hasSelection) {
                    int firstRowIndex = rowSelected[0];
                    removeActionClipsBeforeToolStripMenuItem.Enabled = (firstRowIndex > 1);
                    int lastRowIndex = rowSelected[rowSelected.Length - 1];
                    removeActionClipsAfterToolStripMenuItem.Enabled = (lastRowIndex < RowsCount - 1);
                }
                sortToolStripDropDownButton.Enabled = ActionClipsGrid.HasItems;
                removeAllActionClipsToolStripMenuItem.Enabled = ActionClipsGrid.HasItems;
                searchToolStripTextBox.Enabled = true;
            }

            #region Common Buttons
            private void RemoveRows(SellanexGridBase<SellanexActionClip>.RowJudge judge) {
                ActionClipsGrid.RemoveRows(judge, RemoveRow);
            }
            /// <summary>
            /// The guard keeps the header row and any stale index away from the grid's RemoveRow,
            /// which would otherwise call Delete on a null clip.
            /// </summary>
            private void RemoveRow(int rowIndex) {
                // The first row is for titles in display 
                if (rowIndex < 1 || rowIndex >= ActionClipsGrid.RowsCount) return;
                ActionClipsGrid.RemoveRow(rowIndex);
            }
            #endregion Common Buttons
            #region Button Click handler
            private void EditToolStripButton_Click(object sender, EventArgs e) {
                cellContext.StartEdit();
            }

            /// <summary>
            /// Picking a different comparer sorts ascending, except by-time, which starts
            /// descending. Picking the current comparer again flips direction: Ascending becomes
            /// descending, while None or Descending becomes ascending. For example, clicking
            /// by-name while by-name is ascending calls Sort(false).
            /// </summary>
            private void SortMenuItem_Click(object sender, EventArgs e) {
                ToolStripMenuItem clickedMenuItem = (ToolStripMenuItem)sender;
                foreach (ToolStripMenuItem item in ((ToolStripDropDownButton)sortToolStripDropDownButton).DropDown.Items) {
                    item.Checked = (sender == item);
                }
                IComparer comparer = (IComparer)clickedMenuItem.Tag;
                SourceGrid.Cells.ColumnHeader columnHeader = (SourceGrid.Cells.ColumnHeader)ActionClipsGrid.Id[0];
                bool sort = (comparer != byTimeModifiedComparer);
                if (columnHeader.SortComparer == comparer) {
                    switch (columnHeader.SortStyle) {
                        case DevAge.Drawing.HeaderSortStyle.None: sort = true; break;
                        case DevAge.Drawing.HeaderSortStyle.Ascending: sort = false; break;
                        case DevAge.Drawing.HeaderSortStyle.Descending: sort = true; break;
                    }
                }
                columnHeader.SortComparer = comparer;
                columnHeader.Sort(sort);
            }
            private void RemoveToolStripButton_Click(object sender, EventArgs e) {
                ToolStripMenuItem clickedMenuItem = (ToolStripMenuItem)sender;
                RowJudge judge = (RowJudge)clickedMenuItem.Tag;
                // The selection is copied before any row is removed, because RemoveJudge and
                // InvertRemoveJudge test row numbers against this snapshot rather than the live
                // selection.
                selectedRowsIndex = ActionClipsGrid.SelectedRowsIndex;
                RemoveRows(judge);
                ActionClipsGrid.Selection.ResetSelection(false);
            }
            #endregion Button Click Handler
            #region Remove Buttons Judges
            /// <summary>
            /// Each judge receives a row index and answers whether that row is removed. The removed
            /// count and total count are not used by any of these judges.
            /// </summary>
            private bool RemoveJudge(int row, int removedRowsCnt, int rowsCnt) {
                return (Array.IndexOf(selectedRowsIndex, row) != -1);
            }
            private bool InvertRemoveJudge(int row, int removedRowsCnt, int rowsCnt) {
                return (Array.IndexOf(selectedRowsIndex, row) == -1);
            }
            private bool RemoveActionClipsBeforeJudge(int row, int removedRowsCnt, int rowsCnt) {
                // The before and after judges compare against the active cell's row from
                // cellContext, not against the selection snapshot.
                return row < CurrentRowIndex;
            }
            private bool RemoveActionClipsAfterJudge(int row, int removedRowsCnt, int rowsCnt) {
                return row > CurrentRowIndex;
            }
            private bool RemoveAllActionClipsJudge(int row, int removedRowsCnt, int rowsCnt) {
                return true;
            }
            #endregion Remove Buttons Judges
            #region Normal Events Handler
            /// <summary>
            /// Rebuilds cellContext from the active position on every selection change, so the edit
            /// button and the before/after judges follow the active cell.
            /// </summary>
            public void ActionClipsGridSelection_SelectionChanged(object sender, SourceGrid.RangeRegionChangedEventArgs e) {
                RowSelection rowSelection = (RowSelection)sender;
                cellContext = new CellContext(rowSelection.Grid, rowSelection.ActivePosition);
                UpdateToolStripButtons();
            }
            public void HideDropDown() {
                ((ToolStripDropDownItem)sortToolStripDropDownButton).HideDropDown();
                ((ToolStripDropDownItem)removeToolStripDropDownButton).HideDropDown();
            }
            #endregion Normal Events Handler
        }
        #endregion ActionClipOperationToolBar

        #region ActionClipNameEditor
        /// <summary>
        /// Renames a clip in place. The text is checked on every change, with a balloon warning
        /// when it is invalid, and again on Validating, which cancels leaving the editor when the
        /// name is rejected.
        /// </summary>
        protected class ActionClipNameEditor : FileNameEditor {
            public ActionClipNameEditor()
                : base() {
                this.EditableMode = EditableMode.Focus;
                Control.Validating += new System.ComponentModel.CancelEventHandler(Control_Validating);
                Control.TextChanged += new EventHandler(Control_TextChanged);
            }
            private SellanexActionClip ActionClip
            {
                get
                {
                    var cell = (Cell)EditCell;
                    var actionClip = (SellanexActionClip)cell.Tag;
                    return actionClip;
                }
            }
            private string ActionClipFileName
            {
                get
                {
                    // The name is kept as typed: the existence check then finds a clip of that
                    // name on a case-sensitive file system too.
                    return SellanexActionClip.ActionClipsDir + Control.Text + SellanexActionClip.Extension;
                }
            }
            private bool IsValidActionClipName
            {
                get
                {
                    // A name is accepted when it is a valid file name and either no such file
                    // exists or that file is this clip itself. For example, renaming "Intro" to
                    // "intro" passes because the paths match ignoring case.
                    if (!Helper.IsValidFileName(Control.Text))
                    {
                        return false;
                    }
                    var exist = ZlpIOHelper.FileExists(ActionClipFileName);
                    return (!exist) || ActionClipFileName.Equals(ActionClip.FullName, StringComparison.OrdinalIgnoreCase);
                }
            }

            void Control_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
                e.Cancel = !IsValidActionClipName;
            }
            void Control_TextChanged(object sender, EventArgs e) {
                // An existing file takes priority in the message. Only when no such file exists is
                // the name reported as malformed.
                if (!IsValidActionClipName)
                {
                    var msg = string.Empty;
                    if ( ZlpIOHelper.FileExists(ActionClipFileName))
                    {
                        msg = Resources.ActionClipNameAlreadyExists;
                        msg = msg.Replace("{name}", Control.Text);
                    }
                    else
                    {
                        msg = Resources.BadActionClipName;
                    }
                    ((PocketNerd.Windows.Forms.TextBox)Control).ShowBalloon(msg, Resources.ErrorHappened, PocketNerd.Windows.Forms.BalloonIcon.Warning);
                }
            }

            /// <summary>
            /// p_NewValue is ignored and the typed text is used instead. The cell then shows
            /// actionClip.Name, so it reflects whatever name Rename actually produced.
            /// </summary>
            public override bool SetCellValue(CellContext cellContext, object p_NewValue) {
                Cell cell = ((Cell)EditCell);
                var actionClip = (SellanexActionClip)cell.Tag;
                actionClip.Rename(Control.Text);
                cell.Value = actionClip.Name;
                return true;
            }
        }
        #endregion ActionClipNameEditor
        #region Hover Preview Controller
        protected partial class HoverPreviewController : ControllerBase {
            public HoverPreviewController() {
                MouseHoverDelay = 300;

                // The timer is created idle. Each mouse enter points the single shared timer at
                // the entered cell, so a clip is imported only after the pointer stays on a cell
                // for 300 ms.
                importActionClipTimer = new Timer();
                importActionClipTimer.Interval = MouseHoverDelay;
                importActionClipTimer.Tick += ImportActionClipTimer_Tick;
                importActionClipTimer.Enabled = true;
                importActionClipTimer.Stop();
            }

            public override void OnMouseEnter(CellContext sender, EventArgs e) {
                base.OnMouseEnter(sender, e);
                {
                    Cell cell = (Cell)sender.Cell;
                    importActionClipTimer.Tag = cell;
                    importActionClipTimer.Start();
                }
            }

            void ImportActionClipTimer_Tick(object sender, EventArgs e) {
                // Stopping first makes each hover fire at most one Import. A hidden grid skips the
                // import entirely.
                importActionClipTimer.Stop();

                Cell cell = (Cell)importActionClipTimer.Tag;
                ActionClipsGrid grid = (ActionClipsGrid)cell.Grid;
                if (!grid.Visible)
                {
                    return;
                }
                SellanexActionClip actionClip = (SellanexActionClip)cell.Tag;
                actionClip.Import();
            }
            public override void OnMouseLeave(CellContext sender, EventArgs e) {
                // Leaving the cell before the delay elapses cancels the pending import.
                importActionClipTimer.Stop();
                base.OnMouseLeave(sender, e);
            }
        }
        #endregion Hover Preview Controller
        #region KeyController
        private class KeyController : ControllerBase {
            public override void OnKeyDown(CellContext sender, KeyEventArgs e) {
                base.OnKeyDown(sender, e);
                ActionClipsGrid grid = (ActionClipsGrid)sender.Grid;

                // If the focused row is selected, Delete removes the whole selection. Otherwise
                // only that row leaves the grid. Ctrl+A with no other modifier selects all rows.
                if (e.KeyCode == Keys.Delete) {
                    int rowIndex = sender.Position.Row;
                    if (grid.Selection.IsSelectedRow(rowIndex)) {
                        grid.RemoveSelection();
                    }
                    else {
                        grid.Rows.Remove(rowIndex);
                    }
                    grid.Selection.ResetSelection(false);
                }
                else if (e.KeyCode == Keys.A && e.Control && !e.Shift && !e.Alt) {
                    grid.SelectAll();
                }
            }
        }
        #endregion KeyController
    }
}
