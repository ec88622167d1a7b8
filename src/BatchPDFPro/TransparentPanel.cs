using System.Drawing;
using System.Windows.Forms;
using Elegant.Ui;

namespace BatchPDFPro {
	// Instead of CustomControl from the SDK, we use this work-around for beautiful background
	internal sealed class TransparentPanel : Panel {

		public TransparentPanel() {
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			BackColor = Color.Transparent;
		}

		protected override void OnPaintBackground(PaintEventArgs e) {
			// Draws the skin's popup-menu texture; if the skin has no TextureGlyph, nothing is
			// painted and the transparent back color shows.
			if (SkinManager.GetGlyph("PopupMenu.Normal.Background") is TextureGlyph) {
				var glyph = (TextureGlyph)SkinManager.GetGlyph("PopupMenu.Normal.Background");
				glyph.Render(this, e.Graphics, ClientRectangle);
			}
		}
	}
}
