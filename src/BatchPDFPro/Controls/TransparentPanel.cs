/*
 * Panel with a transparent back color whose background is painted from the current skin's
 * popup-menu glyph instead of a solid fill.
 */
using System.Windows.Forms;
using Control = System.Windows.Forms.Control;
using Panel = System.Windows.Forms.Panel;
using PaintEventArgs = System.Windows.Forms.PaintEventArgs;
using SkinManager = Elegant.Ui.SkinManager;
using TextureGlyph = Elegant.Ui.TextureGlyph;

namespace BatchPDFPro.Controls
{
  /// <summary>
  /// Transparent panel that paints the popup menu skin background
  /// </summary>
  internal sealed class TransparentPanel : Panel
  {
    public TransparentPanel()
    {
      // Make it transparent
      SetStyle(ControlStyles.SupportsTransparentBackColor, true);
      BackColor = System.Drawing.Color.Transparent;
    }

    // Overrides of Control members
    protected override void OnPaintBackground(PaintEventArgs e)
    {
      // If the glyph is missing or is not a TextureGlyph, nothing is painted.
      TextureGlyph borderedVisualBackground = SkinManager.GetGlyph("PopupMenu.Normal.Background") as TextureGlyph;
      if (null == borderedVisualBackground)
      {
        return;
      }
      // Renders over the whole client area, not only the clip rectangle.
      borderedVisualBackground.Render(this, e.Graphics, ClientRectangle);
    }
  }
}
