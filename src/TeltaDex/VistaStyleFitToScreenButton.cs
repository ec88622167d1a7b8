/*
 * Elegant.Ui button drawn from its own four textures. The static constructor registers, once per
 * type, a Vista product holding Normal, Hovered, Pressed and Disabled texture glyphs plus a
 * ButtonSkin named after the class. Each instance sizes itself to the normal texture, and
 * OnSkinChanged points the skin's paint states at those glyphs.
 */
using System;
using Elegant.Ui;

namespace TeltaDex
{
	internal class VistaStyleFitToScreenButton : Button
	{
		static VistaStyleFitToScreenButton()
		{
			AddSkin();
		}

		private static void AddSkin()
		{
			if (!SkinManager.ContainsProduct("Vista"))
				SkinManager.AddProduct("Vista");

			Glyph gly;
			// The Normal glyph serves as a marker: if it already exists, the rest of the set is
			// not added a second time.
			if (SkinManager.TryGetGlyph("VistaStyleFitToScreenButton.Normal", out gly)) return;

			var tgly = (TextureGlyph) SkinManager.AddNewGlyph("Vista", typeof (TextureGlyph), "VistaStyleFitToScreenButton.Normal");
			tgly.Texture = Properties.Resources.FitToScreenButtonNormal;

			tgly = (TextureGlyph) SkinManager.AddNewGlyph("Vista", typeof (TextureGlyph), "VistaStyleFitToScreenButton.Hovered");
			tgly.Texture = Properties.Resources.FitToScreenButtonHovered;

			tgly = (TextureGlyph) SkinManager.AddNewGlyph("Vista", typeof (TextureGlyph), "VistaStyleFitToScreenButton.Pressed");
			tgly.Texture = Properties.Resources.FitToScreenButtonPressed;


			tgly = (TextureGlyph) SkinManager.AddNewGlyph("Vista", typeof (TextureGlyph), "VistaStyleFitToScreenButton.Disabled");
			tgly.Texture = Properties.Resources.FitToScreenButtonDisabled;

			// ContextId returns this same skin name.
			SkinManager.AddNewSkin("Vista", typeof (ButtonSkin), "VistaStyleFitToScreenButton");
		}

		public VistaStyleFitToScreenButton()
		{
			// Matches the control to the bitmap so the texture is drawn at its natural size.
			Size = Properties.Resources.FitToScreenButtonNormal.Size;
		}

		protected override void OnSkinChanged(EventArgs args)
		{
			base.OnSkinChanged(args);
			// The base call runs first; the glyph names are then overwritten on the current skin.
			Skin.GetPaintInformation(ButtonState.Normal).BackgroundGlyphName = "VistaStyleFitToScreenButton.Normal";
			Skin.GetPaintInformation(ButtonState.Hovered).BackgroundGlyphName = "VistaStyleFitToScreenButton.Hovered";
			Skin.GetPaintInformation(ButtonState.Pressed).BackgroundGlyphName = "VistaStyleFitToScreenButton.Pressed";
			Skin.GetPaintInformation(ButtonState.Disabled).BackgroundGlyphName = "VistaStyleFitToScreenButton.Disabled";
			// ActiveOver and InactiveOver draw as Normal, ActiveOverHovered and
			// InactiveOverHovered draw as Hovered, and ActiveOverPressed draws as Pressed.
			Skin.GetPaintInformation(ButtonState.ActiveOver).BackgroundGlyphName = "VistaStyleFitToScreenButton.Normal";
			Skin.GetPaintInformation(ButtonState.InactiveOver).BackgroundGlyphName = "VistaStyleFitToScreenButton.Normal";
			Skin.GetPaintInformation(ButtonState.ActiveOverHovered).BackgroundGlyphName = "VistaStyleFitToScreenButton.Hovered";
			Skin.GetPaintInformation(ButtonState.ActiveOverPressed).BackgroundGlyphName = "VistaStyleFitToScreenButton.Pressed";
			Skin.GetPaintInformation(ButtonState.InactiveOverHovered).BackgroundGlyphName = "VistaStyleFitToScreenButton.Hovered";
		}

		public override string ContextId
		{
			get { return "VistaStyleFitToScreenButton"; }
		}
	}
}
