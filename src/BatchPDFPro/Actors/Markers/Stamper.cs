using PdfSharpCore.Drawing;

namespace BatchPDFPro.Actors.Markers
{
	/// <summary>
	/// Draws the stamp image at its own size. Marker limits its page loop to page 1 for this type.
	/// </summary>
	internal class Stamper : Marker
	{
		private XImage StampImage
		{
			get { return Option.Element as XImage; }
		}

		protected override XSize ElementSize
		{
			get { return StampImage.Size; }
		}

		protected override void AddMark(XGraphics gfx)
		{
			gfx.DrawImage(StampImage, 0, 0);
		}
	}
}
