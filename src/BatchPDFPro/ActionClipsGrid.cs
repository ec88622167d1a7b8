/*
 * Shows saved action clips as a one-column SourceGrid list and backs it with files in
 * SellanexActionClip.ActionClipsDir. On first access, ActionClipsList scans that directory and
 * keeps the first 100 files in FileInfoComparer order; it deletes the rest. ShowActionClips then
 * adds one row for each clip on Global.CurrentPage, with the clip object stored in each cell's
 * Tag. The nested tool strip, the name editor and the two controllers all reach the clips through
 * that Tag. Call Load before LoadActionClips, because ShowActionClips reads the header cell at
 * Id[0], which Load creates.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SourceGrid;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells;
using SourceGrid.Cells.Editors;
using DevAge.Drawing;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using ZetaLongPaths;
using PocketNerd.Windows.Forms;

namespace BatchPDFPro
{
	#region 对象网格
	// 参考文档：http://sourcegrid.sourceforge.net/doc/
	[ToolboxItem(true)]
	internal partial class ActionClipsGrid : SellanexGridBase<SellanexActionClip>
	{
		#region 列成员与列处理函数
		/// <summary>
		/// A single Id column, 400 wide. CreateIDColumn is its creator, and AddActionClipRow runs
		/// it through column.Create for each new row.
		/// </summary>
		protected override void InitializeColumns() {
			Id = CreateColumn(400, Properties.Resources.ActionClipIdColumnName, Properties.Resources.ActionClipIdColumnDescription, CreateIDColumn, null);
		}
		#endregion

		#region 控制器与编辑器成员
		/// <summary>
		/// Every cell shares these three instances. CreateActionClipCell attaches them, so any
		/// state they hold (such as the hover timer) is shared across all rows.
		/// </summary>
		protected void InitializeControllersAndEditors() {
			nameCellEditor = new ActionClipNameEditor ();
			nameCellEditor.UseCellViewProperties = false;
			nameCellEditor.Control.Font = EditorFont;
			// Runs after the ActionClipNameEditor constructor, so this value replaces the
			// Focus-only mode that the constructor sets.
			nameCellEditor.EditableMode = SourceGrid.EditableMode.Focus | SourceGrid.EditableMode.SingleClick;

			hoverPreviewController = new HoverPreviewController();
			keyController = new KeyController ();
		}
		#endregion

		#region 操作剪辑成员与构造函数
		// 操作剪辑列表
		public List<SellanexActionClip> ActionClipsList {
			// Loads lazily. The field is assigned before FindActionClips runs, so the Add calls
			// inside FindActionClips come back through this getter and find a non-null list
			// instead of recursing.
			get {
				if (actionClipsList == null) {
					actionClipsList = new List<SellanexActionClip> ();
					FindActionClips ();
				}
				return actionClipsList;
			}
		}

		/// <summary>
		/// Only builds editors and controllers. Columns and rows appear later through Load and
		/// LoadActionClips.
		/// </summary>
		public ActionClipsGrid() {
			InitializeControllersAndEditors();
		}
		#endregion
		#region 加载数据

		/**
         * 加载操作剪辑网格
         * 
         * 一些自定义属性初始化完成后，调用此方法
         */
		public void Load() {
			// Row 0 is the only row and stays fixed as the header. ShowActionClips later trims
			// back to exactly this row with Redim(1, ...).
			RowsCount = 1; // 暂无行
			FixedRows = 1; // 表头

			foreach (SellanexGridColumnInfo column in (IEnumerable)this.Columns) {
				CreateColumnHeader (column);
			}

			// 操作剪辑的名称列（Id）
			Id.AutoSizeMode = SourceGrid.AutoSizeMode.None; // 不自动调整大小
			// With whole-row selection and multi-select, SelectedRowsIndex (used by the tool
			// strip's remove items) can hold several rows.
			SelectionMode = GridSelectionMode.Row;
			Selection.EnableMultiSelection = true;
		}

		// 加载操作剪辑
		public void LoadActionClips() {
			// The first call triggers the directory scan through ActionClipsList.
			ShowActionClips (ActionClipsList);
		}

		// 显示操作剪辑
		private void ShowActionClips(List<SellanexActionClip> actionClips) {
			// Keeps row 0, so the header and its sort settings survive each refresh, whether from
			// loading or from searching.
			Redim (1, ColumnsCount); // 移除所有行，除了表头
			foreach (SellanexActionClip actionClip in actionClips) {
				// Clips from other pages stay in the list and in any search result but get no row.
				if (actionClip.Page == Global.CurrentPage) {
					AddActionClipRow (actionClip); // 无需打开文件，当选中时再打开
				}
			}

			// 按默认对比器排序（出现排序按钮）
			SourceGrid.Cells.ColumnHeader idColumnHeader = (SourceGrid.Cells.ColumnHeader)Id [0];
			// The comparer is set only when the header has none. A comparer chosen earlier from
			// the sort menu is kept across refreshes, although this call always sorts ascending.
			idColumnHeader.SortComparer = idColumnHeader.SortComparer ?? ActionClipOperationToolStrip.DefaultComparer;
			idColumnHeader.Sort (true);

			// 选中第一个操作剪辑行
			if (actionClips.Count > 0) {
				// Row 1 is the first data row after the header and the sort.
				Selection.SelectRow (1, true);
				Selection.FocusRow (1);
			}
		}

		/// <summary>
		/// The directory is scanned once per grid, through the lazy getter.
		/// </summary>
		private void FindActionClips() {
			string parentDirectoryPath = SellanexActionClip.ActionClipsDir;
			// Files are counted in sorted order. For example, with 130 files, positions 1 to 100
			// become clips and positions 101 to 130 are deleted from disk.
			int maxCount = 100;
			var fileInfos = Helper.FindFilesInDirectory (parentDirectoryPath, SellanexActionClip.ActionClipFormat).ToArray ();
			Array.Sort (fileInfos, new FileInfoComparer ());
			int counter = 0;
			foreach (var fileInfo in fileInfos) {
				++counter;
				if (counter <= maxCount) {
					// Only FullName is set here. Anything else the clip exposes, such as Name,
					// comes from the SellanexActionClip class.
					var actionClip = new SellanexActionClip {
						FullName = fileInfo.FullName
					};
					this.ActionClipsList.Add (actionClip);
				} else {
					// 删除文件
					Helper.DeleteFile (fileInfo.FullName);
				}
			}
		}

		/// <summary>
		/// Adds to the list only. The clip appears in the grid on the next ShowActionClips, through
		/// LoadActionClips or Search.
		/// </summary>
		public void AddActionClip(SellanexActionClip actionClip) {
			ActionClipsList.Add (actionClip);
		}

		/**
         * 添加操作剪辑行
         */
		protected void AddActionClipRow(SellanexActionClip actionClip) {
			// Inserting at RowsCount appends. Because of that, the column creators can address the
			// new row as RowsCount - 1.
			int newRowIndex = RowsCount;
			Rows.Insert (newRowIndex);
			Rows [newRowIndex].Height = 28;

			foreach (SellanexGridColumnInfo column in (IEnumerable)Columns) {
				column.Create (actionClip);
			}
		}

		// 创建操作剪辑文本
		protected Cell CreateActionClipCell(SellanexActionClip actionClip, string text, string toolTipText, EditorBase editor) {
			var cell = new Cell (text);
			cell.View.Font = GridFont;
			cell.Tag = actionClip;
			cell.ToolTipText = toolTipText;
			cell.AddController(hoverPreviewController);
			cell.AddController(keyController); // 使 delete 键生效
			cell.Editor = editor;

			return cell;
		}

		protected Cell CreateActionClipNameCell(SellanexActionClip actionClip) {
			return CreateActionClipCell (actionClip, actionClip.Name, actionClip.Name, nameCellEditor);
		}

		// IDColumnCreator 创建列函数
		protected void CreateIDColumn(SellanexActionClip actionClip) {
			// After AddActionClipRow appends, RowsCount - 1 is the new row. For example, with only
			// the header, RowsCount is 1, the insert at index 1 makes it 2, and the cell lands at
			// row 1.
			this.Id [RowsCount - 1] = CreateActionClipNameCell (actionClip); // 行索引从 0 开始
		}
		#endregion
		#region 获取甚至和设置数据

		// 寻找指定操作剪辑行索引（如果未找到则返回 -1）
		public int GetActionClipRowIndex(SellanexActionClip actionClip) {
			// Starts at 1 to skip the header and compares each row's Tag clip to the argument with
			// ==.
			for (int rowIndex = 1; rowIndex < Rows.Count; rowIndex++) {
				SellanexActionClip actionClipAtRowIndex = ExtractActionClipAtRow (rowIndex);
				if (actionClipAtRowIndex == actionClip) {
					return rowIndex;
				}
			}
			return -1;
		}

		// 提取指定行中操作剪辑
		protected SellanexActionClip ExtractActionClipAtRow(int rowIndex) {
			// Row 0 (the header) and indexes at or beyond RowsCount give null instead of reading a
			// cell.
			if (rowIndex < 1 || rowIndex >= RowsCount) {
				return null;
			} else {
				// Id is the only column, so its cell's Tag is the row's clip.
				Cell cell = Id [rowIndex];
				return (SellanexActionClip)cell.Tag;
			}
		}

		// 移除指定行
		protected void RemoveRow(int rowIndex) {
			// Remove actionClip file
			SellanexActionClip actionClip = ExtractActionClipAtRow(rowIndex);
			// Deletes the clip's file, then drops the clip from the list, then drops the row. The
			// row is removed last because ExtractActionClipAtRow needs it to find the clip.
			actionClip.Delete ();

			// Remove actionClip
			ActionClipsList.Remove (actionClip);

			// Remove actionclip row
			Rows.Remove(rowIndex);
		}
		#endregion

		#region 操作剪辑搜索
		private Boolean MatchActionClip (SellanexActionClip actionClip)
		{
			// A null or empty keyword matches every clip, so clearing the search box shows the
			// page's clips again.
			if (string.IsNullOrEmpty (searchKeyword)) {
				return true;
			}
			// Matches a case-insensitive substring anywhere in the name. For example, "inv"
			// matches "Invoice" and "myinv".
			return actionClip.Name.IndexOf (searchKeyword, StringComparison.OrdinalIgnoreCase) != -1;
		}

		// 搜索操作剪辑
		public void Search (string keyword)
		{
			this.searchKeyword = keyword;
			// Filters the backing field rather than the lazy property. ShowActionClips then adds
			// the page filter on top of this result.
			List<SellanexActionClip> searchResult = actionClipsList.FindAll (MatchActionClip);
			ShowActionClips (searchResult);
		}
		#endregion

		#region 操作剪辑操作工具条
		internal partial class ActionClipOperationToolStrip : ToolStrip {
			#region 保护属性和域
			/// <summary>
			/// 获取当前操作剪辑网格
			/// </summary>
			/// <value>当前操作剪辑网格。</value>
			protected ActionClipsGrid ActionClipsGrid => (ActionClipsGrid)cellContext.Grid;

			/// <summary>
			/// 获取当前操作剪辑窗格单元格。
			/// </summary>
			/// <value>当前操作剪辑窗格单元格。</value>
			protected Cell Cell => (Cell)cellContext.Cell;

			/// <summary>
			/// 获取当前操作剪辑。
			/// </summary>
			/// <value>当前操作剪辑。</value>
			protected SellanexActionClip CurrentActionClip => (SellanexActionClip)Cell.Tag;

			/// <summary>
			/// 获取当前操作剪辑所在行数。
			/// </summary>
			/// <value>当前操作剪辑所在行数。</value>
			protected int CurrentRowIndex => cellContext.Position.Row;

			/// <summary>
			/// 获取当前操作剪辑网格总行数
			/// </summary>
			/// <value>当前操作剪辑网格总行数。</value>
			protected int RowsCount => ActionClipsGrid.RowsCount;
			#endregion

			#region 公有属性和域
			/// <summary>
			/// Sorts by name. ShowActionClips installs it only when the header has no comparer yet.
			/// </summary>
			public static IComparer DefaultComparer => byNameComparer;

			// 当前操作剪辑操作单元格
			public CellContext CellContext {
				// Every protected property above reads this context. It is normally replaced by
				// ActionClipsGridSelection_SelectionChanged whenever the grid's row selection
				// changes.
				get { return cellContext; }
				set { this.cellContext = value; }
			}

			/// <summary>
			/// 搜索关键字发生改变时编写的事件处理程序。
			/// </summary>
			public event EventHandler Searching {
				// Subscribers attach straight to the text box's TextChanged, so they fire on each
				// keystroke and read SearchText themselves.
				add { searchToolStripTextBox.TextBox.TextChanged += value; }
				remove { searchToolStripTextBox.TextBox.TextChanged -= value; }
			}

			/// <summary>
			/// 获取搜索的文本。
			/// </summary>
			/// <value>
			/// <c>SearchText</c>是搜索关键字发生的改变。
			/// </value>
			public string SearchText => searchToolStripTextBox.Text;
			#endregion

			#region 构造函数
			// 初始化排序对比器
			static ActionClipOperationToolStrip() {
				// Both comparers are static, so every tool strip shares one instance of each.
				// SortMenuItem_Click identifies the by-time sort by comparing against this same
				// instance.
				byNameComparer = new ActionClipsGridRowByNameComparer ();
				byTimeModifiedComparer = new ActionClipsGridRowByTimeModifiedComparer ();
			}

			/// <summary>
			/// 初始化 <see cref="T:BatchPDFPro.ActionClipsGrid.ActionClipOperationToolStrip"/> 类的新实例。
			/// </summary>
			public ActionClipOperationToolStrip() {
				this.InitializeComponent();
			}

			private void InitializeComponent () {
				this.editToolStripButton = new ToolStripButton ();
				this.sortToolStripDropDownButton = new ToolStripDropDownButton ();
				this.sortByNameToolStripMenuItem = new ToolStripMenuItem ();
				this.sortByTimeModifiedToolStripMenuItem = new ToolStripMenuItem ();
				this.removeToolStripDropDownButton = new ToolStripDropDownButton ();
				this.removeToolStripMenuItem = new ToolStripMenuItem ();
				this.invertRemoveToolStripMenuItem = new ToolStripMenuItem ();
				this.removeActionClipsBeforeToolStripMenuItem = new ToolStripMenuItem ();
				this.removeActionClipsAfterToolStripMenuItem = new ToolStripMenuItem ();
				this.removeAllActionClipsToolStripMenuItem = new ToolStripMenuItem ();
				this.searchLabel = new ToolStripLabel ();
				this.searchToolStripTextBox = new CueToolStripTextBox ();
				// 
				// 工具栏
				// 
				this.Items.AddRange (new ToolStripItem[] {
					this.editToolStripButton,
					this.sortToolStripDropDownButton,
					this.removeToolStripDropDownButton,
					this.searchLabel,
					this.searchToolStripTextBox
				});
				// 
				// 编辑按钮
				// 
				this.editToolStripButton.Click += new EventHandler (this.EditToolStripButton_Click);
				this.editToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
				this.editToolStripButton.Image = Properties.Resources.EditActionClip;
				this.editToolStripButton.ImageTransparentColor = Color.Magenta;
				this.editToolStripButton.Name = "editToolStripButton";
				this.editToolStripButton.Size = new Size (23, 22);
				this.editToolStripButton.Text = Properties.Resources.ActionClips_Edit;
				// 
				// 排序下拉按钮
				// 
				this.sortToolStripDropDownButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
				this.sortToolStripDropDownButton.DropDownItems.AddRange (new ToolStripItem[] {
					this.sortByNameToolStripMenuItem,
					this.sortByTimeModifiedToolStripMenuItem
				});
				this.sortToolStripDropDownButton.Image = Properties.Resources.SortActionClips;
				this.sortToolStripDropDownButton.ImageTransparentColor = Color.Magenta;
				this.sortToolStripDropDownButton.Name = "sortToolStripDropDownButton";
				this.sortToolStripDropDownButton.Size = new Size (29, 22);
				this.sortToolStripDropDownButton.Text = Properties.Resources.ActionClips_Sort;
				// 
				// 按名称排序菜单项
				// 
				this.sortByNameToolStripMenuItem.Checked = false;
				this.sortByNameToolStripMenuItem.Click += new EventHandler (this.SortMenuItem_Click);
				this.sortByNameToolStripMenuItem.CheckState = CheckState.Checked;
				this.sortByNameToolStripMenuItem.Name = "sortByNameToolStripMenuItem";
				this.sortByNameToolStripMenuItem.Size = new Size (192, 22);
				// Each sort item carries its comparer in Tag, and each remove item carries its
				// RowJudge. One click handler for each group reads the Tag, so adding an option
				// means adding an item with a Tag.
				this.sortByNameToolStripMenuItem.Tag = byNameComparer;
				this.sortByNameToolStripMenuItem.Text = Properties.Resources.ActionClips_SortByName;
				// 
				// 按修改时间排序菜单项
				// 
				this.sortByTimeModifiedToolStripMenuItem.Checked = true;
				this.sortByTimeModifiedToolStripMenuItem.Click += new EventHandler (this.SortMenuItem_Click);
				this.sortByTimeModifiedToolStripMenuItem.Name = "sortByTimeModifiedToolStripMenuItem";
				this.sortByTimeModifiedToolStripMenuItem.Size = new Size (192, 22);
				this.sortByTimeModifiedToolStripMenuItem.Tag = byTimeModifiedComparer;
				this.sortByTimeModifiedToolStripMenuItem.Text = Properties.Resources.ActionClips_SortByTimeModified;
				// 
				// 移除下拉按钮
				// 
				this.removeToolStripDropDownButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
				this.removeToolStripDropDownButton.DropDownItems.AddRange (new ToolStripItem[] {
					this.removeToolStripMenuItem,
					this.invertRemoveToolStripMenuItem,
					this.removeActionClipsBeforeToolStripMenuItem,
					this.removeActionClipsAfterToolStripMenuItem,
					this.removeAllActionClipsToolStripMenuItem
				});
				this.removeToolStripDropDownButton.Image = Properties.Resources.Remove16;
				this.removeToolStripDropDownButton.ImageTransparentColor = Color.Magenta;
				this.removeToolStripDropDownButton.Name = "removeToolStripButton";
				this.removeToolStripDropDownButton.Size = new Size (23, 22);
				this.removeToolStripDropDownButton.Text = Properties.Resources.ActionClips_Remove;
				// 
				// 移除菜单项
				// 
				this.removeToolStripMenuItem.Click += new EventHandler (this.RemoveToolStripButton_Click);
				this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
				this.removeToolStripMenuItem.Size = new Size (23, 22);
				// RowJudge delegates take the row index, the count of rows removed so far and the
				// row count. The judges here use only the row index.
				this.removeToolStripMenuItem.Tag = new RowJudge (this.RemoveJudge);
				this.removeToolStripMenuItem.Text = Properties.Resources.ActionClips_RemoveSelection;
				// 
				// 反向移除菜单项
				// 
				this.invertRemoveToolStripMenuItem.Click += new EventHandler (this.RemoveToolStripButton_Click);
				this.invertRemoveToolStripMenuItem.Name = "invertRemoveToolStripMenuItem";
				this.invertRemoveToolStripMenuItem.Size = new Size (23, 22);
				this.invertRemoveToolStripMenuItem.Tag = new RowJudge (this.InvertRemoveJudge);
				this.invertRemoveToolStripMenuItem.Text = Properties.Resources.ActionClips_RemoveOtherClips;
				// 
				// 移除之前的操作剪辑菜单项
				// 
				this.removeActionClipsBeforeToolStripMenuItem.Click += new EventHandler (this.RemoveToolStripButton_Click);
				this.removeActionClipsBeforeToolStripMenuItem.Name = "removeActionClipsBeforeToolStripMenuItem";
				this.removeActionClipsBeforeToolStripMenuItem.Size = new Size (23, 22);
				this.removeActionClipsBeforeToolStripMenuItem.Tag = new RowJudge (this.RemoveActionClipsBeforeJudge);
				this.removeActionClipsBeforeToolStripMenuItem.Text = Properties.Resources.ActionClips_RemoveBeforeSelection;
				// 
				// 移除之后的操作剪辑菜单项
				// 
				this.removeActionClipsAfterToolStripMenuItem.Click += new EventHandler (this.RemoveToolStripButton_Click);
				this.removeActionClipsAfterToolStripMenuItem.Name = "removeActionClipsAfterToolStripMenuItem";
				this.removeActionClipsAfterToolStripMenuItem.Size = new Size (23, 22);
				this.removeActionClipsAfterToolStripMenuItem.Tag = new RowJudge (this.RemoveActionClipsAfterJudge);
				this.removeActionClipsAfterToolStripMenuItem.Text = Properties.Resources.ActionClips_RemoveAfterSelection;
				// 
				// 移除全部操作剪辑菜单谨项
				// 
				this.removeAllActionClipsToolStripMenuItem.Click += new EventHandler (this.RemoveToolStripButton_Click);
				this.removeAllActionClipsToolStripMenuItem.Name = "removeAllActionClipsToolStripMenuItem";
				this.removeAllActionClipsToolStripMenuItem.Size = new Size (23, 22);
				this.removeAllActionClipsToolStripMenuItem.Tag = new RowJudge (this.RemoveAllActionClipsJudge);
				this.removeAllActionClipsToolStripMenuItem.Text = Properties.Resources.ActionClips_RemoveAll;
				// 
				// 搜索标签
				// 
				this.searchLabel.DisplayStyle = ToolStripItemDisplayStyle.Image;
				this.searchLabel.Image = Properties.Resources.Search;
				// 
				// 搜索文本框
				// 
				this.searchToolStripTextBox.Width = 84;
				this.searchToolStripTextBox.CueText = Properties.Resources.ActionClips_Search;
			}
			#endregion

			#region 公有方法
			// 恢复默认设置
			public void Reset() {
				// 清空排序
				sortByNameToolStripMenuItem.Checked = false;
				// Reset puts the check mark back on sort by time.
				sortByTimeModifiedToolStripMenuItem.Checked = true;

				// 清空搜索文本框
				searchToolStripTextBox.Clear();
				// Reuses the menu handler. If by-time is already the header's comparer, the
				// handler flips the current direction instead of choosing descending.
				SortMenuItem_Click(sortByTimeModifiedToolStripMenuItem, new EventArgs());
			}

			// 更新工具按钮状态以及上下文菜单项状态
			public void UpdateToolStripButtons () {
				// 如果操作剪辑行选中，激活“编辑”按钮
				bool hasSelection = ((SourceGrid.GridVirtual)this.ActionClipsGrid).Selection.ActivePosition != Position.Empty;
				// The edit button follows the active cell, not the row selection. It needs an
				// active position for cellContext.StartEdit.
				editToolStripButton.Enabled = hasSelection;

				// 如果操作剪辑窗格至少有一行，激活移除下拉菜单项
				int[] selectedRowsIndex = ActionClipsGrid.SelectedRowsIndex;
				// This depends only on the selection. An unselected grid with rows still disables
				// all four selection-based remove items.
				bool hasActionClips = selectedRowsIndex.Length > 0;
				removeToolStripMenuItem.Enabled = hasActionClips;
				invertRemoveToolStripMenuItem.Enabled = hasActionClips;
				removeActionClipsBeforeToolStripMenuItem.Enabled = hasActionClips;
				removeActionClipsAfterToolStripMenuItem.Enabled = hasActionClips;
				if (hasActionClips) {
					int firstRowIndex = selectedRowsIndex [0];
					// Takes the first and last entries of SelectedRowsIndex. For example, with
					// RowsCount 5 (header plus rows 1 to 4) and rows [2, 4] selected, "before" is
					// enabled because 2 > 1, while "after" is disabled because 4 is not less than
					// 4.
					removeActionClipsBeforeToolStripMenuItem.Enabled = firstRowIndex > 1;
					int lastRowIndex = selectedRowsIndex [selectedRowsIndex.Length - 1];
					removeActionClipsAfterToolStripMenuItem.Enabled = lastRowIndex < this.RowsCount - 1;
				}

				// 如果操作剪辑窗格行数多于 1 行，激活排序下拉按钮
				sortToolStripDropDownButton.Enabled = ActionClipsGrid.HasItems;
				removeAllActionClipsToolStripMenuItem.Enabled = ActionClipsGrid.HasItems;

                searchToolStripTextBox.Enabled = true;
			}
			#endregion

			#region 辅助方法
			private void RemoveRows(RowJudge judge) {
				ActionClipsGrid.RemoveRows(judge, RemoveRow);
			}

			// 自定义移除函数
			private void RemoveRow(int rowIndex) {
				// Skips the header row and stale indexes before deleting the clip's file through
				// the grid.
				if (rowIndex < 1 || rowIndex >= ActionClipsGrid.RowsCount) {//行表头
					return;
				}
				ActionClipsGrid.RemoveRow (rowIndex);
			}
			#endregion

			#region 事件处理程序
			// 激活弹出式编辑器
			private void EditToolStripButton_Click(object sender, EventArgs e) {
				// Opens the editor on the stored context, which is the name editor for Id cells.
				cellContext.StartEdit();
			}

			// “排序菜单项”点击事件处理程序
			private void SortMenuItem_Click(object sender, EventArgs e) {
				var sortMenuItem = (ToolStripMenuItem)sender;
				foreach (ToolStripMenuItem menuItem in sortToolStripDropDownButton.DropDown.Items) {
					// Keeps exactly one sort item checked: the one that raised the event.
					menuItem.Checked = sender == menuItem;
				}

				var comparer = (IComparer)sortMenuItem.Tag;
				var actionClipsGridIdColumn = (SourceGrid.Cells.ColumnHeader)ActionClipsGrid.Id [0];
				// By default, time sorts descending and name sorts ascending. Choosing the
				// comparer that is already active toggles instead. For example, when sorting by
				// name and ascending, a second click on name sorts descending, and from None or
				// Descending it sorts ascending.
				var isAscending = comparer == byTimeModifiedComparer ? false : true;
				if (actionClipsGridIdColumn.SortComparer == comparer) {
					switch (actionClipsGridIdColumn.SortStyle) {
					case HeaderSortStyle.Ascending:
						isAscending = false;
						break;
					case HeaderSortStyle.None:
					case HeaderSortStyle.Descending:
						isAscending = true;
						break;
					}
				}
				actionClipsGridIdColumn.SortComparer = comparer;
				actionClipsGridIdColumn.Sort (isAscending);
			}

			// “移除菜单项”点击事件处理程序
			private void RemoveToolStripButton_Click(object sender, EventArgs e) {
				var removeMenuItem = (ToolStripMenuItem)sender;
				var rowJudge = (RowJudge)removeMenuItem.Tag;
				// The selection is copied before any row is removed. RemoveJudge and
				// InvertRemoveJudge test rows against this copy, so the removal in progress does
				// not change their answers.
				this.selectedRowsIndex = ActionClipsGrid.SelectedRowsIndex;
				RemoveRows(rowJudge);
				// Clears the selection so no stale row index stays selected after rows have
				// shifted.
				ActionClipsGrid.Selection.ResetSelection(false);
			}
			#endregion

			#region 辅助方法
			// 行判断
			private bool RemoveJudge(int row, int removedRowsCnt, int rowsCnt) {
				// True for rows in the copied selection, so only selected rows go.
				int index = Array.IndexOf(selectedRowsIndex, row);
				return index != -1;
			}

			private bool InvertRemoveJudge(int row, int removedRowsCnt, int rowsCnt) {
				int index = Array.IndexOf(selectedRowsIndex, row);
				// The reverse test: every row outside the copied selection is removed.
				return index == -1;
			}

			private bool RemoveActionClipsBeforeJudge(int row, int removedRowsCnt, int rowsCnt) {
				// Compares with the active cell's row from cellContext, not with the selection
				// copy.
				return row < CurrentRowIndex;
			}

			private bool RemoveActionClipsAfterJudge(int row, int removedRowsCnt, int rowsCnt) {
				return row > CurrentRowIndex;
			}

			private bool RemoveAllActionClipsJudge(int row, int removedRowsCnt, int rowsCnt) {
				return true;
			}
			#endregion

			/// <summary>
			/// Keeps cellContext and the button states in step with the grid. It must be attached
			/// to the grid's RowSelection, because the sender is cast to that type.
			/// </summary>
			public void ActionClipsGridSelection_SelectionChanged (object sender, SourceGrid.RangeRegionChangedEventArgs e)
			{
				var rowSelection = (SourceGrid.Selection.RowSelection)sender;
				// The new context points at the active position, which the edit button and the
				// before/after judges use.
				this.cellContext = new CellContext (rowSelection.Grid, rowSelection.ActivePosition);
				UpdateToolStripButtons ();
			}

			// 以隐藏下拉菜单
			public void HideDropDown () {
				// Closes both drop-downs, for example before the strip is hidden.
				this.sortToolStripDropDownButton.HideDropDown ();
				this.removeToolStripDropDownButton.HideDropDown ();
			}
		}
		#endregion

		#region 操作剪辑名称编辑器
		protected class ActionClipNameEditor : FileNameEditor {
			#region 域与成员
			/// <summary>
			/// Reads the clip from the Tag of the cell being edited. It is only meaningful while an
			/// edit is in progress.
			/// </summary>
			private SellanexActionClip ActionClip {
				get {
					var editCell = (Cell)EditCell;
					var actionClip = (SellanexActionClip)editCell.Tag;
					return actionClip;
				}
			}
			#endregion

			#region 操作剪辑名称验证
			/// <summary>
			/// Builds the target path from the lowercased text. For example, typing "Report" checks
			/// ActionClipsDir + "report" + Extension.
			/// </summary>
			private string ActionClipFileName => SellanexActionClip.ActionClipsDir + Control.Text.ToLower () + SellanexActionClip.Extension;
			private bool IsValidActionClipName {
				get {
					if (!Helper.IsValidFileName (Control.Text)) {
						return false;
					}
					var exists = IoUtils.FileExists (ActionClipFileName);
					// A taken name is still valid when the existing file is the clip's own file,
					// compared case-insensitively, so keeping the current name passes.
					return !exists || ActionClipFileName.Equals (this.ActionClip.FullName, StringComparison.OrdinalIgnoreCase);
				}
			}
			#endregion
			#region 构造方法
			/// <summary>
			/// 初始化 <see cref="T:BatchPDFPro.ActionClipsGrid.ActionClipNameEditor"/> 类的新实例。
			/// </summary>
			public ActionClipNameEditor() {
				EditableMode = EditableMode.Focus;

				// 添加验证事件处理程序
				Control.Validating += new System.ComponentModel.CancelEventHandler (Control_Validating);
				Control.TextChanged += new System.EventHandler (Control_TextChanged);
			}
			#endregion

			#region 事件处理程序
			/// <summary>
			/// 事件处理程序。
			/// </summary>
			/// <param name="sender">发送方。</param>
			/// <param name="e">参数。</param>
			private void Control_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
				// Setting Cancel keeps focus in the editor, so an invalid name cannot be committed
				// by leaving the box.
				e.Cancel = !IsValidActionClipName;
			}

			private void Control_TextChanged(object sender, EventArgs e) {
				// Reports problems while typing. An existing file gives the "already exists"
				// message with {name} replaced by the typed text. Anything else gives the bad-name
				// message.
				if (!IsValidActionClipName) {
					string message = string.Empty;
					if (IoUtils.FileExists (ActionClipFileName)) {
						message = Properties.Resources.ActionClipNameAlreadyExists;
						message = message.Replace ("{name}", Control.Text);
					} else {
						message = Properties.Resources.BadActionClipName;
					}
					Control.ShowBalloon (message, Properties.Resources.ErrorHappened, BalloonIcon.Error);
				}
			}
			#endregion

			#region 重载
			/// <summary>
			/// 更改 <paramref name="cellContext"/> 所指定的单元格的值。
			/// </summary>
			/// <param name="cellContext">单元格对象。</param>
			/// <param name="p_NewValue">传入的新值，由子类解析。</param>
			/// <returns>
			/// 如果成功设置了单元格的值，则为 <c>true</c>，否则为 <c>false</c>。
			/// </returns>
			public override bool SetCellValue (CellContext cellContext, object p_NewValue) {
				// Ignores p_NewValue and renames from the editor's current text. The cell then
				// shows actionClip.Name as it stands after Rename.
				var editCell = (Cell)EditCell;
				var actionClip = (SellanexActionClip)editCell.Tag;
				actionClip.Rename (Control.Text);
				editCell.Value = actionClip.Name;
				return true;
			}
			#endregion
		}
		#endregion

		#region 悬停预览控制器
		protected partial class HoverPreviewController : ControllerBase
		{
			public HoverPreviewController() : base() {
				// The hover delay and the import delay are both 300 ms.
				MouseHoverDelay = 300;
				importActionClipTimer = new Timer ();
				importActionClipTimer.Interval = MouseHoverDelay;
				importActionClipTimer.Tick += new EventHandler (this.ImportActionClipTimer_Tick);
				importActionClipTimer.Enabled = true;
				// Leaves the timer stopped, so nothing runs until OnMouseEnter starts it.
				importActionClipTimer.Stop ();
			}

			/// <summary>
			/// 鼠标进入事件。
			/// </summary>
			/// <param name="sender">发送方。</param>
			/// <param name="e">参数。</param>
			public override void OnMouseEnter(SourceGrid.CellContext sender, System.EventArgs e) {
				base.OnMouseEnter(sender, e);

				var cell = (SourceGrid.Cells.Cell)sender.Cell;
				// The Tag tells the tick handler which cell the pointer last entered. One
				// controller serves every cell, so this Tag always holds the latest cell.
				importActionClipTimer.Tag = cell;
				importActionClipTimer.Start ();
			}

			private void ImportActionClipTimer_Tick(object sender, EventArgs e) {
				// Stops first, so each hover imports at most once, even if the pointer stays.
				importActionClipTimer.Stop ();
				SourceGrid.Cells.Cell cell = (SourceGrid.Cells.Cell)importActionClipTimer.Tag;
				var actionClipsGrid = (ActionClipsGrid)cell.Grid;
				if (!actionClipsGrid.Visible) {
					return; // 如果操作剪辑窗格被隐藏，那么直接返回
				}
				var actionClip = (SellanexActionClip)cell.Tag;
				// Runs only after the pointer has rested on a cell for the full interval.
				// OnMouseLeave stops the timer first if the pointer leaves sooner.
				actionClip.Import ();
			}

			/// <summary>
			/// 鼠标离开事件。
			/// </summary>
			/// <param name="sender">发送方。</param>
			/// <param name="e">参数。</param>
			public override void OnMouseLeave(SourceGrid.CellContext sender, System.EventArgs e) {
				// Cancels a pending import when the pointer leaves the cell before the delay has
				// passed.
				importActionClipTimer.Stop ();
				base.OnMouseLeave (sender, e);
			}
		}
		#endregion

		#region 快捷键控制器
		private class KeyController : ControllerBase {
			// “键盘按键按下”事件
			public override void OnKeyDown(CellContext sender, KeyEventArgs e) {
				base.OnKeyDown (sender, e);

				var actionClipsGrid = (ActionClipsGrid)sender.Grid;
				if (e.KeyCode == Keys.Delete) {
					int rowIndex = sender.Position.Row;
					// When the focused row is part of the selection, the whole selection is
					// removed. Otherwise only the focused row is removed from the grid.
					if (actionClipsGrid.Selection.IsSelectedRow (rowIndex)) {
						actionClipsGrid.RemoveSelection ();
					} else {
						actionClipsGrid.Rows.Remove (rowIndex);
					}
					actionClipsGrid.Selection.ResetSelection (false);
				} else if (e.KeyCode == Keys.A && e.Control && !e.Shift && !e.Alt) {
					actionClipsGrid.SelectAll ();
				}
			}
		}
		#endregion
	}
	#endregion
}
