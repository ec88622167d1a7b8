/*
 * Defines a ribbon button drawn from four fit-to-screen bitmaps instead of the default skin look.
 * The static constructor registers those bitmaps as named texture glyphs, plus a button skin,
 * under the Vista product once per process. Each instance then points every button state at one of
 * those glyphs after the base has applied its skin.
 */
using System;
using Elegant.Ui;

namespace BatchPDFPro {
    class VistaStyleFitToScreenButton : Button {
        static VistaStyleFitToScreenButton() {
            AddSkin();
        }

        static void AddSkin() {
            // Adds the Vista product only when it is absent, so the glyphs below always have a
            // product to attach to.
            if (!SkinManager.ContainsProduct("Vista"))
                SkinManager.AddProduct("Vista");

            Glyph g;

            // Only the Normal glyph is probed. If it exists, all four glyphs and the skin are
            // treated as already registered and nothing is added again.
            if (!SkinManager.TryGetGlyph("VistaStyleFitToScreenButton.Normal", out g)) {
                TextureGlyph tg = (TextureGlyph)SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaStyleFitToScreenButton.Normal");
                tg.Texture = BatchPDFPro.Properties.Resources.FitToScreenButtonNormal;
                tg = (TextureGlyph)SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaStyleFitToScreenButton.Hovered");
                tg.Texture = BatchPDFPro.Properties.Resources.FitToScreenButtonHovered;
                tg = (TextureGlyph)SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaStyleFitToScreenButton.Pressed");
                tg.Texture = BatchPDFPro.Properties.Resources.FitToScreenButtonPressed;
                tg = (TextureGlyph)SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaStyleFitToScreenButton.Disabled");
                tg.Texture = BatchPDFPro.Properties.Resources.FitToScreenButtonDisabled;

                // This skin name is the same string ContextId returns.
                SkinManager.AddNewSkin("Vista", typeof(ButtonSkin), "VistaStyleFitToScreenButton");
            }
        }

        public VistaStyleFitToScreenButton() {
            // Makes the button match the normal bitmap's pixel size.
            this.Size = BatchPDFPro.Properties.Resources.FitToScreenButtonNormal.Size;
        }

        protected override void OnSkinChanged(EventArgs e) {
            // The assignments below run after the base has applied the skin, so they replace
            // whatever background glyphs it set.
            base.OnSkinChanged(e);
            {
                Skin.GetPaintInformation(ButtonState.Normal).BackgroundGlyphName = "VistaStyleFitToScreenButton.Normal";

                Skin.GetPaintInformation(ButtonState.Hovered).BackgroundGlyphName = "VistaStyleFitToScreenButton.Hovered";

                Skin.GetPaintInformation(ButtonState.Pressed).BackgroundGlyphName = "VistaStyleFitToScreenButton.Pressed";

                Skin.GetPaintInformation(ButtonState.Disabled).BackgroundGlyphName = "VistaStyleFitToScreenButton.Disabled";

                // Checked and unchecked states reuse the plain Normal, Hovered and Pressed glyphs,
                // so a checked button looks the same as an unchecked one.
                Skin.GetPaintInformation(ButtonState.Normal_Checked).BackgroundGlyphName = "VistaStyleFitToScreenButton.Normal";

                Skin.GetPaintInformation(ButtonState.Normal_Unchecked).BackgroundGlyphName = "VistaStyleFitToScreenButton.Normal";

                Skin.GetPaintInformation(ButtonState.Hovered_Checked).BackgroundGlyphName = "VistaStyleFitToScreenButton.Hovered";

                Skin.GetPaintInformation(ButtonState.Pressed_Checked).BackgroundGlyphName = "VistaStyleFitToScreenButton.Pressed";

                Skin.GetPaintInformation(ButtonState.Hovered_Unchecked).BackgroundGlyphName = "VistaStyleFitToScreenButton.Hovered";
            }
        }

        public override string ContextId {
            get {
                // Returns the name the skin was registered under in AddSkin.
                return "VistaStyleFitToScreenButton";
            }
        }
    }
}
