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
	/// NoChangesAllowed and FormFilling share the value 1, so they cannot be told apart.
	/// NotCertified is 0.
	/// </summary>
	public enum CertifyLevelID
	{
		NotCertified,
		NoChangesAllowed = 1,
		FormFilling = 1,
		FormFillingAndAnnotations = 3
	}
}
