/*
 * Lists input files as grid rows under a header row 0, with columns for a row number, source path,
 * destination name, a From/To page range and a processing status. InitializeColumns pairs each
 * column with a create callback taking the file path and an update callback taking a row index.
 * AddItem appends a row and calls Create on every column, and UpdateColumn walks the rows calling
 * Update. PDF page counts are read on a BackgroundWorker and written back on the UI thread. While
 * the grid has no items, OnPaint centres the licensing buttons over it instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BatchPDFPro.Properties;
using CNPOPSOFT.Controls;
using Elegant.Ui;
using NLog;
using SourceGrid;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;
using SourceGrid.Cells.Views;
using ZetaLongPaths;
using Cell = SourceGrid.Cells.Cell;
using Header = SourceGrid.Cells.Header;
using RowHeader = SourceGrid.Cells.RowHeader;
using ColumnHeader = SourceGrid.Cells.ColumnHeader;
using NumericUpDown = SourceGrid.Cells.Editors.NumericUpDown;
using AutoSizeMode = SourceGrid.AutoSizeMode;

namespace BatchPDFPro
{
	[ToolboxItem(true)]
	partial class SellanexGrid: SellanexGridBase<string>
	{
		#region Key Controller

		/// <summary>
		/// Handles Delete and Ctrl+A on cells. EnableControllers turns Enabled off while
		/// FreezeCells(true) is in effect, so neither key does anything during busy processing.
		/// </summary>
		class KeyController: ControllerBase
		{
			#region Constructors

			public KeyController()
			{
				Enabled = true;
			}

			#endregion

			#region Overridden methods

			public override void OnKeyDown(CellContext sender, KeyEventArgs e)
			{
				// Returning before the base call means a disabled controller also skips the
				// default key handling.
				if (!Enabled) return;

				base.OnKeyDown(sender, e);

				var sellanexGrid = (SellanexGrid) sender.Grid;

				if (e.KeyCode == Keys.Delete)
				{
					// A Delete on a row that belongs to the selection removes the whole selection;
					// on any other row only that row goes.
					int index = sender.Position.Row;
					if (sellanexGrid.Selection.IsSelectedRow(index))
						sellanexGrid.RemoveSelection();
					else
						sellanexGrid.RemoveRow(index);

					// UpdateIdColumn writes each row's index as its value, so renumbering after a
					// removal closes the gap left in the numbers.
					sellanexGrid.UpdateColumn(sellanexGrid.Id);
				}
				else if (e.KeyCode == Keys.A && e.Control && !e.Shift && !e.Alt)
				{
					sellanexGrid.SelectAll();
				}
			}

			#endregion
		}

		#endregion

		#region Controllers

		/// <summary>
		/// One lazily created instance. Load registers it and EnableControllers toggles it, so both
		/// reach the same object.
		/// </summary>
		KeyController KeyProcessor => _keyController ?? (_keyController = new KeyController());

		/// <summary>
		/// Attached only to Status cells whose item failed. RemoveLoadingCircle stores the
		/// exception in the cell's Tag before adding this controller, and the casts in OnClick
		/// depend on that.
		/// </summary>
		class ErrorController: SourceGrid.Cells.Controllers.Button
		{
			public override void OnClick(CellContext sender, EventArgs e)
			{
				base.OnClick(sender, e);

				var cell = (Cell) sender.Cell;
				var exception = (SellanexException) cell.Tag;

				Helper.ShowError(exception);
			}
		}

		ErrorController ErrorProcessor => _errorController ?? (_errorController = new ErrorController());

		#endregion

		#region Overridden methods

		#region Column value creators

		/// <summary>
		/// Every create callback targets RowsCount - 1 because AddItem inserts the new row at the
		/// end before calling Create.
		/// </summary>
		void CreateIdColumn(string item)
		{
			// The row header's value is its own index, so the third item row shows 3.
			Id[RowsCount - 1] = CreateRowHeader(RowsCount - 1);
		}

		void CreateSourceColumn(string item)
		{
			Source[RowsCount - 1] = CreateFileNameCell(item);
		}

		void CreateDestinationColumn(string item)
		{
			// When the column is hidden no cell is made. UpdateDestinationColumn later checks
			// ExistsAt and creates the cell if a page change makes the column visible.
			bool destinationColumnVisible = IsColumnVisible(Destination);
			if (!destinationColumnVisible) return;

			var name = GetDestination(item);

			CreateDestinationCell(RowsCount - 1, name);
		}

		void CreateFromToColumns(string item)
		{
			bool fromToVisible = IsColumnVisible(Start);
			// This one callback fills both Start and End, which is why End is registered without
			// callbacks.
			if (fromToVisible) CreateFromToCell(RowsCount - 1, item);
		}

		void CreateStatusColumn(string item)
		{
			Status[RowsCount - 1] = CreateRegularCell(ItemStatus.Idle.ToString());
		}

		#endregion

		/// <summary>
		/// Frozen means no auto-sizing, no Delete/Ctrl+A, and no sorting by clicking the Status
		/// header, which sits in row 0.
		/// </summary>
		public void FreezeCells(bool freeze)
		{
			EnableAutoSize(!freeze);
			EnableControllers(!freeze);
			if (Status[0] is ColumnHeader header) header.AutomaticSortEnabled = !freeze;
		}

		public void UpdateCells()
		{
			// While the main window is busy the grid is only frozen; layout and column updates
			// wait for a later call.
			if (Global.MainWindow.IsBusy)
			{
				FreezeCells(true);
				return;
			}

			if (SelectionExists && Global.MainWindow.TabPageChanging)
				Selection.ResetSelection(false);

			FreezeCells(false);
			JustifyCells();
			UpdateColumns();
			PerformLayout();
		}

		/// <summary>
		/// Sets item rows to 28 px and splits the leftover width between Source and Destination.
		/// For example, if the other visible columns total 400 of 800 px, Source gets 400*2/3 = 266
		/// px and Destination 134 px. If Destination is hidden, Source takes all 400 px.
		/// </summary>
		void JustifyCells()
		{
			AutoSizeCells();
			for (int i = 1; i < RowsCount; i++)
				Rows[i].Height = 28;
			int availableWidth = VScroll ? Width : Width - GapBetweenButtons;
			foreach (SellanexGridColumnInfo colInfo in Columns)
			{
				if (colInfo != Source && colInfo != Destination && IsColumnVisible(colInfo))
					availableWidth -= colInfo.Width;
			}
			Source.Width = IsColumnVisible(Destination) ? availableWidth * 2 / 3 : availableWidth;
			if (IsColumnVisible(Destination))
				Destination.Width = availableWidth - Source.Width;
		}

		void UpdateColumns()
		{
			foreach (SellanexGridColumnInfo colInfo in Columns)
				UpdateColumn(colInfo);
		}

		/// <summary>
		/// Loops over the row count taken at the start. An update callback that returns false has
		/// removed its row and shifted later rows up, so the offset keeps each remaining row
		/// visited once. For example, if row 2 is removed at idx 2, idx 3 then visits row 2, which
		/// holds the former row 3.
		/// </summary>
		public void UpdateColumn(SellanexGridColumnInfo colInfo)
		{
			int numOfRemovedRows = 0;
			const int startRow = 0;
			int numOfRows = RowsCount;
			for (int idx = startRow; idx < numOfRows; idx++)
			{
				int row = idx - numOfRemovedRows;
				bool updated = colInfo.Update(row);
				if (!updated) numOfRemovedRows++;
			}
		}

		bool UpdateIdColumn(int row)
		{
			// Row 0 is the header and has no number to set.
			if (row == 0) return true;

			Id.SetValueAt(row, row);
			return true;
		}

		bool UpdateSourceColumn(int row)
		{
			// Runs only once a previous page exists, and checks each source against the current
			// page's format.
			if (row > 0 && Global.MainWindow.PreviousPage != null)
			{
				FileFormat format = Global.MainWindow.Format; //latest format
				var item = (string) Source.GetValueAt(row);

				// A source that no longer fits the format is replaced by its destination file in
				// the output folder if that file exists and fits. Otherwise the row is removed and
				// false is returned, so UpdateColumn adjusts its index.
				if (!format.IsOneOf(item))
				{
					//sometimes 'Source' has no value while 'Destination' has
					//e.g. processing
					object destination = Destination.GetValueAt(row);
					if (IsColumnVisible(Destination) && destination != null)
					{
						var destinationPath = ZlpPathHelper.Combine(Global.MainWindow.OutputFolder, destination.ToString());

						if (format.IsOneOf(destinationPath) && IoUtils.FileExists(destinationPath))
						{
							Source.SetValueAt(row, destinationPath);
						}
						else
						{
							RemoveRow(row);
							return false;
						}
					}
					else
					{
						RemoveRow(row);
						return false;
					}
				}
			}

			return true;
		}

		bool UpdateDestinationColumn(int row)
		{
			bool destinationColumnVisible = IsColumnVisible(Destination);

			// The header-row call sets column visibility once per pass. Item cells are rebuilt
			// only while the tab page is changing.
			if (row == 0)
			{
				Destination.Visible = destinationColumnVisible;
			}
			else if (row > 0 && Global.MainWindow.TabPageChanging)
			{
				if (destinationColumnVisible)
				{
					var item = (string) Source.GetValueAt(row);
					var name = GetDestination(item);

					var newFileName = ZlpPathHelper.GetFileNameFromFilePath(name);

					// The cell may be missing because CreateDestinationColumn skips it when the
					// column was hidden at add time.
					if (Destination.ExistsAt(row))
						Destination.SetValueAt(row, newFileName);
					else
						CreateDestinationCell(row, newFileName);
				}
			}

			return true;
		}

		bool UpdateFromToColumn(int row)
		{
			bool fromToVisible = IsColumnVisible(Start);
			if (row == 0)
			{
				Start.Visible = fromToVisible;
				End.Visible = fromToVisible;
			}
			else if (row > 0 && Global.MainWindow.TabPageChanging)
			{
				// Recreating the cells resets them to 0. That either copies a range from the
				// previous row or starts a new page-count lookup.
				if (fromToVisible) CreateFromToCell(row, (string) Source.GetValueAt(row));
			}

			return true;
		}

		bool UpdateStatusColumn(int row)
		{
			if (row > 0 && Global.MainWindow.TabPageChanging)
				Status.SetValueAt(row, ItemStatus.Idle.ToString());

			return true;
		}

		#endregion

		#region Methods

		/// <summary>
		/// The first argument is the column width. Source and Destination start at 0: JustifyCells
		/// sizes them, and EnableAutoSize only changes columns of width 0.
		/// </summary>
		protected override void InitializeColumns()
		{
			Id = CreateColumn(100, //default value
				Resources.IdColumnName,
				Resources.IdColumnDescription,
				CreateIdColumn,
				UpdateIdColumn,
				false);

			Source = CreateColumn(0, //default value
				Resources.SourceColumnName,
				Resources.SourceColumnDescription,
				CreateSourceColumn,
				UpdateSourceColumn,
				false);

			Destination = CreateColumn(0, //default value
				Resources.DestinationColumnName,
				Resources.DestinationColumnDescription,
				CreateDestinationColumn,
				UpdateDestinationColumn,
				false);

			Start = CreateColumn(100, //default values
				Resources.StartColumnName,
				Resources.FromColumnDescription,
				CreateFromToColumns,
				UpdateFromToColumn,
				false);

			End = CreateColumn(100, //default values
				Resources.EndColumnName,
				Resources.ToColumnDescription,
				null,
				null,
				false);

			Status = CreateColumn(100, //default values
				Resources.StatusColumnName,
				Resources.StatusColumnDescription,
				CreateStatusColumn,
				UpdateStatusColumn,
				true);
		}

		private NumericUpDown CreatePageNumbericEditor(int numOfPages)
		{
			// Range runs from 1 to the page count in steps of 1. One editor instance is shared by
			// a row's From and To cells.
			var numericUpDownEditor = new NumericUpDown(typeof(decimal), numOfPages, 1, 1);
			numericUpDownEditor.EditableMode = EditableMode.SingleClick;
			numericUpDownEditor.UseCellViewProperties = false;
			numericUpDownEditor.Control.Font = EditorFont;

			// Handle the TextChanged event on the text box hosted in the control to update the underlying cell's Value 
			// accordingly. It's generally a bad idea for editor controls (especially complex ones) to respond to each and 
			// every change to their value, as it is typically best to wait until the value has been committed fully before 
			// updating the cell value. But since this is a simple numeric up down control it doesn't matter.
			if (numericUpDownEditor.Control.Controls[1] is TextBox textBox)
				textBox.TextChanged += delegate
				{
					Cell C = numericUpDownEditor.EditCell as Cell;
					C.Value = numericUpDownEditor.GetEditedValue();
				};
			return numericUpDownEditor;
		}

		/// <summary>
		/// The worker only knows the row index it started with. If that row no longer holds the
		/// same file, the row that does is looked up; when none does, no cell is written.
		/// </summary>
		private void UpdateFromToCells(SellanexGridItem item, int numOfPages)
		{
			// This runs on the UI thread through Invoke. If duplicates are allowed, the search
			// stops at the first row with the same path, which need not be the row that started
			// the lookup.
			lock (this)
			{
				//since we released global lock, idx might be changed
				//this situation is really hard to handle
				int rowIndex = item.RowIndex;
				string itemFromSource = rowIndex < RowsCount ? (string) Source.GetValueAt(rowIndex) : null;
				for (int row = 1; itemFromSource != item.FileName && row < RowsCount; row++)
				{
					rowIndex = row;
					itemFromSource = (string) Source.GetValueAt(row);
				}
				if (itemFromSource != item.FileName) return;

				var fromCell = Start[rowIndex];
				var toCell = End[rowIndex];

				if (numOfPages > 0)
				{
					var numericUpDownEditor = CreatePageNumbericEditor(numOfPages);

					// Only cells still holding the placeholder 0 are filled, so values already
					// present are kept.
					if ((int) fromCell.Value == 0)
					{
						fromCell.Value = 1;
						fromCell.Editor = numericUpDownEditor;
					}

					if ((int) toCell.Value == 0)
					{
						toCell.Value = numOfPages;
						toCell.Editor = numericUpDownEditor;
					}
				}
				else
				{
					// A page count of 0 or less is treated as unreadable: the range is zeroed, an
					// error naming the file is shown, and the row is selected.
					fromCell.Value = toCell.Value = 0;

					var failedToGetPdfFileInfoTip = Resources.InvalidFileItemsTip;
					failedToGetPdfFileInfoTip =
						failedToGetPdfFileInfoTip.Replace("{file}", ZlpPathHelper.GetFileNameFromFilePath(itemFromSource));
					Global.MainWindow.ShowError(failedToGetPdfFileInfoTip);

					Selection.SelectRow(rowIndex, true);
				}
			}
		}

		/// <summary>
		/// Worker-thread body. The page count is read here, then marshalled to the UI thread before
		/// any cell is touched.
		/// </summary>
		void CalculateNumberOfPagesAndUpdateCells(object sender, DoWorkEventArgs e)
		{
			var sellanexGridItem = (SellanexGridItem) e.Argument;
			int numOfPages = SharpHelper.GetNumberOfPagesOfPdfFile(sellanexGridItem.FileName);

			if (InvokeRequired)
				Invoke((FromToCellsUpdator) UpdateFromToCells, new object[] {sellanexGridItem, numOfPages});
			else
				UpdateFromToCells(sellanexGridItem, numOfPages);
		}

		/// <summary>
		/// Both cells start at 0. If the previous row holds the same file and already has an
		/// editor, the range continues from it. For example, 1–5 of a 12-page file gives 6–12, and
		/// a previous range ending on page 12 gives 1–12. A reversed range such as 8–3 is read as
		/// 3–8.
		/// </summary>
		void CreateFromToCell(int row, string item)
		{
			var fromCell = CreateRegularCell(0);
			var toCell = CreateRegularCell(0);

			Start[row] = fromCell;
			End[row] = toCell;

			if (row > 1)
			{
				string prevItem = (string) Source.GetValueAt(row - 1);
				if (prevItem == item)
				{
					var prevFromCell = Start[row - 1];
					var prevToCell = End[row - 1];

					if (prevFromCell != null && prevToCell != null)
					{
						var numericUpDownEditor = (NumericUpDown) prevFromCell.Editor;
						if (numericUpDownEditor != null)
						{
							fromCell.Editor = toCell.Editor = numericUpDownEditor;

							// The shared editor's Maximum is the page count set in
							// CreatePageNumbericEditor.
							var totalNum = int.Parse(numericUpDownEditor.Control.Maximum.ToString());
							var left = int.Parse(prevFromCell.Value.ToString());
							var right = int.Parse(prevToCell.Value.ToString());
							if (left > right)
							{
								int tmp = left;
								left = right;
								right = tmp;
							}

							if (right < totalNum)
								fromCell.Value = right + 1;
							else
								fromCell.Value = 1;

							toCell.Value = totalNum;

							return;
						}
					}
				}
			}

			var backgroundWorker = new BackgroundWorker();
			backgroundWorker.DoWork += CalculateNumberOfPagesAndUpdateCells;
			// The row index captured here can be stale by the time the worker finishes, so
			// UpdateFromToCells looks the file up again.
			backgroundWorker.RunWorkerAsync(new SellanexGridItem(item, row));
		}

		static string GetDestination(string item)
		{
			return Global.CurrentPage.GetDestination(item);
		}

		static bool IsColumnVisible(SellanexGridColumnInfo colInfo)
		{
			return Global.CurrentPage.IsColumnVisible(colInfo);
		}

		void CreateDestinationCell(int row, string item)
		{
			Destination[row] = CreateFileNameCell(item);
		}

		private bool _canSelectionMoveUp;
		/// <summary>
		/// Recomputed on every read, so the value always reflects the current selection.
		/// </summary>
		public bool CanSelectionMoveUp
		{
			get
			{
				UpdateSelectionRelatedMembers();
				return _canSelectionMoveUp;
			}
		}
		
		private bool _canSelectionMoveDown;
		public bool CanSelectionMoveDown
		{
			get
			{
				UpdateSelectionRelatedMembers();
				return _canSelectionMoveDown;
			}
		}
		
		/// <summary>
		/// The target is the single selected row, except that a grid with exactly one item (header
		/// plus one row) always targets row 1. The result is an empty string unless that path
		/// exists and is a PDF.
		/// </summary>
		public string OperateItem
		{
			get
			{
				string result = string.Empty;
				int target = -1;
				if (SingleSelected) target = SelectedRowsIndex[0];
				if (RowsCount == 2) target = 1;

				if (target != -1)
				{
					var item = (string) Source.GetValueAt(target);
					if (IoUtils.FileExists(item) && FileFormat.PdfFiles.IsOneOf(item))
						result = item;
				}

				return result;
			}
		}

		/// <summary>
		/// Same target rule as OperateItem; returns null when there is no target.
		/// </summary>
		public RowInfo OperateRow
		{
			get
			{
				int target = -1;
				if (SingleSelected) target = SelectedRowsIndex[0];
				if (RowsCount == 2) target = 1;

				return target == -1 ? null : Rows[target];
			}
		}

		public SellanexGrid()
		{
			InitializeComponent();
			AttachEventHandler();
		}

		void AttachEventHandler()
		{
			// Fires before rows are removed, while Source values can still be read. The range runs
			// from StartIndex up to, but not including, StartIndex + Count.
			Rows.RowsRemoving += delegate(object sender, IndexRangeEventArgs indexRange)
			{
				int from = indexRange.StartIndex, to = from + indexRange.Count;
				for (int idx = from; idx < to; idx++)
				{
					var item = (string) Source.GetValueAt(idx);
					if (item != null) RootFolderTable.Remove(item);
				}
			};
		}

		#region Button handlers

		/// <summary>
		/// Creates the three licensing buttons as child controls. OnPaint positions and shows them.
		/// Deactivate passes ShowButtons as its callback so the visible buttons switch afterwards.
		/// </summary>
		private void InitializeComponent()
		{
			this._buyNow = new Elegant.Ui.Button();
			this._registerNow = new Elegant.Ui.Button();
			this._deactivate = new Elegant.Ui.Button();
			
			// 
			// _buyNow
			// 
			this._buyNow.Click += delegate { Helper.BuyNow(); };
			this._buyNow.Id = "F6F67D34-4CAA-4ca2-9CA5-26762B9AFF9E";
			this._buyNow.LargeImages.Images.AddRange(new[] { new ControlImage("Normal", Resources.BuyNow) });
			this._buyNow.Name = "_buyNow";
			this._buyNow.Size = new Size(144, 160);
			this._buyNow.SmallImages.Images.AddRange(new[] { new ControlImage("Normal", Resources.BuyNow) });
			this._buyNow.TabIndex = 0;
			this._buyNow.Text = Resources.SellanexGrid_BuyNow;
			this._buyNow.ImageAlign = ContentAlignment.TopCenter;
			this._buyNow.TextAlign = ContentAlignment.BottomCenter;
			this._buyNow.InformativenessMinimumLevel = "Elegant.Ui.ButtonInformativenessLevel:LargeImage";
			this._buyNow.Anchor = AnchorStyles.None;
			// 
			// _registerNow
			// 
			this._registerNow.Click += delegate { Licensing.Activate(Helper.ActOnActivated); };
			this._registerNow.Id = "2DDD2250-6C39-4348-961E-A3CCA2695B7A";
			this._registerNow.LargeImages.Images.AddRange(new[] { new ControlImage("Normal", Resources.Unlock) });
			this._registerNow.Name = "_registerNow";
			this._registerNow.Size = new Size(144, 160);
			this._registerNow.SmallImages.Images.AddRange(new[] { new ControlImage("Normal", Resources.Unlock) });
			this._registerNow.TabIndex = 0;
			this._registerNow.Text = Resources.SellanexGrid_RegisterNow;
			this._registerNow.ImageAlign = ContentAlignment.TopCenter;
			this._registerNow.TextAlign = ContentAlignment.BottomCenter;
			this._registerNow.InformativenessMinimumLevel = "Elegant.Ui.ButtonInformativenessLevel:LargeImage";
			this._registerNow.ScreenTip.Caption = Resources.RegisterNowScreenTip_Caption;
			this._registerNow.ScreenTip.Text = Resources.RegisterNowScreenTip_Text.Replace("{AppName}", "Batch PDF Pro");
			this._registerNow.Anchor = AnchorStyles.None;
			// 
			// _deactivate
			// 
			_deactivate.Click += delegate { Licensing.Deactivate(ShowButtons); };
			_deactivate.Id = "F80593B1-4432-4346-A5AE-AF84158B4E7C";
			_deactivate.LargeImages.Images.AddRange(new[] { new ControlImage("Normal", Resources.Deactivate) });
			_deactivate.Name = "_deactivate";
			_deactivate.Size = new Size(144, 160);
			_deactivate.SmallImages.Images.AddRange(new[] { new ControlImage("Normal", Resources.Deactivate) });
			_deactivate.TabIndex = 0;
			_deactivate.Text = Resources.Deactivate_Title;
			_deactivate.ImageAlign = ContentAlignment.TopCenter;
			_deactivate.TextAlign = ContentAlignment.BottomCenter;
			_deactivate.InformativenessMinimumLevel = "Elegant.Ui.ButtonInformativenessLevel:LargeImage";
			_deactivate.ScreenTip.Caption = Resources.Deactivate_ScreenTipTitle.Replace("{AppName}", "Batch PDF Pro");
			_deactivate.ScreenTip.Text = Resources.Deactivate_ScreenTipText.Replace("{AppName}", "Batch PDF Pro");
			_deactivate.Anchor = AnchorStyles.None;
			// 
			// SellanexGrid
			// 
			this.Controls.Add(this._buyNow);
			this.Controls.Add(this._registerNow);
			this.Controls.Add(this._deactivate);
			
		}
		public void HideButtons()
		{
			_buyNow.Hide();
			_registerNow.Hide();
			_deactivate.Hide();
		}

		public void ShowButtons()
		{
			// An activated licence shows only Deactivate; otherwise Buy and Register show and
			// Deactivate is hidden.
			if (Licensing.IsActivated)
			{
				_deactivate.Show();
				_deactivate.BringToFront();
				_buyNow.Hide();
				_registerNow.Hide();
			}
			else
			{
				_buyNow.Show();
				_buyNow.BringToFront();
				_registerNow.Show();
				_registerNow.BringToFront();
				_deactivate.Hide();
			}
		}

		/// <summary>
		/// Centres the two buttons as one group with the gap between them. For instance, with width
		/// 600, 144 px buttons and a gap of 20, Buy sits at (600-144-144-20)/2 = 146 and Register
		/// at 146+144+20 = 310.
		/// </summary>
		void PlaceButtons()
		{
			if (!Licensing.IsActivated)
			{
				_buyNow.Top = _registerNow.Top = (Height - _buyNow.Height)/2;
				_buyNow.Left = (Width - _buyNow.Width - _registerNow.Width - GapBetweenButtons)/2;
				_registerNow.Left = _buyNow.Left + _buyNow.Width + GapBetweenButtons;
			}
			else
			{
				_deactivate.Top = (Height - _deactivate.Height)/2;
				_deactivate.Left = (Width - _deactivate.Width)/2;
			}
		}

		#endregion

		#region Utils

		/// <summary>
		/// All cell factories apply GridFont so every cell shares the grid's font.
		/// </summary>
		Header CreateHeader(object value)
		{
			var cell = new Header(value);
			cell.View.Font = GridFont;
			return cell;
		}

		RowHeader CreateRowHeader(object value)
		{
			var cell = new RowHeader(value) { View = {Font = GridFont} };
			return cell;
		}

		Cell CreateFileNameCell(string text)
		{
			var cell = CreateRegularCell(text);
			cell.ToolTipText = text;
			return cell;
		}

		Cell CreateRegularCell(object value)
		{
			var cell = new Cell(value);
			cell.View.Font = GridFont;
			return cell;
		}

		LoadingCircle CreateLoadingCircle()
		{
			var circle = new LoadingCircle
			{
				BackColor = Color.Transparent,
				Color = Color.Black,
				ForeColor = Color.Black,
				InnerCircleRadius = 8,
				Name = "loadingCircle",
				NumberSpoke = 24,
				OuterCircleRadius = 9,
				RotationSpeed = 80,
				Size = new Size(38, 23),
				SpokeThickness = 4,
				StylePreset = LoadingCircle.StylePresets.IE7,
				TabIndex = 0,
				Active = true
			};

			return circle;
		}

		/// <summary>
		/// Rewrites each destination name as its file name without extension followed by the
		/// current DestinationFormat.Extension, taken as it is.
		/// </summary>
		public void UpdateOutputExtension()
		{
			string extension = Global.CurrentPage.DestinationFormat.Extension;
			for (int row = 1; row < RowsCount; row++)
			{
				var cell = Destination[row];
				var item = (string) Source.GetValueAt(row);
				var name = Global.CurrentPage.GetDestination(item);

				cell.Value = ZlpPathHelper.GetFileNameWithoutExtension(name) + extension;
			}
		}

		/// <summary>
		/// Moving up is possible unless the selection is one block starting at row 1; {1,2,4}
		/// allows it because 4 is not 3. If it is that block, moving down is allowed, since an
		/// all-rows selection has already returned false. Otherwise moving down is possible unless
		/// the block ends at the last row: with rows 1–5, {4,5} gives up true and down false.
		/// </summary>
		void UpdateSelectionRelatedMembers()
		{
			int[] rows = SelectedRowsIndex;
			if (!SelectionExists || AllSelected)
			{
				_canSelectionMoveUp = _canSelectionMoveDown = false;
				return;
			}

			const int first = 0;
			int numOfRowsSelected = rows.Length;

			//1 _canSelectionMoveUp
			_canSelectionMoveUp = false;
			int prev = first;
			for (int i = 0; i < numOfRowsSelected; i++)
			{
				int rowIndex = rows[i];
				if (rowIndex != prev + 1)
				{
					_canSelectionMoveUp = true;
					break;
				}

				prev = rowIndex;
			}

			//2 _canSelectionMoveDown
			if (!_canSelectionMoveUp)
			{
				_canSelectionMoveDown = true;
				return;
			}

			_canSelectionMoveDown = false;
			int prevFromTail = RowsCount;
			for (int i = numOfRowsSelected - 1; i >= 0; i--)
			{
				int rowIndex = rows[i];
				if (rowIndex != prevFromTail - 1)
				{
					_canSelectionMoveDown = true;
					break;
				}

				prevFromTail = rowIndex;
			}
		}

		/// <summary>
		/// Repeated swaps carry the row down to the last position, and selection state moves with
		/// each row. Removing the last row then fires RowsRemoving for the path.
		/// </summary>
		void RemoveRow(int rowPos)
		{
			for (int row = rowPos + 1; row < RowsCount; row++)
				MoveUpOneRow(row);

			Rows.Remove(RowsCount - 1);

			Global.MainWindow.UpdateRibbon();
		}

		public override void RemoveSelection()
		{
			base.RemoveSelection();
			Global.MainWindow.UpdateRibbon();
		}

		void MoveUpOneRow(int rowIndex)
		{
			// Row 1 and the header row 0 never move up.
			if (rowIndex <= 1 || rowIndex >= RowsCount) return;

			// Selection is swapped after Rows.Move, so each flag follows the content that moved.
			bool thisIsSelected = Selection.IsSelectedRow(rowIndex);
			bool prevIsSelected = Selection.IsSelectedRow(rowIndex - 1);

			Rows.Move(rowIndex, rowIndex - 1);

			Selection.SelectRow(rowIndex, prevIsSelected);
			if (prevIsSelected)
				Selection.Focus(new Position(rowIndex, Source.Index), false);

			Selection.SelectRow(rowIndex - 1, thisIsSelected);
			if (thisIsSelected)
				Selection.Focus(new Position(rowIndex - 1, Source.Index), false);
		}

		/// <summary>
		/// Selected rows in an unbroken run starting at row 1 cannot move and are skipped. Once any
		/// row has moved, every later selected row moves, adjacent ones included. For example,
		/// {1,2,4,5} becomes {1,2,3,4}.
		/// </summary>
		public void MoveUpSelection()
		{
			int[] rowsSelected = Selection.GetSelectionRegion().GetRowsIndex();
			bool firstMoveSkipped = false;
			int prev = 0;
			for (int rowIdx = 0; rowIdx < rowsSelected.Length; rowIdx++)
			{
				int rowIndex = rowsSelected[rowIdx];
				if (rowIndex == prev + 1)
				{
					//its pevious row is also selected, skip
					if (firstMoveSkipped) MoveUpOneRow(rowIndex);
				}
				else
				{
					MoveUpOneRow(rowIndex);
					firstMoveSkipped = true;
				}

				prev = rowIndex;
			}
		}

		void MoveDownOneRow(int rowIndex)
		{
			// The last row cannot move down and the header cannot move at all.
			if (rowIndex >= RowsCount - 1 || rowIndex < 1) return;

			bool thisIsSelected = Selection.IsSelectedRow(rowIndex);
			bool nextIsSelected = Selection.IsSelectedRow(rowIndex + 1);

			// Here selection is swapped before Rows.Move, the reverse of MoveUpOneRow's order.
			Selection.SelectRow(rowIndex, nextIsSelected);
			if (nextIsSelected)
				Selection.Focus(new Position(rowIndex, Source.Index), false);

			Selection.SelectRow(rowIndex + 1, thisIsSelected);
			if (thisIsSelected)
				Selection.Focus(new Position(rowIndex + 1, Source.Index), false);

			Rows.Move(rowIndex, rowIndex + 1);
		}

		/// <summary>
		/// Mirrors MoveUpSelection from the bottom. With rows 1–6 and {2,5,6} selected, 6 and 5
		/// stay put and 2 moves to 3.
		/// </summary>
		public void MoveDownSelection()
		{
			int[] rows = Selection.GetSelectionRegion().GetRowsIndex();
			bool firstMoveSkipped = false;
			int tail = RowsCount;
			for (int idx = rows.Length - 1; idx >= 0; idx--)
			{
				int rowIndex = rows[idx];
				if (rowIndex == tail - 1)
				{
					//its next row is also selected, skip
					if (firstMoveSkipped) MoveDownOneRow(rowIndex);
				}
				else
				{
					MoveDownOneRow(rowIndex);
					firstMoveSkipped = true;
				}

				tail = rowIndex;
			}
		}

		#endregion

		#region Over rides

		/// <summary>
		/// Licensing buttons appear only while the grid has no items, and are re-centred on every
		/// paint.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			if (HasItems)
			{
				HideButtons();
			}
			else
			{
				PlaceButtons();
				ShowButtons();
			}
		}

		void EnableControllers(bool enabled)
		{
			KeyProcessor.Enabled = enabled;
		}

		void EnableAutoSize(bool enabled)
		{
			AutoSize = enabled;
			AutoStretchColumnsToFitWidth = enabled;

			AutoSizeMode sizeMode = enabled ? AutoSizeMode.EnableAutoSize 
				| AutoSizeMode.EnableStretch : AutoSizeMode.None;
			foreach (SellanexGridColumnInfo colInfo in Columns)
			{
				// Only columns whose Width is 0 at this point get the auto-size mode.
				if (colInfo.Width == 0) colInfo.AutoSizeMode = sizeMode;
			}
		}

		#endregion
		#region Event handlers

		/// <summary>
		/// AddItem also calls this with null arguments, so the arguments must stay unused.
		/// </summary>
		void SelectionSelectionChanged(object sender, RangeRegionChangedEventArgs e)
		{
			UpdateSelectionRelatedMembers();
			Global.MainWindow.UpdateMoveGroup();
			if (Global.CurrentPage.SelectionSensitive && !Global.MainWindow.IsBusy)
				Global.CurrentPage.UpdatePage();
		}

		protected override void OnSortedRangeRows(SortRangeRowsEventArgs e)
		{
			base.OnSortedRangeRows(e);

			// Sorting moves the rows, so the numbers are rewritten to follow the new order.
			for (int row = 1; row < RowsCount; row++)
				Id.Update(row);
		}

		#endregion

		#region Public methods

		public void Load()
		{
			// Leaves only the header row, fixed along with the row-header column.
			RowsCount = 1;
			FixedRows = 1;
			FixedColumns = 1;

			//Controllers
			Controller.AddController(KeyProcessor);

			// Iterates Columns, so the columns must already exist when this runs.
			foreach (SellanexGridColumnInfo colInfo in Columns)
			{
				CreateColumnHeader(colInfo);

				colInfo.Visible = IsColumnVisible(colInfo);
			}

			JustifyCells();

			//Selection
			Selection.EnableMultiSelection = true;
			Selection.SelectionChanged += SelectionSelectionChanged;
		}

		/// <summary>
		/// Returns false for a missing file, a file the current page rejects, or, unless redundancy
		/// is allowed, a path already listed (ignoring case under the current culture). Column
		/// widths are not justified here; AddItems does that once after its loop.
		/// </summary>
		public bool AddItem(string item)
		{
			if (!IoUtils.FileExists(item)) return false;

			var thisPage = Global.CurrentPage;
			if (!thisPage.IsValidItem(item)) return false;

			int newRowIdx = RowsCount;
			//Does source allow same items to be added multiple times?
			if (!thisPage.AllowRedundancy)
			{
				for (int row = 1; row < RowsCount; row++)
				{
					var itemInRow = (string) Source.GetValueAt(row);
					bool sameItem = itemInRow.Equals(item, StringComparison.CurrentCultureIgnoreCase);
					if (sameItem) return false;
				}
			}

			//Add the row besides count
			Rows.Insert(newRowIdx);
			Rows[newRowIdx].Height = 28;
			foreach (SellanexGridColumnInfo colInfo in Columns)
				colInfo.Create(item);

			//Just to refresh a couple of member variables
			SelectionSelectionChanged(null, null);

			return true;
		}

		public void AddItems(string[] items)
		{
			if (items != null)
				foreach (string item in items)
					AddItem(item);

			JustifyCells();
		}

		public void AddLoadingCircle(int row)
		{
			//add loading cirlce at the end of row
			var circle = CreateLoadingCircle();
			// The status text is cleared so the spinner, linked to this cell's position, is the
			// only thing shown.
			var cell = Status[row];
			cell.Value = string.Empty;
			var position = new Position(row, Status.Index);
			var linkControlVal = new LinkedControlValue(circle, position);
			LinkedControls.Add(linkControlVal);
			this.ArrangeLinkedControls();

			// Parallel runs only refresh the cell. Otherwise the row being processed becomes the
			// only selected and focused row.
			if (Global.CurrentPage.IsParallel)
			{
				Status.Update(row);
			}
			else
			{
				Selection.ResetSelection(false);
				Selection.SelectRow(row, true);
				Selection.FocusRow(row);
			}
		}

		public void RemoveLoadingCircle(ProcessItemEventArgs e)
		{
			int index = e.Index;
			// The spinner is unlinked before the final status text is written into the cell.
			LinkedControls.RemoveByPosition(index, Status.Index);
			var cell = Status[e.Index];
			cell.Value = e.Status.ToString();
			Status.Update(index);

			if (e.Status != ItemStatus.Error) return;

			cell.Tag = e.Exception;
			// The FindController check keeps repeated errors on the same cell from stacking
			// controllers; the Tag always holds the latest exception.
			if (cell.FindController(typeof (ErrorController)) == null)
				cell.AddController(ErrorProcessor);
		}

		#endregion
		#endregion

		private partial struct SellanexGridItem
		{
			/// <summary>
			/// Carries the file path and its starting row to the page-count worker.
			/// </summary>
			public SellanexGridItem(string fileName, int row)
			{
				FileName = fileName;
				RowIndex = row;
			}
		}
	}
}
