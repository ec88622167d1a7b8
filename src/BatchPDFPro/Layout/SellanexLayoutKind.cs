using System.Drawing.Drawing2D;
using BatchPDFPro.Utilities;
using iTextSharp.text;

namespace BatchPDFPro.Layout
{
	/// <summary>
	/// Preset placement of a mark on the page. The two diagonal kinds run from corner to corner.
	/// </summary>
	public enum SellanexLayoutKind
	{
		UpperLeft,
		LowerLeft,
		UpperRight,
		LowerRight,
		UpperMiddle,
		LowerMiddle,
		Center,
		LowerLeftToUpperRight,
		UpperLeftToLowerRight,
		Custom,
	}
}
