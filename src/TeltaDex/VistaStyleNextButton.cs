/*
 * Button drawn from four next-button images, registered once in the shared skin manager under the
 * product "Vista" together with a ButtonSkin named "VistaNextButton". The static constructor does
 * the registration. OnSkinChanged then points each plain and toggle button state at one of those
 * glyphs. ContextId returns the same name the skin was registered under.
 */
namespace TeltaDex {
    using Elegant.Ui;

    using global::TeltaDex.Properties;

    using TextureGlyph = Elegant.Ui.TextureGlyph;

    internal class VistaStyleNextButton : Button {
        /// <summary>
        /// A static constructor runs once for the type, before the first instance is created, so
        /// registration is not repeated for each button.
        /// </summary>
        static VistaStyleNextButton() {
            AddSkin();
        }

        private static void AddSkin() {
            // The product is created only when missing, because the previous-button class
            // registers into the same product.
            if(!SkinManager.ContainsProduct("Vista")) {
                SkinManager.AddProduct("Vista");
            }

            Glyph dummy;
            // If the Normal glyph already exists, the other glyphs and the skin are skipped too,
            // so the set is treated as registered all at once.
            if(SkinManager.TryGetGlyph("VistaNextButton.Normal", out dummy)) {
                return;
            }

            // The cast matches the glyph type passed to AddNewGlyph.
            TextureGlyph normal = (TextureGlyph)SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaNextButton.Normal");
            normal.Texture = TeltaDex.Properties.Resources.NextButtonNormal;

            TextureGlyph hovered = (TextureGlyph)SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaNextButton.Hovered");
            hovered.Texture = TeltaDex.Properties.Resources.NextButtonHovered;

            TextureGlyph pressed = (TextureGlyph)SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaNextButton.Pressed");
            pressed.Texture = TeltaDex.Properties.Resources.NextButtonPressed;

            TextureGlyph disabled = (TextureGlyph)SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaNextButton.Disabled");
            disabled.Texture = TeltaDex.Properties.Resources.NextButtonDisabled;

            SkinManager.AddNewSkin("Vista", typeof(ButtonSkin), "VistaNextButton");
        }

        public VistaStyleNextButton() {
            // The control takes the size of the normal image.
            Size = TeltaDex.Properties.Resources.NextButtonNormal.Size;
        }

        protected override void OnSkinChanged(System.EventArgs e) {
            // The base call runs first, and the glyph names are then written onto the skin it
            // leaves in Skin.
            base.OnSkinChanged(e);

            Skin.GetPaintInformation(ButtonState.ButtonUp).BackgroundGlyphName = "VistaNextButton.Normal";
            Skin.GetPaintInformation(ButtonState.ButtonHover).BackgroundGlyphName = "VistaNextButton.Hovered";
            Skin.GetPaintInformation(ButtonState.ButtonDown).BackgroundGlyphName = "VistaNextButton.Pressed";
            Skin.GetPaintInformation(ButtonState.ButtonDisabled).BackgroundGlyphName = "VistaNextButton.Disabled";

            Skin.GetPaintInformation(ButtonState.ToggleButtonOff).BackgroundGlyphName = "VistaNextButton.Normal";
            Skin.GetPaintInformation(ButtonState.ToggleButtonOffHover).BackgroundGlyphName = "VistaNextButton.Hovered";
            // A toggle that is off and being pressed shows the hovered image, not the pressed one.
            // The pressed image marks a toggle that is on.
            Skin.GetPaintInformation(ButtonState.ToggleButtonOffDown).BackgroundGlyphName = "VistaNextButton.Hovered";
            Skin.GetPaintInformation(ButtonState.ToggleButtonOn).BackgroundGlyphName = "VistaNextButton.Pressed";
            Skin.GetPaintInformation(ButtonState.ToggleButtonOnHover).BackgroundGlyphName = "VistaNextButton.Hovered";
        }

        /// <summary>
        /// Same string as the skin registered in AddSkin.
        /// </summary>
        public override string ContextId {
            get {
                return "VistaNextButton";
            }
        }
    }
}
