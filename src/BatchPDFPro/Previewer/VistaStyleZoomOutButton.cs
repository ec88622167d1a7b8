/*
 * A zoom-out button whose four state images come from bitmap resources through the Elegant.Ui skin
 * system. The static constructor registers the shared Vista product if absent, four texture glyphs
 * and a ButtonSkin, all named after the button. It stops early when the Normal glyph already
 * exists. After each skin change, every checked and unchecked state gets one of the four glyphs as
 * its background.
 */
using System;
using System.Drawing;
using Elegant.Ui;

namespace BatchPDFPro.Previewer
{
    internal class VistaStyleZoomOutButton : Elegant.Ui.Button
    {
        static VistaStyleZoomOutButton()
        {
            AddSkin();
        }

        private static void AddSkin()
        {
            // The Vista product is common to the Vista-style buttons, so whichever type loads
            // first creates it.
            if          (!SkinManager.ContainsProduct("Vista"))
            {
                SkinManager.AddProduct("Vista");
            }

            Glyph glyph;

            // An existing Normal glyph means this type's glyphs and skin are already present.
            if          (SkinManager.TryGetGlyph("VistaStyleZoomOutButton.Normal", out glyph))
            {
                return;
            }

            TextureGlyph textureGlyph = ((TextureGlyph)(SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaStyleZoomOutButton.Normal")));
            textureGlyph.Texture = Properties.Resources.ZoomOutButtonNormal;
            textureGlyph = ((TextureGlyph)(SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaStyleZoomOutButton.Hovered")));
            textureGlyph.Texture = Properties.Resources.ZoomOutButtonHovered;
            textureGlyph = ((TextureGlyph)(SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaStyleZoomOutButton.Pressed")));
            textureGlyph.Texture = Properties.Resources.ZoomOutButtonPressed;
            textureGlyph = ((TextureGlyph)(SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaStyleZoomOutButton.Disabled")));
            textureGlyph.Texture = Properties.Resources.ZoomOutButtonDisabled;
            // The skin name matches ContextId and is added only after its four glyphs exist.
            SkinManager.AddNewSkin("Vista", typeof(ButtonSkin), "VistaStyleZoomOutButton");
        }

        public VistaStyleZoomOutButton()
        {
            // Sized to the Normal bitmap.
            Size = Properties.Resources.ZoomOutButtonNormal.Size;
        }

        protected override void OnSkinChanged(EventArgs e)
        {
            base.OnSkinChanged(e);
            // Unchecked states take their own glyphs: Normal, Hovered, Pressed and Disabled in
            // order.
            Skin.GetPaintInformation(ButtonState.Unchecked).BackgroundGlyphName = ("VistaStyleZoomOutButton.Normal");
            Skin.GetPaintInformation(ButtonState.UncheckedDefault).BackgroundGlyphName = ("VistaStyleZoomOutButton.Hovered");
            Skin.GetPaintInformation(ButtonState.UncheckedPressed).BackgroundGlyphName = ("VistaStyleZoomOutButton.Pressed");
            Skin.GetPaintInformation(ButtonState.UncheckedDisabled).BackgroundGlyphName = ("VistaStyleZoomOutButton.Disabled");
            // Checked states reuse lighter glyphs: Normal for plain and Default, Hovered for
            // Pressed, and Pressed for Disabled.
            Skin.GetPaintInformation(ButtonState.Checked).BackgroundGlyphName = ("VistaStyleZoomOutButton.Normal");
            Skin.GetPaintInformation(ButtonState.CheckedDefault).BackgroundGlyphName = ("VistaStyleZoomOutButton.Normal");
            Skin.GetPaintInformation(ButtonState.CheckedPressed).BackgroundGlyphName = ("VistaStyleZoomOutButton.Hovered");
            Skin.GetPaintInformation(ButtonState.CheckedDisabled).BackgroundGlyphName = ("VistaStyleZoomOutButton.Pressed");
            Skin.GetPaintInformation(ButtonState.Default).BackgroundGlyphName = ("VistaStyleZoomOutButton.Hovered");
        }

        /// <summary>
        /// The name used to register this button's skin in AddSkin.
        /// </summary>
        public override string ContextId
        {
            get
            {
                return "VistaStyleZoomOutButton";
            }

        }
    }
}
