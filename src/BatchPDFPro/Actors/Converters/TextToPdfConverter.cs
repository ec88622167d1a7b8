using System;
using System.IO;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.Rendering;
using Font = MigraDocCore.DocumentObjectModel.Font;
using Underline = MigraDocCore.DocumentObjectModel.Underline;

namespace BatchPDFPro.Actors.Converters
{
	/// <summary>
	/// Renders plain text with MigraDoc, one paragraph per input line, in a single style.
	/// </summary>
	internal class TextToPdfConverter
	{
		private readonly string _content;

		private const string DefaultFontName = "Arial";
		private readonly Unit _defaultFontSize = 12;
		private readonly Color _defaultFontColor = Colors.Black;
		private const Underline DefaultUnderline = Underline.None;
		private const string ParagraphBreak = "\r\n";

		public PageFormat PageFormat { private get; set; }

		public string FontName { private get; set; }

		public Unit FontSize { private get; set; }

		private bool Bold { get; set; }

		private bool Italic { get; set; }

		public Color FontColor { private get; set; }

		private Underline Underline { get; set; }

		private bool Unicode { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="TextToPdfConverter"/> class.
		/// </summary>
		/// <param name="content">The content.</param>
		/// <exception cref="System.ArgumentNullException">The specfied content is null</exception>
		public TextToPdfConverter(string content)
		{
			if (content == null)
				throw new ArgumentNullException();

			//to show "    " (four spaces) as "Tab" as "\u00A0\u00A0\u00A0\u00A0" (four non-breacking spaces)
			_content = content.Replace(Constants.FourSpaces, "\t");

			FontName = DefaultFontName;
			FontSize = _defaultFontSize;
			Bold = false;
			Italic = false;
			FontColor = _defaultFontColor;
			Underline = DefaultUnderline;
			this.Unicode = true;
		}

		private MigraDocCore.DocumentObjectModel.Document CreateDocument()
		{
			// Each MigraDoc document needs at least one section.
			MigraDocCore.DocumentObjectModel.Document document = new MigraDocCore.DocumentObjectModel.Document();
			Section section = document.AddSection();
			section.PageSetup.PageFormat = PageFormat;
			DefineFontStyle(document);
			// Empty content still renders a page with a placeholder paragraph.
			if (string.IsNullOrEmpty(_content))
			{
				section.AddParagraph("Empty document");
				return document;
			}

			using (TextReader reader = new StringReader(_content))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (string.IsNullOrEmpty(line))
					{
						// A blank line becomes a single space, so it still yields a paragraph.
						line = " ";
					}
					line = line.Replace("\t", Constants.FourSpaces);
					// Non-breaking spaces keep runs of spaces as typed, and lines cannot wrap at
					// them.
					line = line.Replace(' ', Constants.NonBreakableSpace);
					section.AddParagraph(line);
				}
			}

			return document;
		}

		private void DefineFontStyle(MigraDocCore.DocumentObjectModel.Document document)
		{
			Style bodyStyle = document.Styles["Normal"];
			// An uninstalled FontName falls back to Arial.
			bodyStyle.Font.Name = Font.Exists(FontName) ? FontName : DefaultFontName;
			System.Drawing.FontFamily fontFamily = new System.Drawing.FontFamily(FontName);
			System.Drawing.FontStyle fontStyle;
			System.Drawing.FontStyle[] fontStyles = ((System.Drawing.FontStyle[])(System.Enum.GetValues(typeof(System.Drawing.FontStyle))));
			for (int i = 0; i < fontStyles.Length; i++)
			{
				fontStyle = fontStyles[i];
				if (fontFamily.IsStyleAvailable(fontStyle))
					break;
			}
			bodyStyle.Font.Size = FontSize;
			// When the family has no Regular style, bold, italic and underline follow what the
			// family offers instead of the settings. A bold-only family is always bold.
			bodyStyle.Font.Bold = fontFamily.IsStyleAvailable(System.Drawing.FontStyle.Regular) ? Bold : fontFamily.IsStyleAvailable(System.Drawing.FontStyle.Bold);
			bodyStyle.Font.Italic = fontFamily.IsStyleAvailable(System.Drawing.FontStyle.Regular) ? Italic : fontFamily.IsStyleAvailable(System.Drawing.FontStyle.Italic);
			bodyStyle.Font.Underline = fontFamily.IsStyleAvailable(System.Drawing.FontStyle.Regular) ? Underline
				: fontFamily.IsStyleAvailable(System.Drawing.FontStyle.Underline) ? Underline.Single : Underline.None;
			bodyStyle.Font.Color = FontColor;
		}

		public PdfSharpCore.Pdf.PdfDocument Convert()
		{
			Document doc = CreateDocument();

			// Unicode is always true in the constructor.
			PdfDocumentRenderer pdfRenderer = new PdfDocumentRenderer(Unicode) { Document = doc };
			pdfRenderer.RenderDocument();
			return pdfRenderer.PdfDocument;
		}
	}
}
