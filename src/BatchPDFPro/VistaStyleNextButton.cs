/*
 * Gives a button four custom background images, one each for normal, hovered, pressed and
 * disabled. The static constructor registers these images once as texture glyphs under the "Vista"
 * skin product, along with a button skin. Each instance sizes itself to the normal image.
 * OnSkinChanged points every button state, including the checked states, at one of those glyph
 * names. ContextId returns the same skin name passed to AddNewSkin.
 */
using System.Drawing;
using System;
using Elegant.Ui;
using BatchPDFPro.Properties;

namespace BatchPDFPro
{
    internal class VistaStyleNextButton : Button
    {
        static VistaStyleNextButton()
        {
            AddSkin();
        }

        #region AddSkin
        static void AddSkin()
        {
            // The product must exist before glyphs or skins can be added under it.
            if (!SkinManager.ContainsProduct("Vista"))
            {
                SkinManager.AddProduct("Vista");
            }

            Glyph glyph;
            // If the normal glyph exists, all four glyphs and the skin are assumed registered, so
            // nothing is added twice.
            if (SkinManager.TryGetGlyph("VistaNextButton.Normal", out glyph))
            {
                return;
            }

            TextureGlyph textureGlyph = (TextureGlyph)SkinManager.AddNewGlyph("Vista",
                    typeof(TextureGlyph), "VistaNextButton.Normal");
            textureGlyph.Texture = Resources.NextButtonNormal;

            textureGlyph = (TextureGlyph)SkinManager.AddNewGlyph("Vista",
                    typeof(TextureGlyph), "VistaNextButton.Hovered");
            textureGlyph.Texture = Resources.NextButtonHovered;

            textureGlyph = (TextureGlyph)SkinManager.AddNewGlyph("Vista",
                    typeof(TextureGlyph), "VistaNextButton.Pressed");
            textureGlyph.Texture = Resources.NextButtonPressed;

            textureGlyph = (TextureGlyph)SkinManager.AddNewGlyph("Vista",
                    typeof(TextureGlyph), "VistaNextButton.Disabled");
            textureGlyph.Texture = Resources.NextButtonDisabled;

            SkinManager.AddNewSkin("Vista", typeof(ButtonSkin), "VistaNextButton");
        }
        #endregion

        public VistaStyleNextButton()
        {
            // The button matches the bitmap's pixel size so the texture is drawn unscaled.
            this.Size = Resources.NextButtonNormal.Size;
        }

        protected override void OnSkinChanged(EventArgs e)
        {
            // The base call runs first so the state mappings below are applied on top of the skin
            // it sets up.
            base.OnSkinChanged(e);

            Skin.GetPaintInformation(ButtonState.Normal).BackgroundGlyphName = "VistaNextButton.Normal";
            Skin.GetPaintInformation(ButtonState.Hot).BackgroundGlyphName = "VistaNextButton.Hovered";
            Skin.GetPaintInformation(ButtonState.Pressed).BackgroundGlyphName = "VistaNextButton.Pressed";
            Skin.GetPaintInformation(ButtonState.Disabled).BackgroundGlyphName = "VistaNextButton.Disabled";

            // IsChecked
            Skin.GetPaintInformation(ButtonState.Checked).BackgroundGlyphName = "VistaNextButton.Normal";
            // The checked states reuse the same four glyphs; checked-pressed shows the hovered
            // image and checked-disabled shows the pressed image.
            Skin.GetPaintInformation(ButtonState.Checked_Hot).BackgroundGlyphName = "VistaNextButton.Hovered";
            Skin.GetPaintInformation(ButtonState.Checked_Pressed).BackgroundGlyphName = "VistaNextButton.Hovered";
            Skin.GetPaintInformation(ButtonState.Checked_Disabled).BackgroundGlyphName = "VistaNextButton.Pressed";

            Skin.GetPaintInformation(ButtonState.Hovered).BackgroundGlyphName = "VistaNextButton.Hovered";
        }

        public override string ContextId
        {
            get
            {
                // Must equal the skin name registered in AddSkin.
                return "VistaNextButton";
            }
        }
    }
}
