using System;

namespace BatchPDFPro
{
	public static class Constants
	{
		public const String FourSpaces = "    ";
		public const Char NonBreakableSpace = '\u00A0';
		/// <summary>
		/// A literal backslash followed by n, typed in watermark text to mean a line break.
		/// </summary>
		public const String LineDelimiterForMultilineWatermark = "\\n";
		public const int SmallTextBoxEditorWidth = 36;
		public const int SmallTextBoxControlWidth = 38;

		public const int PasswordTextBoxWidth = 200;
	}
}
