using System;
using System.Drawing;
using System.Windows.Forms;
using BatchPDFPro.Properties;
using Elegant.Ui;
using PJLControls;
using Button = Elegant.Ui.Button;
using Control = System.Windows.Forms.Control;
using Point = System.Drawing.Point;

namespace BatchPDFPro.Controls
{
  /// <summary>
  /// Gallery for the font color
  /// </summary>
  internal partial class ColorGallery : Button
  {
    private Color _selectedColor;

    // Position (relative to the ribbon) of the control.
    private const int LocationAdjustmentX = 50;
    private const int LocationAdjustmentY = 50;

    // Our position relative to the main form
    private Point PreferredLocation
    {
      get
      {
        // Going to screen coordinates and back through the same control returns Parent.Location
        // unchanged. A parent at (10, 20) gives (60, 70).
        Point relativeParentPosition = PointToClient(PointToScreen(Parent.Location));
        relativeParentPosition.X += LocationAdjustmentX;
        relativeParentPosition.Y += LocationAdjustmentY;

        return relativeParentPosition;
      }
    }

    public Color HoveredColor
    {
      get { return _colorPanel.HoveredColor; }
    }

    public Color SelectedColor
    {
      get { return _selectedColor; }
      set
      {
        _selectedColor = value;
        Invalidate();
      }
    }

    /// <summary>
    /// Handlers attach straight to the panel. The handler in InitializeColorPanel is registered
    /// first, so _selectedColor is already updated when outside handlers run.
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
      // Color picker
      _colorPanel = new ColorPanel();

      // Initializing the default color as Black (mmust be before
      // InitializeColorPanel)
      _selectedColor = Color.Black;
      InitializeColorPanel();

      // Control image
      LargeImages.Images.AddRange(new[]
      {
        new ControlImage("Normal", Resources.FontColor)
      });
    }

    /// <summary>
    /// Draws the control
    /// </summary>
    /// <param name="pevent">Paint args</param>
    protected override void OnPaintBackground(PaintEventArgs pevent)
    {
      base.OnPaintBackground(pevent);

      Rectangle controlRect = pevent.ClipRectangle;
      // The bar is 5 pixels narrower than the control, centred, 10 pixels above the bottom edge
      // and 12 pixels thick. With Width 40 and a full clip, it runs from x 2 to x 37.
      int line1Width = Width - 5;
      int x1 = (controlRect.Width - line1Width)/2;
      int y1 = controlRect.Height - 10;
      int x2 = x1 + line1Width;
      int y2 = y1;
      var point1 = new Point(x1, y1);
      var point2 = new Point(x2, y2);
      Graphics g = pevent.Graphics;
      var pen = new Pen(_selectedColor, 12);
      g.DrawLine(pen, point1, point2);
    }

    /// <summary>
    /// Initializes '_colorPanel' with default properties
    /// </summary>
    private void InitializeColorPanel()
    {
      _colorPanel.ColorWellSize = new Size(32, 32);
      _colorPanel.ColorSortOrder = ColorSortOrder.Spectrum;
      _colorPanel.Name = "colorPanel";
      _colorPanel.TabIndex = 13;
      _colorPanel.Visible = false;
      _colorPanel.SelectedColorChanged += delegate(object sender, ColorChangedEventArgs args)
      {
        _colorPanel.Hide();
        _selectedColor = _colorPanel.SelectedColor;
      };
      // Global.MainWindow must already exist when this control is constructed. After a resize the
      // panel is refitted only while it is visible.
      Global.MainWindow.Resize += delegate(object sender, EventArgs args)
      {
        if (_colorPanel.Visible)
        {
          RefreshColorPanel();
        }
      };
      // Any click on the panel closes it, whether or not a colour was picked.
      _colorPanel.MouseClick += delegate(object sender, MouseEventArgs args)
      {
        HideColorPanel();
      };
    }

    /// <summary>
    /// Click event handler
    /// </summary>
    /// <param name="e">Event args</param>
    protected override void OnClick(EventArgs e)
    {
      base.OnClick(e);
      RefreshColorPanel();
    }

    /// <summary>
    /// Refreshes the '_colorPanel' scale and position in conjunction with the
    /// main window (Global.MainWindow).
    /// </summary>
    private void RefreshColorPanel()
    {
      // Main window does not knows about the color pick control?
      MainForm mainWindow = Global.MainWindow;
      // The panel joins the form only on the first open. Its location is fixed then, and later
      // opens update only its size.
      if (mainWindow != null && !mainWindow.Controls.Contains(_colorPanel))
      {
        // Set the location of the '_colorPanel' control relative to the form
        _colorPanel.Location = new Point(5, PreferredLocation.Y + 15);
        mainWindow.Controls.Add(_colorPanel);

        _colorPanel.ResetSelectedColor();
      }

      // Resize the panel using the main window size
      _colorPanel.Size = new Size(Global.MainWindow.Width - 15,
        Global.MainWindow.RibbonBar.Height);

      // Reset the color
      _colorPanel.ResetSelectedColor();

      // Display our color panel
      _colorPanel.Show();
      // Keeps the panel above the other form controls it overlaps.
      _colorPanel.BringToFront();
    }

    public void HideColorPanel()
    {
      _colorPanel.Hide();
    }
  }
}
