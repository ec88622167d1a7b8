/*
 * Mirror of the next button with the "VistaPreviousButton" names and the previous-button images.
 * It registers its four glyphs and a ButtonSkin into the shared "Vista" product once per type. It
 * then maps every plain and toggle state to them when the skin changes.
 */
namespace TeltaDex {
    using Elegant.Ui;

    using global::TeltaDex.Properties;

    using TextureGlyph = Elegant.Ui.TextureGlyph;

    internal class VistaStylePreviousButton : Button {
        /// <summary>
        /// Registration runs once per type, before any instance exists.
        /// </summary>
        static VistaStylePreviousButton() {
            AddSkin();
        }

        private static void AddSkin() {
            // The product may already have been created by the next-button class, so it is added
            // only when absent.
            if(!SkinManager.ContainsProduct("Vista")) {
                SkinManager.AddProduct("Vista");
            }

            Glyph dummy;
            // The Normal glyph stands for the whole set. When it is present, the remaining glyphs
            // and the skin are not added again.
            if(SkinManager.TryGetGlyph("VistaPreviousButton.Normal", out dummy)) {
                return;
            }

            // Each glyph name pairs the skin name with a state suffix, and OnSkinChanged refers to
            // these same strings.
            TextureGlyph normal = (TextureGlyph)SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaPreviousButton.Normal");
            normal.Texture = TeltaDex.Properties.Resources.PreviousButtonNormal;

            TextureGlyph hovered = (TextureGlyph)SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaPreviousButton.Hovered");
            hovered.Texture = TeltaDex.Properties.Resources.PreviousButtonHovered;

            TextureGlyph pressed = (TextureGlyph)SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaPreviousButton.Pressed");
            pressed.Texture = TeltaDex.Properties.Resources.PreviousButtonPressed;

            TextureGlyph disabled = (TextureGlyph)SkinManager.AddNewGlyph("Vista", typeof(TextureGlyph), "VistaPreviousButton.Disabled");
            disabled.Texture = TeltaDex.Properties.Resources.PreviousButtonDisabled;

            // Registered under the name that ContextId returns.
            SkinManager.AddNewSkin("Vista", typeof(ButtonSkin), "VistaPreviousButton");
        }

        public VistaStylePreviousButton() {
            // Sized from the normal image, which is used for all four states.
            Size = TeltaDex.Properties.Resources.PreviousButtonNormal.Size;
        }

        protected override void OnSkinChanged(System.EventArgs e) {
            // Base handling comes first, and the background glyph for each state is then
            // overwritten.
            base.OnSkinChanged(e);

            Skin.GetPaintInformation(ButtonState.ButtonUp).BackgroundGlyphName = "VistaPreviousButton.Normal";
            Skin.GetPaintInformation(ButtonState.ButtonHover).BackgroundGlyphName = "VistaPreviousButton.Hovered";
            Skin.GetPaintInformation(ButtonState.ButtonDown).BackgroundGlyphName = "VistaPreviousButton.Pressed";
            Skin.GetPaintInformation(ButtonState.ButtonDisabled).BackgroundGlyphName = "VistaPreviousButton.Disabled";

            // Toggle states reuse the plain glyphs: off uses Normal, on uses Pressed, and hover
            // uses Hovered.
            Skin.GetPaintInformation(ButtonState.ToggleButtonOff).BackgroundGlyphName = "VistaPreviousButton.Normal";
            Skin.GetPaintInformation(ButtonState.ToggleButtonOffHover).BackgroundGlyphName = "VistaPreviousButton.Hovered";
            // Pressing a toggle that is off shows the hovered image.
            Skin.GetPaintInformation(ButtonState.ToggleButtonOffDown).BackgroundGlyphName = "VistaPreviousButton.Hovered";
            Skin.GetPaintInformation(ButtonState.ToggleButtonOn).BackgroundGlyphName = "VistaPreviousButton.Pressed";
            Skin.GetPaintInformation(ButtonState.ToggleButtonOnHover).BackgroundGlyphName = "VistaPreviousButton.Hovered";
        }

        /// <summary>
        /// Matches the skin name used in AddSkin.
        /// </summary>
        public override string ContextId {
            get {
                return "VistaPreviousButton";
            }
        }
    }
}
