/*
 * Elegant.Ui button drawn from four zoom-in textures. Its static constructor adds, once per type,
 * Normal, Hovered, Pressed and Disabled texture glyphs to a Vista product, together with a
 * ButtonSkin named after the class. Instances take the normal texture's size, and OnSkinChanged
 * assigns those glyphs to the skin's paint states.
 */
using System;
using Elegant.Ui;

namespace TeltaDex
{
	internal class VistaStyleZoomInButton : Button
	{
		static VistaStyleZoomInButton()
		{
			AddSkin();
		}

		private static void AddSkin()
		{
			if (!SkinManager.ContainsProduct("Vista"))
				SkinManager.AddProduct("Vista");

			Glyph gly;
			// If the Normal glyph is already present, the whole set is treated as registered and
			// nothing is re-added.
			if (SkinManager.TryGetGlyph("VistaStyleZoomInButton.Normal", out gly)) return;

			var tgly = (TextureGlyph) SkinManager.AddNewGlyph("Vista", typeof (TextureGlyph), "VistaStyleZoomInButton.Normal");
			tgly.Texture = Properties.Resources.ZoomInButtonNormal;

			tgly = (TextureGlyph) SkinManager.AddNewGlyph("Vista", typeof (TextureGlyph), "VistaStyleZoomInButton.Hovered");
			tgly.Texture = Properties.Resources.ZoomInButtonHovered;

			tgly = (TextureGlyph) SkinManager.AddNewGlyph("Vista", typeof (TextureGlyph), "VistaStyleZoomInButton.Pressed");
			tgly.Texture = Properties.Resources.ZoomInButtonPressed;


			tgly = (TextureGlyph) SkinManager.AddNewGlyph("Vista", typeof (TextureGlyph), "VistaStyleZoomInButton.Disabled");
			tgly.Texture = Properties.Resources.ZoomInButtonDisabled;

			// Uses the same name that ContextId returns.
			SkinManager.AddNewSkin("Vista", typeof (ButtonSkin), "VistaStyleZoomInButton");
		}

		public VistaStyleZoomInButton()
		{
			// The control size comes from the normal bitmap so the texture fits exactly.
			Size = Properties.Resources.ZoomInButtonNormal.Size;
		}

		protected override void OnSkinChanged(EventArgs args)
		{
			base.OnSkinChanged(args);
			// These assignments follow the base call and replace its glyph names on the current
			// skin.
			Skin.GetPaintInformation(ButtonState.Normal).BackgroundGlyphName = "VistaStyleZoomInButton.Normal";
			Skin.GetPaintInformation(ButtonState.Hovered).BackgroundGlyphName = "VistaStyleZoomInButton.Hovered";
			Skin.GetPaintInformation(ButtonState.Pressed).BackgroundGlyphName = "VistaStyleZoomInButton.Pressed";
			Skin.GetPaintInformation(ButtonState.Disabled).BackgroundGlyphName = "VistaStyleZoomInButton.Disabled";
			// The Over states reuse three textures: ActiveOver and InactiveOver as Normal, both
			// OverHovered states as Hovered, and ActiveOverPressed as Pressed.
			Skin.GetPaintInformation(ButtonState.ActiveOver).BackgroundGlyphName = "VistaStyleZoomInButton.Normal";
			Skin.GetPaintInformation(ButtonState.InactiveOver).BackgroundGlyphName = "VistaStyleZoomInButton.Normal";
			Skin.GetPaintInformation(ButtonState.ActiveOverHovered).BackgroundGlyphName = "VistaStyleZoomInButton.Hovered";
			Skin.GetPaintInformation(ButtonState.ActiveOverPressed).BackgroundGlyphName = "VistaStyleZoomInButton.Pressed";
			Skin.GetPaintInformation(ButtonState.InactiveOverHovered).BackgroundGlyphName = "VistaStyleZoomInButton.Hovered";
		}

		public override string ContextId
		{
			get { return "VistaStyleZoomInButton"; }
		}
	}
}
