/*
 * Defines a ribbon button painted with four zoom-out bitmaps rather than the default skin. A
 * static constructor registers the bitmaps as named texture glyphs and a button skin under the
 * Vista product, once per process. Every instance then assigns those glyphs to its button states
 * after each skin change.
 */
using System;
using Elegant.Ui;

namespace BatchPDFPro {
    class VistaStyleZoomOutButton : Button {
        static VistaStyleZoomOutButton() {
            AddSkin();
        }

        static void AddSkin() {
            // The Vista product is added only if it does not exist yet, so the glyphs below have a
            // product to belong to.
            if (!SkinManager.ContainsProduct("Vista"))
                SkinManager.AddProduct("Vista");

            Glyph g;

            // Only the Normal glyph is checked. If it is found, the other three glyphs and the
            // skin are taken as registered too.
            if (!SkinManager.TryGetGlyph("VistaStyleZoomOutButton.Normal", out g)) {
                TextureGlyph tg = (TextureGlyph)SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaStyleZoomOutButton.Normal");
                tg.Texture = BatchPDFPro.Properties.Resources.ZoomOutButtonNormal;
                tg = (TextureGlyph)SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaStyleZoomOutButton.Hovered");
                tg.Texture = BatchPDFPro.Properties.Resources.ZoomOutButtonHovered;
                tg = (TextureGlyph)SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaStyleZoomOutButton.Pressed");
                tg.Texture = BatchPDFPro.Properties.Resources.ZoomOutButtonPressed;
                tg = (TextureGlyph)SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaStyleZoomOutButton.Disabled");
                tg.Texture = BatchPDFPro.Properties.Resources.ZoomOutButtonDisabled;

                // The skin is registered under the same string ContextId returns.
                SkinManager.AddNewSkin("Vista", typeof(ButtonSkin), "VistaStyleZoomOutButton");
            }
        }

        public VistaStyleZoomOutButton() {
            // Gives the button the normal bitmap's pixel size.
            this.Size = BatchPDFPro.Properties.Resources.ZoomOutButtonNormal.Size;
        }

        protected override void OnSkinChanged(EventArgs e) {
            // Called before the glyph assignments so that they replace the base skin's background
            // glyphs.
            base.OnSkinChanged(e);
            {
                Skin.GetPaintInformation(ButtonState.Normal).BackgroundGlyphName = "VistaStyleZoomOutButton.Normal";

                Skin.GetPaintInformation(ButtonState.Hovered).BackgroundGlyphName = "VistaStyleZoomOutButton.Hovered";

                Skin.GetPaintInformation(ButtonState.Pressed).BackgroundGlyphName = "VistaStyleZoomOutButton.Pressed";

                Skin.GetPaintInformation(ButtonState.Disabled).BackgroundGlyphName = "VistaStyleZoomOutButton.Disabled";

                // Checked and unchecked states reuse the Normal, Hovered and Pressed glyphs, so
                // checking the button does not change its appearance.
                Skin.GetPaintInformation(ButtonState.Normal_Checked).BackgroundGlyphName = "VistaStyleZoomOutButton.Normal";

                Skin.GetPaintInformation(ButtonState.Normal_Unchecked).BackgroundGlyphName = "VistaStyleZoomOutButton.Normal";

                Skin.GetPaintInformation(ButtonState.Hovered_Checked).BackgroundGlyphName = "VistaStyleZoomOutButton.Hovered";

                Skin.GetPaintInformation(ButtonState.Pressed_Checked).BackgroundGlyphName = "VistaStyleZoomOutButton.Pressed";

                Skin.GetPaintInformation(ButtonState.Hovered_Unchecked).BackgroundGlyphName = "VistaStyleZoomOutButton.Hovered";
            }
        }

        public override string ContextId {
            get {
                // The same name AddSkin used when registering the skin.
                return "VistaStyleZoomOutButton";
            }
        }
    }
}
