/*
 * Provides the matching "previous" button, built the same way as the next button but with its own
 * glyph names and images. A static constructor registers, once per process, four texture glyphs
 * and a button skin under the "Vista" product. Each instance takes the normal image's size. When
 * the skin changes, each button state is mapped to one of those glyphs. ContextId returns the skin
 * name registered in AddSkin.
 */
using System;
using Elegant.Ui;
using BatchPDFPro.Properties;

namespace BatchPDFPro
{
    internal class VistaStylePreviousButton : Button
    {
        static VistaStylePreviousButton() {
            AddSkin();
        }

        #region AddSkin
        static void AddSkin() {
            if (!SkinManager.ContainsProduct("Vista")) {
                SkinManager.AddProduct("Vista");
            }

            Glyph glyph;
            // Finding the normal glyph is taken to mean that all four glyphs and the skin were
            // added earlier, for example by another instance.
            if (SkinManager.TryGetGlyph("VistaPreviousButton.Normal", out glyph)) {
                return;
            }

            TextureGlyph textureGlyph = (TextureGlyph)SkinManager.AddNewGlyph("Vista",
                    typeof(TextureGlyph), "VistaPreviousButton.Normal");
            textureGlyph.Texture = Resources.PreviousButtonNormal;

            textureGlyph = (TextureGlyph)SkinManager.AddNewGlyph("Vista",
                    typeof(TextureGlyph), "VistaPreviousButton.Hovered");
            textureGlyph.Texture = Resources.PreviousButtonHovered;

            textureGlyph = (TextureGlyph)SkinManager.AddNewGlyph("Vista",
                    typeof(TextureGlyph), "VistaPreviousButton.Pressed");
            textureGlyph.Texture = Resources.PreviousButtonPressed;

            textureGlyph = (TextureGlyph)SkinManager.AddNewGlyph("Vista",
                    typeof(TextureGlyph), "VistaPreviousButton.Disabled");
            textureGlyph.Texture = Resources.PreviousButtonDisabled;

            // Registered after the glyphs, under the name that ContextId returns.
            SkinManager.AddNewSkin("Vista", typeof(ButtonSkin), "VistaPreviousButton");
        }
        #endregion

        public VistaStylePreviousButton() {
            // Fits the control to the normal image's dimensions.
            this.Size = Resources.PreviousButtonNormal.Size;
        }

        protected override void OnSkinChanged(EventArgs e) {
            base.OnSkinChanged(e);

            Skin.GetPaintInformation(ButtonState.Normal).BackgroundGlyphName = "VistaPreviousButton.Normal";
            Skin.GetPaintInformation(ButtonState.Hot).BackgroundGlyphName = "VistaPreviousButton.Hovered";
            Skin.GetPaintInformation(ButtonState.Pressed).BackgroundGlyphName = "VistaPreviousButton.Pressed";
            Skin.GetPaintInformation(ButtonState.Disabled).BackgroundGlyphName = "VistaPreviousButton.Disabled";

            // IsChecked
            Skin.GetPaintInformation(ButtonState.Checked).BackgroundGlyphName = "VistaPreviousButton.Normal";
            // Checked-hot and checked-pressed both use the hovered image; checked-disabled uses
            // the pressed image.
            Skin.GetPaintInformation(ButtonState.Checked_Hot).BackgroundGlyphName = "VistaPreviousButton.Hovered";
            Skin.GetPaintInformation(ButtonState.Checked_Pressed).BackgroundGlyphName = "VistaPreviousButton.Hovered";
            Skin.GetPaintInformation(ButtonState.Checked_Disabled).BackgroundGlyphName = "VistaPreviousButton.Pressed";

            // Hovered and Hot both map to the hovered glyph.
            Skin.GetPaintInformation(ButtonState.Hovered).BackgroundGlyphName = "VistaPreviousButton.Hovered";
        }

        public override string ContextId
        {
            get
            {
                return "VistaPreviousButton";
            }
        }
    }
}
