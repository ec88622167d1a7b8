using BatchPDFPro.Utilities;
using PdfSharpCore.Drawing;

namespace BatchPDFPro.Actors.Markers
{
	/// <summary>
	/// Draws the image at its own size at the origin. Placement and page choice come from Marker's
	/// layout.
	/// </summary>
	internal class ImageWatermarker : Marker
	{
		private XImage WaterImage
		{
			get { return Option.Element as XImage; }
		}

		protected override XSize ElementSize
		{
			get { return WaterImage.Size; }
		}

		protected override void AddMark(XGraphics gfx)
		{
			gfx.DrawImage(WaterImage, 0, 0);
		}
	}
}
