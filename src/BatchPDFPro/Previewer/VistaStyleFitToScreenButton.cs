/*
 * A button drawn with four bitmap resources, one per visual state, through the Elegant.Ui skin
 * system. The static constructor runs once per type. It adds a shared Vista product if needed,
 * then four texture glyphs named after the button, then a ButtonSkin under that same name, which
 * ContextId also returns. Each skin change points every checked and unchecked button state at one
 * of those four glyphs.
 */
using System;
using System.Drawing;
using Elegant.Ui;

namespace BatchPDFPro.Previewer
{
    internal class VistaStyleFitToScreenButton : Elegant.Ui.Button
    {
        static VistaStyleFitToScreenButton()
        {
            AddSkin();
        }

        private static void AddSkin()
        {
            // The Vista product is shared by the three Vista buttons, and any of them may register
            // first, so it is added only when missing.
            if          (!SkinManager.ContainsProduct("Vista"))
            {
                SkinManager.AddProduct("Vista");
            }

            Glyph glyph;

            // An existing Normal glyph is taken to mean the whole set is registered, and the
            // method returns without adding anything.
            if          (SkinManager.TryGetGlyph("VistaStyleFitToScreenButton.Normal", out glyph))
            {
                return;
            }

            TextureGlyph textureGlyph = ((TextureGlyph)(SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaStyleFitToScreenButton.Normal")));
            textureGlyph.Texture = Properties.Resources.FitToScreenButtonNormal;
            textureGlyph = ((TextureGlyph)(SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaStyleFitToScreenButton.Hovered")));
            textureGlyph.Texture = Properties.Resources.FitToScreenButtonHovered;
            textureGlyph = ((TextureGlyph)(SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaStyleFitToScreenButton.Pressed")));
            textureGlyph.Texture = Properties.Resources.FitToScreenButtonPressed;
            textureGlyph = ((TextureGlyph)(SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaStyleFitToScreenButton.Disabled")));
            textureGlyph.Texture = Properties.Resources.FitToScreenButtonDisabled;
            // The skin is added after the four glyphs it names, under the string ContextId
            // returns.
            SkinManager.AddNewSkin("Vista", typeof(ButtonSkin), "VistaStyleFitToScreenButton");
        }

        public VistaStyleFitToScreenButton()
        {
            // The button takes the pixel size of the Normal bitmap.
            Size = Properties.Resources.FitToScreenButtonNormal.Size;
        }

        protected override void OnSkinChanged(EventArgs e)
        {
            base.OnSkinChanged(e);
            // Unchecked states map one to one: plain to Normal, Default to Hovered, Pressed to
            // Pressed, Disabled to Disabled.
            Skin.GetPaintInformation(ButtonState.Unchecked).BackgroundGlyphName = ("VistaStyleFitToScreenButton.Normal");
            Skin.GetPaintInformation(ButtonState.UncheckedDefault).BackgroundGlyphName = ("VistaStyleFitToScreenButton.Hovered");
            Skin.GetPaintInformation(ButtonState.UncheckedPressed).BackgroundGlyphName = ("VistaStyleFitToScreenButton.Pressed");
            Skin.GetPaintInformation(ButtonState.UncheckedDisabled).BackgroundGlyphName = ("VistaStyleFitToScreenButton.Disabled");
            // Checked states shift one step back: plain and Default show Normal, Pressed shows
            // Hovered, and Disabled shows Pressed.
            Skin.GetPaintInformation(ButtonState.Checked).BackgroundGlyphName = ("VistaStyleFitToScreenButton.Normal");
            Skin.GetPaintInformation(ButtonState.CheckedDefault).BackgroundGlyphName = ("VistaStyleFitToScreenButton.Normal");
            Skin.GetPaintInformation(ButtonState.CheckedPressed).BackgroundGlyphName = ("VistaStyleFitToScreenButton.Hovered");
            Skin.GetPaintInformation(ButtonState.CheckedDisabled).BackgroundGlyphName = ("VistaStyleFitToScreenButton.Pressed");
            Skin.GetPaintInformation(ButtonState.Default).BackgroundGlyphName = ("VistaStyleFitToScreenButton.Hovered");
        }

        /// <summary>
        /// Same string as the skin name registered in AddSkin.
        /// </summary>
        public override string ContextId
        {
            get
            {
                return "VistaStyleFitToScreenButton";
            }
        }
    }
}
