using BatchPDFPro.Actors;
using BatchPDFPro.Layout;
using iTextSharp.text;
using iTextSharp.text.pdf;
using PdfSharpCore.Drawing;
using Font = System.Drawing.Font;

namespace BatchPDFPro.Utilities
{
	public enum ActionType
	{
		Start,
		Stop
	}

	/// <summary>
	/// The values are iTextSharp's certification levels (PdfSignatureAppearance.NOT_CERTIFIED
	/// 0 to CERTIFIED_FORM_FILLING_AND_ANNOTATIONS 3).
	/// </summary>
	public enum CertifyLevelID
	{
		NotCertified,
		NoChangesAllowed = 1,
		FormFilling = 2,
		FormFillingAndAnnotations = 3
	}
}
