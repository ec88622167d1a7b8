/*
 * Two Elegant.Ui buttons that draw bitmaps from the application resources, one set for next and
 * one for previous. The two classes differ only in glyph names, skin names and images. Each static
 * constructor registers four texture glyphs, one per state, and a button skin under the "Vista"
 * product in SkinManager. OnSkinChanged then points each ButtonState of the current skin at one of
 * those glyphs. ContextId returns the registered skin name.
 */
using Elegant.Ui;
using System;
using Ui = Elegant.Ui;

namespace BatchPDFPro.Previewer
{
	class VistaStyleNextButton : Button
	{
		/// <summary>
		/// The static constructor runs once, before the first instance is built, so the glyphs and
		/// skin exist before any instance's skin is set.
		/// </summary>
		static VistaStyleNextButton()
		{
			AddSkin();
		}

		static void AddSkin()
		{
			// Both classes run this check, so whichever static constructor runs first creates the
			// shared "Vista" product and the other reuses it.
			if (!SkinManager.ContainsProduct("Vista"))
			{
				// create vista product with non-composting styles
				SkinManager.AddProduct("Vista");
			}
			Glyph defaultButtonGlyph;
			// Only the Normal glyph is checked; if it is already registered, the method returns
			// before adding any glyphs or the skin again.
			if (SkinManager.TryGetGlyph("VistaNextButton.Normal", out defaultButtonGlyph))
			{
				return;
			}
			// Glyph names follow the "<skin>.<state>" pattern that OnSkinChanged looks up, so
			// renaming one side alone would leave that state without its image.
			TextureGlyph textureGlyph = (TextureGlyph)(object)SkinManager.AddNewGlyph("Vista", typeof(Ui.TextureGlyph), "VistaNextButton.Normal");
			textureGlyph.Texture = BatchPDFPro.Properties.Resources.NextButtonNormal;
			textureGlyph = (TextureGlyph)(object)SkinManager.AddNewGlyph("Vista", typeof(Ui.TextureGlyph), "VistaNextButton.Hovered");
			textureGlyph.Texture = BatchPDFPro.Properties.Resources.NextButtonHovered;
			textureGlyph = (TextureGlyph)(object)SkinManager.AddNewGlyph("Vista", typeof(Ui.TextureGlyph), "VistaNextButton.Pressed");
			textureGlyph.Texture = BatchPDFPro.Properties.Resources.NextButtonPressed;
			textureGlyph = (TextureGlyph)(object)SkinManager.AddNewGlyph("Vista", typeof(Ui.TextureGlyph), "VistaNextButton.Disabled");
			textureGlyph.Texture = BatchPDFPro.Properties.Resources.NextButtonDisabled;

			// The skin name passed here is the same string that ContextId returns.
			SkinManager.AddNewSkin("Vista", typeof(Ui.ButtonSkin), "VistaNextButton");
		}

		public VistaStyleNextButton()
		{
			// The button takes the pixel size of the normal-state bitmap, so that image is drawn
			// at its own size.
			this.Size = BatchPDFPro.Properties.Resources.NextButtonNormal.Size;
		}

		protected override void OnSkinChanged(EventArgs e)
		{
			// The base call comes first; the glyph names below are then written into the skin that
			// is current after it.
			base.OnSkinChanged(e);


			// normal state
			this.Skin.GetPaintInformation(ButtonState.Normal).BackgroundGlyphName = "VistaNextButton.Normal";

			// hovered state
			this.Skin.GetPaintInformation(ButtonState.Hovered).BackgroundGlyphName = "VistaNextButton.Hovered";

			// selected state
			this.Skin.GetPaintInformation(ButtonState.Pressed).BackgroundGlyphName = "VistaNextButton.Pressed";

			// disabled state
			this.Skin.GetPaintInformation(ButtonState.Disabled).BackgroundGlyphName = "VistaNextButton.Disabled";

			// overriden states
			this.Skin.GetPaintInformation(ButtonState.NormalAndDefaulted).BackgroundGlyphName = "VistaNextButton.Normal";
			this.Skin.GetPaintInformation(ButtonState.HoveredAndDefaulted).BackgroundGlyphName = "VistaNextButton.Hovered";
			// Combined states reuse the plain images: HoveredAndPressed shows the hovered image
			// rather than the pressed one, and Focused below also shows the hovered image.
			this.Skin.GetPaintInformation(ButtonState.HoveredAndPressed).BackgroundGlyphName = "VistaNextButton.Hovered";
			this.Skin.GetPaintInformation(ButtonState.PressedAndDefaulted).BackgroundGlyphName = "VistaNextButton.Pressed";
			//focused state
			this.Skin.GetPaintInformation(ButtonState.Focused).BackgroundGlyphName = "VistaNextButton.Hovered";
		}

		/// <summary>
		/// This string matches the skin name that AddSkin registers.
		/// </summary>
		public override string ContextId
		{
			get
			{
				// don't return base.ContextId, as custom skin would be overwritten when form UI manager is changed
				return "VistaNextButton";
			}
		}

	}

	/// <summary>
	/// Same structure as VistaStyleNextButton, using "VistaPreviousButton" names and Previous*
	/// resources; a change to one class has to be copied by hand into the other.
	/// </summary>
	class VistaStylePreviousButton : Button
	{
		static VistaStylePreviousButton()
		{
			AddSkin();
		}

		static void AddSkin()
		{
			if (!SkinManager.ContainsProduct("Vista"))
			{
				// create vista product with non-composting styles
				SkinManager.AddProduct("Vista");
			}
		   
			Glyph defaultButtonGlyph;
			// Only the Normal glyph is checked; if it exists, the method returns without adding
			// anything again.
			if (SkinManager.TryGetGlyph("VistaPreviousButton.Normal", out defaultButtonGlyph))
			{
				return;
			}

			TextureGlyph textureGlyph = (TextureGlyph)(object)SkinManager.AddNewGlyph("Vista", typeof(Ui.TextureGlyph), "VistaPreviousButton.Normal");
			textureGlyph.Texture = BatchPDFPro.Properties.Resources.PreviousButtonNormal;


			textureGlyph = (TextureGlyph)(object)SkinManager.AddNewGlyph("Vista", typeof(Ui.TextureGlyph), "VistaPreviousButton.Hovered");
			textureGlyph.Texture = BatchPDFPro.Properties.Resources.PreviousButtonHovered;


			textureGlyph = (TextureGlyph)(object)SkinManager.AddNewGlyph("Vista", typeof(Ui.TextureGlyph), "VistaPreviousButton.Pressed");
			textureGlyph.Texture = BatchPDFPro.Properties.Resources.PreviousButtonPressed;

			textureGlyph = (TextureGlyph)(object)SkinManager.AddNewGlyph("Vista", typeof(Ui.TextureGlyph), "VistaPreviousButton.Disabled");
			textureGlyph.Texture = BatchPDFPro.Properties.Resources.PreviousButtonDisabled;

			SkinManager.AddNewSkin("Vista", typeof(Ui.ButtonSkin), "VistaPreviousButton");
		}

		public VistaStylePreviousButton()
		{
			// The button size comes from the normal-state previous bitmap.
			this.Size = BatchPDFPro.Properties.Resources.PreviousButtonNormal.Size;
		}

		protected override void OnSkinChanged(EventArgs e)
		{
			base.OnSkinChanged(e);


			// normal state
			this.Skin.GetPaintInformation(ButtonState.Normal).BackgroundGlyphName = "VistaPreviousButton.Normal";

			// hovered state
			this.Skin.GetPaintInformation(ButtonState.Hovered).BackgroundGlyphName = "VistaPreviousButton.Hovered";

			// selected state
			this.Skin.GetPaintInformation(ButtonState.Pressed).BackgroundGlyphName = "VistaPreviousButton.Pressed";

			// disabled state
			this.Skin.GetPaintInformation(ButtonState.Disabled).BackgroundGlyphName = "VistaPreviousButton.Disabled";

			// overriden states
			this.Skin.GetPaintInformation(ButtonState.NormalAndDefaulted).BackgroundGlyphName = "VistaPreviousButton.Normal";
			this.Skin.GetPaintInformation(ButtonState.HoveredAndDefaulted).BackgroundGlyphName = "VistaPreviousButton.Hovered";
			// Pressing while hovered shows the hovered image, not the pressed one.
			this.Skin.GetPaintInformation(ButtonState.HoveredAndPressed).BackgroundGlyphName = "VistaPreviousButton.Hovered";
			this.Skin.GetPaintInformation(ButtonState.PressedAndDefaulted).BackgroundGlyphName = "VistaPreviousButton.Pressed";
			//focused state
			this.Skin.GetPaintInformation(ButtonState.Focused).BackgroundGlyphName = "VistaPreviousButton.Hovered";
		}

		/// <summary>
		/// Matches the skin name passed to AddNewSkin in AddSkin.
		/// </summary>
		public override string ContextId
		{
			get
			{
				// don't return base.ContextId, as custom skin would be overwritten when form UI manager is changed
				return "VistaPreviousButton";
			}
		}

	}

}
