/*
 * Works as a color picker button: a click shows a ColorPanel hosted on the main window, and the
 * button paints a thick bar in the current color along its bottom. RefreshColorPanel adds the
 * panel to Global.MainWindow on first use, sizes it to the window width and ribbon height, resets
 * its selection and brings it to the front. Picking a color hides the panel and stores the color,
 * and a main-window resize re-sizes the panel while it is visible.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BatchPDFPro.Properties;
using Elegant.Ui;
using PJLControls;
using TeltaDex;

namespace BatchPDFPro.Controls {
	/// <summary>
	///     Represents a control that allows the user to select a color.
	/// </summary>
	internal class ColorGallery : Elegant.Ui.Button {
		#region Constants

		private const int LocationAdjustmentX = 50;
		private const int LocationAdjustmentY = 50;

		#endregion Constants

		#region Fields

		private ColorPanel _colorPanel;

		/// <summary>
		/// We only want a value of SelectedColor.
		/// </summary>
		private Color _selectedColor = Color.Black;

		#endregion Fields

		#region Private

		/// <summary>
		/// PointToScreen followed by PointToClient on the same control returns the point unchanged,
		/// so this is Parent.Location plus 50 on each axis; a parent at (10, 20) gives (60, 70).
		/// </summary>
		private Point PreferredLocation {
			get {
				var p = PointToClient(PointToScreen(Parent.Location));
				p.X += LocationAdjustmentX;
				p.Y += LocationAdjustmentY;
				return p;
			}
		}

		#endregion Private

		#region Properties

		public Color HoveredColor {
			get { return _colorPanel.HoveredColor; }
		}

		public Color SelectedColor {
			get { return _selectedColor; }
			set {
				_selectedColor = value;
				Invalidate();
			}
		}

		#endregion Properties

		#region Events

		public event ColorChangedEventHandler SelectedColorChanged {
			add { _colorPanel.SelectedColorChanged += value; }
			remove { _colorPanel.SelectedColorChanged -= value; }
		}

		public event ColorChangedEventHandler HoveredColorChanged {
			add { _colorPanel.HoveredColorChanged += value; }
			remove { _colorPanel.HoveredColorChanged -= value; }
		}

		#endregion Events

		public ColorGallery() {
			InitializeColorPanel();

			LargeImages.Images.AddRange(
				new ControlImage("Normal", Resources.FontColor));
		}

		/// <summary>
		/// Draws a 12-pixel-wide line, Width - 5 long, centred in the clip rectangle and 10 pixels
		/// above its bottom; a 40x60 clip on a 40-wide button gives a line from (2, 50) to (37,
		/// 50).
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pevent) {
			base.OnPaintBackground(pevent);

			Rectangle clip = pevent.ClipRectangle;
			int lineLength = Width - 5;
			int x = (clip.Width - lineLength) / 2;
			int y = clip.Height - 10;
			int xx = x + lineLength;
			int yy = y;
			var from = new Point(x, y);
			var to = new Point(xx, yy);

			Graphics g = pevent.Graphics;
			var drawPen = new Pen(_selectedColor, 12);
			g.DrawLine(drawPen, from, to);
		}

		private void InitializeColorPanel() {
			_colorPanel = new ColorPanel {
				ColorWellSize = new Size(32, 32),
				ColorSortOrder = ColorSortOrder.SortLeftToRight,
				Name = "colorPanel",
				// This value(13) is important because it directly affects whether the color panel can be draw outside of the  main window
				TabIndex = 13,
				Visible = false
			};

			_colorPanel.SelectedColorChanged += (sender, args) => {
				_colorPanel.Hide();
				_selectedColor = _colorPanel.SelectedColor;
			};

			Global.MainWindow.Resize += (sender, args) => {
				if (_colorPanel.Visible)
					RefreshColorPanel();
			};

			_colorPanel.MouseClick += (sender, args) => HideColorPanel();
		}

		protected override void OnClick(EventArgs e) {
			base.OnClick(e);
			RefreshColorPanel();
		}

		private void RefreshColorPanel() {
			var mainForm = Global.MainWindow;

			if (mainForm != null) {
				if (!mainForm.Controls.Contains(_colorPanel)) {
					// Position is set only on first insertion: x is fixed at 5 and y is
					// PreferredLocation.Y + 15, so a parent at y 20 puts the panel at y 85.
					_colorPanel.Location = new Point(5, PreferredLocation.Y + 15);
					mainForm.Controls.Add(_colorPanel);

					_colorPanel.ResetSelectedColor();
				}
			}

			_colorPanel.Size =
				new Size(Global.MainWindow.Width - 15, Global.MainWindow.RibbonBar.Height);

			_colorPanel.ResetSelectedColor();
			_colorPanel.Show();
			_colorPanel.BringToFront();
		}

		public void HideColorPanel() {
			_colorPanel.Hide();
		}
	}
}
