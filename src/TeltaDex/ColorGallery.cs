/*
 * A ribbon button shows the current colour as a thick bar along its bottom and, when clicked,
 * opens a colour panel over the main window. The button owns the panel and passes its selection
 * and hover events through, so outside handlers attach to the panel itself. The first click adds
 * the panel to the main window. Every click resizes, resets and shows it. Picking a colour hides
 * the panel and stores the colour, which repaints the bar. The main window must exist when the
 * button is built, because its Resize event is hooked then.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using System.Drawing;

using Elegant.Ui;

using ZetaLongPaths;

using TeltaDex;
using PJLControls;
using TeltaDex.Properties;

using System.Drawing.Drawing2D;

using System.Collections.Generic;


namespace TeltaDex
{
    internal partial class ColorGallery : Elegant.Ui.Button
    {
        private const int LocationAdjustmentX = 50;
        private const int LocationAdjustmentY = 50;

        private Point PreferredLocation
        {
            get
            {
                // Converting to screen and straight back through the same control returns
                // Parent.Location unchanged, so the result is the parent's location plus 50 on
                // each axis; a parent at (0, 40) gives (50, 90).
                var point = PointToClient(PointToScreen((Parent.Location)));
                point.X += LocationAdjustmentX;
                point.Y += LocationAdjustmentY;
                return point;
            }
        }

        public Color HoveredColor => _colorPanel.HoveredColor;

        private Color _selectedColor;
        public Color SelectedColor
        {
            get { return _selectedColor; }
            set
            {
                _selectedColor = value;
                // Invalidating here makes the bar in OnPaintBackground redraw in the new colour.
                Invalidate();
            }
        }

        /// <summary>
        /// Handlers attach to the panel directly, so the sender they get is the panel; the handler
        /// hooked in InitializeColorPanel is added first and runs first, so SelectedColor is
        /// already updated when they run.
        /// </summary>
        public event ColorChangedEventHandler SelectedColorChanged
        {
            add { _colorPanel.SelectedColorChanged += value; }
            remove { _colorPanel.SelectedColorChanged -= value; }
        }

        public event ColorChangedEventHandler HoveredColorChanged
        {
            add { _colorPanel.HoveredColorChanged += value; }
            remove { _colorPanel.HoveredColorChanged -= value; }
        }

        public ColorGallery()
        {
            // The panel must exist before InitializeColorPanel, which configures it and hooks its
            // events.
            _colorPanel = new ColorPanel();
            _selectedColor = Color.Black;
            InitializeColorPanel();

            LargeImages.Images.AddRange(new ControlImage[] 
            {
                new ControlImage("Normal", Resources.FontColor),
            });
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);

            // The bar is Width minus 5 pixels long, centred across the clip rectangle and 10
            // pixels above its bottom; for a 60 by 50 area it runs from x 2 to x 57 at y 40, drawn
            // 12 pixels thick.
            Rectangle bounds = pevent.ClipRectangle;
            var w = Width - 5;
            var x1 = (bounds.Width - w) / 2;
            var y1 = bounds.Height - 10;
            var x2 = x1 + w;
            var y2 = y1;
            var point1 = new Point(x1, y1);
            var point2 = new Point(x2, y2);
            var g = pevent.Graphics;
            var pen = new Pen(_selectedColor, 12);
            g.DrawLine(pen, point1, point2);
        }

        private void InitializeColorPanel()
        {
            _colorPanel.ColorWellSize = new Size(32, 32);
            _colorPanel.ColorSortOrder = ColorSortOrder.HueRGB;
            _colorPanel.Name = "colorPanel";
            _colorPanel.TabIndex = 13;
            _colorPanel.Visible = false;

            // Picking a colour closes the panel and stores the colour through SelectedColor.
            _colorPanel.SelectedColorChanged += (sender, args) => 
            {
                _colorPanel.Hide();
                SelectedColor = _colorPanel.SelectedColor;
            };

            // Only a visible panel is refitted when the window resizes; a hidden one is refitted
            // on the next click.
            Global.MainWindow.Resize += (sender, args) =>
                {
                    if (_colorPanel.Visible)
                    {
                        RefreshColorPanel();
                    }
                };

            // Any click on the panel closes it.
            _colorPanel.MouseClick += (sender, args) => HideColorPanel();
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            RefreshColorPanel();
        }

        private void RefreshColorPanel()
        {
            var mainForm = Global.MainWindow;
            if (mainForm != null && !mainForm.Controls.Contains(_colorPanel))
            {
                // Only the first call adds the panel to the main window, at x 5 and 15 pixels
                // below PreferredLocation.Y; the panel then stays in the window, so later calls
                // skip this block.
                _colorPanel.Location = new Point(5, PreferredLocation.Y + 15);
                mainForm.Controls.Add(_colorPanel);
                _colorPanel.ResetSelectedColor();
            }

            // Each call fits the panel to the window width less 15 and the ribbon bar's height,
            // then shows it above the window's other controls.
            _colorPanel.Size = new Size(Global.MainWindow.Width - 15,
                                            Global.MainWindow.RibbonBar.Height);
            _colorPanel.ResetSelectedColor();
            _colorPanel.Show();
            _colorPanel.BringToFront();
        }

        public void HideColorPanel()
        {
            // Hiding leaves the panel in the main window's controls, ready to be shown again.
            _colorPanel.Hide();
        }
    }
}
