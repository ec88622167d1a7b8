/*
 * Defines a ribbon button painted with four zoom-in bitmaps. Its static constructor registers
 * those bitmaps as texture glyphs, along with a button skin, under the Vista product the first
 * time the type is used. Each instance maps all of its button states onto those glyphs whenever
 * its skin changes.
 */
using System;
using Elegant.Ui;

namespace BatchPDFPro {
    class VistaStyleZoomInButton : Button {
        static VistaStyleZoomInButton() {
            AddSkin();
        }

        static void AddSkin() {
            // Creates the Vista product only if missing, before any glyph is attached to it.
            if (!SkinManager.ContainsProduct("Vista"))
                SkinManager.AddProduct("Vista");

            Glyph g;

            // Checks just the Normal glyph. When it is already present, all four glyphs and the
            // skin are assumed registered and the block is skipped.
            if (!SkinManager.TryGetGlyph("VistaStyleZoomInButton.Normal", out g)) {
                TextureGlyph tg = (TextureGlyph)SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaStyleZoomInButton.Normal");
                tg.Texture = BatchPDFPro.Properties.Resources.ZoomInButtonNormal;
                tg = (TextureGlyph)SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaStyleZoomInButton.Hovered");
                tg.Texture = BatchPDFPro.Properties.Resources.ZoomInButtonHovered;
                tg = (TextureGlyph)SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaStyleZoomInButton.Pressed");
                tg.Texture = BatchPDFPro.Properties.Resources.ZoomInButtonPressed;
                tg = (TextureGlyph)SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaStyleZoomInButton.Disabled");
                tg.Texture = BatchPDFPro.Properties.Resources.ZoomInButtonDisabled;

                // Registered under the same string that ContextId returns.
                SkinManager.AddNewSkin("Vista", typeof(ButtonSkin), "VistaStyleZoomInButton");
            }
        }

        public VistaStyleZoomInButton() {
            // Sizes the button to the normal bitmap's dimensions.
            this.Size = BatchPDFPro.Properties.Resources.ZoomInButtonNormal.Size;
        }

        protected override void OnSkinChanged(EventArgs e) {
            // Runs the base handler first, so the glyph names set below override the ones the skin
            // supplied.
            base.OnSkinChanged(e);
            {
                Skin.GetPaintInformation(ButtonState.Normal).BackgroundGlyphName = "VistaStyleZoomInButton.Normal";

                Skin.GetPaintInformation(ButtonState.Hovered).BackgroundGlyphName = "VistaStyleZoomInButton.Hovered";

                Skin.GetPaintInformation(ButtonState.Pressed).BackgroundGlyphName = "VistaStyleZoomInButton.Pressed";

                Skin.GetPaintInformation(ButtonState.Disabled).BackgroundGlyphName = "VistaStyleZoomInButton.Disabled";

                // The checked and unchecked variants fall back to the Normal, Hovered and Pressed
                // glyphs, giving checked buttons no distinct look.
                Skin.GetPaintInformation(ButtonState.Normal_Checked).BackgroundGlyphName = "VistaStyleZoomInButton.Normal";

                Skin.GetPaintInformation(ButtonState.Normal_Unchecked).BackgroundGlyphName = "VistaStyleZoomInButton.Normal";

                Skin.GetPaintInformation(ButtonState.Hovered_Checked).BackgroundGlyphName = "VistaStyleZoomInButton.Hovered";

                Skin.GetPaintInformation(ButtonState.Pressed_Checked).BackgroundGlyphName = "VistaStyleZoomInButton.Pressed";

                Skin.GetPaintInformation(ButtonState.Hovered_Unchecked).BackgroundGlyphName = "VistaStyleZoomInButton.Hovered";
            }
        }

        public override string ContextId {
            get {
                // Matches the skin name registered in AddSkin.
                return "VistaStyleZoomInButton";
            }
        }
    }
}
