/*
 * A zoom-in button skinned with four bitmap resources through Elegant.Ui, one per visual state. On
 * first use of the type, its static constructor ensures the shared Vista product exists. It then
 * registers four texture glyphs and a ButtonSkin, all named with the prefix that ContextId
 * returns. Whenever the skin changes, each button state's background is set to one of those
 * glyphs.
 */
using System;
using System.Drawing;
using Elegant.Ui;
using BatchPDFPro.Utilities;

namespace BatchPDFPro.Previewer
{
    internal class VistaStyleZoomInButton : Elegant.Ui.Button
    {
        static VistaStyleZoomInButton()
        {
            AddSkin();
        }

        private static void AddSkin()
        {
            // Other Vista-style buttons add this same product, so it is created only if none has
            // yet.
            if          (!SkinManager.ContainsProduct("Vista"))
            {
                SkinManager.AddProduct("Vista");
            }
            
            Glyph glyph;

            // If the Normal glyph is found, the glyphs and skin were already added, so nothing is
            // registered twice.
            if          (SkinManager.TryGetGlyph("VistaStyleZoomInButton.Normal", out glyph))
            {
                return;
            }

            TextureGlyph textureGlyph = ((TextureGlyph)(SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaStyleZoomInButton.Normal")));
            textureGlyph.Texture = Properties.Resources.ZoomInButtonNormal;
            textureGlyph = ((TextureGlyph)(SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaStyleZoomInButton.Hovered")));
            textureGlyph.Texture = Properties.Resources.ZoomInButtonHovered;
            textureGlyph = ((TextureGlyph)(SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaStyleZoomInButton.Pressed")));
            textureGlyph.Texture = Properties.Resources.ZoomInButtonPressed;
            textureGlyph = ((TextureGlyph)(SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaStyleZoomInButton.Disabled")));
            textureGlyph.Texture = Properties.Resources.ZoomInButtonDisabled;
            // Registered last, under the name ContextId reports, after the glyphs its states refer
            // to.
            SkinManager.AddNewSkin("Vista", typeof(ButtonSkin), "VistaStyleZoomInButton");
        }

        public VistaStyleZoomInButton()
        {
            // Width and height come from the Normal bitmap.
            Size = Properties.Resources.ZoomInButtonNormal.Size;
        }

        protected override void OnSkinChanged(EventArgs e)
        {
            base.OnSkinChanged(e);
            // Each unchecked state uses the glyph of the same kind: plain uses Normal, Default
            // uses Hovered, and so on.
            Skin.GetPaintInformation(ButtonState.Unchecked).BackgroundGlyphName = ("VistaStyleZoomInButton.Normal");
            Skin.GetPaintInformation(ButtonState.UncheckedDefault).BackgroundGlyphName = ("VistaStyleZoomInButton.Hovered");
            Skin.GetPaintInformation(ButtonState.UncheckedPressed).BackgroundGlyphName = ("VistaStyleZoomInButton.Pressed");
            Skin.GetPaintInformation(ButtonState.UncheckedDisabled).BackgroundGlyphName = ("VistaStyleZoomInButton.Disabled");
            // In the checked states each glyph is one step lower: CheckedPressed shows Hovered and
            // CheckedDisabled shows Pressed.
            Skin.GetPaintInformation(ButtonState.Checked).BackgroundGlyphName = ("VistaStyleZoomInButton.Normal");
            Skin.GetPaintInformation(ButtonState.CheckedDefault).BackgroundGlyphName = ("VistaStyleZoomInButton.Normal");
            Skin.GetPaintInformation(ButtonState.CheckedPressed).BackgroundGlyphName = ("VistaStyleZoomInButton.Hovered");
            Skin.GetPaintInformation(ButtonState.CheckedDisabled).BackgroundGlyphName = ("VistaStyleZoomInButton.Pressed");
            Skin.GetPaintInformation(ButtonState.Default).BackgroundGlyphName = ("VistaStyleZoomInButton.Hovered");
        }

        /// <summary>
        /// Matches the skin name given to AddNewSkin in AddSkin.
        /// </summary>
        public override string ContextId
        {
            get
            {
                return "VistaStyleZoomInButton";
            }
        }
    }
}
