/*
 * Elegant.Ui button whose four zoom-out textures come from resources. Its static constructor
 * registers them once per type as Normal, Hovered, Pressed and Disabled glyphs in a Vista product,
 * along with a ButtonSkin named after the class. Each instance takes the normal texture's size,
 * and OnSkinChanged points the paint states at these glyphs.
 */
using System;
using Elegant.Ui;

namespace TeltaDex
{
	internal class VistaStyleZoomOutButton : Button
	{
		static VistaStyleZoomOutButton()
		{
			AddSkin();
		}

		private static void AddSkin()
		{
			if (!SkinManager.ContainsProduct("Vista"))
				SkinManager.AddProduct("Vista");

			Glyph gly;
			// The existing Normal glyph stands for the full set, so registration stops early.
			if (SkinManager.TryGetGlyph("VistaStyleZoomOutButton.Normal", out gly)) return;

			var tgly = (TextureGlyph) SkinManager.AddNewGlyph("Vista", typeof (TextureGlyph), "VistaStyleZoomOutButton.Normal");
			tgly.Texture = Properties.Resources.ZoomOutButtonNormal;

			tgly = (TextureGlyph) SkinManager.AddNewGlyph("Vista", typeof (TextureGlyph), "VistaStyleZoomOutButton.Hovered");
			tgly.Texture = Properties.Resources.ZoomOutButtonHovered;

			tgly = (TextureGlyph) SkinManager.AddNewGlyph("Vista", typeof (TextureGlyph), "VistaStyleZoomOutButton.Pressed");
			tgly.Texture = Properties.Resources.ZoomOutButtonPressed;


			tgly = (TextureGlyph) SkinManager.AddNewGlyph("Vista", typeof (TextureGlyph), "VistaStyleZoomOutButton.Disabled");
			tgly.Texture = Properties.Resources.ZoomOutButtonDisabled;

			// Matches the name returned by ContextId.
			SkinManager.AddNewSkin("Vista", typeof (ButtonSkin), "VistaStyleZoomOutButton");
		}

		public VistaStyleZoomOutButton()
		{
			// Sized from the normal bitmap so the texture is not stretched.
			Size = Properties.Resources.ZoomOutButtonNormal.Size;
		}

		protected override void OnSkinChanged(EventArgs args)
		{
			base.OnSkinChanged(args);
			// After the base call, each state's glyph name on the current skin is replaced.
			Skin.GetPaintInformation(ButtonState.Normal).BackgroundGlyphName = "VistaStyleZoomOutButton.Normal";
			Skin.GetPaintInformation(ButtonState.Hovered).BackgroundGlyphName = "VistaStyleZoomOutButton.Hovered";
			Skin.GetPaintInformation(ButtonState.Pressed).BackgroundGlyphName = "VistaStyleZoomOutButton.Pressed";
			Skin.GetPaintInformation(ButtonState.Disabled).BackgroundGlyphName = "VistaStyleZoomOutButton.Disabled";
			// ActiveOver and InactiveOver reuse Normal, the two OverHovered states reuse Hovered,
			// and ActiveOverPressed reuses Pressed.
			Skin.GetPaintInformation(ButtonState.ActiveOver).BackgroundGlyphName = "VistaStyleZoomOutButton.Normal";
			Skin.GetPaintInformation(ButtonState.InactiveOver).BackgroundGlyphName = "VistaStyleZoomOutButton.Normal";
			Skin.GetPaintInformation(ButtonState.ActiveOverHovered).BackgroundGlyphName = "VistaStyleZoomOutButton.Hovered";
			Skin.GetPaintInformation(ButtonState.ActiveOverPressed).BackgroundGlyphName = "VistaStyleZoomOutButton.Pressed";
			Skin.GetPaintInformation(ButtonState.InactiveOverHovered).BackgroundGlyphName = "VistaStyleZoomOutButton.Hovered";
		}

		public override string ContextId
		{
			get { return "VistaStyleZoomOutButton"; }
		}
	}
}
