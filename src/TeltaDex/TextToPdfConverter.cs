/*
 * Turns a plain string into a PDF with MigraDoc and PdfSharp. The constructor stores the content
 * and default styling, and Convert builds a MigraDoc document through CreateDocument and renders
 * it. CreateDocument styles the document through DefineFontStyle, then adds one paragraph per
 * CRLF-separated piece of text. FontName, FontSize, FontColor and PageFormat can be set from
 * outside before Convert. Bold, Italic, Underline and Unicode keep the values the constructor
 * gives them.
 */
using System;
using System.Text.RegularExpressions;
using MigraDoc.DocumentObjectModel;
using MigraDoc.Rendering;
using PdfSharp.Pdf;

namespace TeltaDex
{
    class TextToPdfConverter
    {
        private readonly Unit _defaultFontSize = 12;
        private readonly Color _defaultFontColor = Colors.Black;
        private const string DefaultFontName = "Arial";
        private const Underline DefaultUnderline = Underline.None;
        private const string ParagraphBreak = "\r\n";

        private readonly string _content;

        public string FontName { private get; set; }
        public Unit FontSize { private get; set; }
        private bool Bold { get; set; }
        private bool Italic { get; set; }
        public Color FontColor { private get; set; }
        private Underline Underline { get; set; }
        private bool Unicode { get; set; }
        public PageFormat PageFormat { private get; set; }

        public TextToPdfConverter(string content)
        {
            // Only null is rejected; an empty string is allowed and produces a blank document.
            if (content == null) throw new ArgumentNullException();
            _content = content;
            FontName = DefaultFontName;
            FontSize = _defaultFontSize;
            Bold = false;
            Italic = false;
            FontColor = _defaultFontColor;
            Underline = DefaultUnderline;
            Unicode = true;
        }

        public PdfDocument Convert()
        {
            Document doc = CreateDocument();
            // Unicode, true from the constructor, is passed to the renderer along with the default
            // font embedding; the renderer then renders the built document and returns the
            // resulting PdfDocument.
            PdfDocumentRenderer pdfRenderer = new PdfDocumentRenderer(Unicode, PdfFontEmbedding.Default)
            {
                Document = doc
            };
            pdfRenderer.RenderDocument();
            return pdfRenderer.PdfDocument;
        }

        private Document CreateDocument()
        {
            var document = new Document();

            // Returns before any style or section is added, so empty content yields a document
            // with no pages defined.
            if (string.IsNullOrEmpty(_content))
                return document; // Blank document if content is empty string.

            DefineFontStyle(document);
            var section = document.AddSection();
            // PageFormat gets no value in the constructor, so unless a caller sets it, the enum's
            // default value is used.
            section.PageSetup.PageFormat = PageFormat;

            // Add "\r\n" as a linebreak and Regex.Split() will split them to paragraphs.
            string[] paragraphs = Regex.Split(_content, ParagraphBreak);
            // The pattern has no regex metacharacters, so it splits only on an exact CRLF; a lone
            // "\n" stays inside a paragraph. For "a\r\nb\r\n" the pieces are "a", "b" and "",
            // giving three paragraphs, the last one empty.
            foreach (string paragraph in paragraphs)
            {
                section.AddParagraph(paragraph);
            }
            return document;
        }

        private void DefineFontStyle(Document document)
        {
            var style = document.Styles["Normal"];
            // Falls back to Arial when Font.Exists reports that FontName is not available.
            style.Font.Name = Font.Exists(FontName) ? FontName : DefaultFontName;
            var fontFamily = new System.Drawing.FontFamily(style.Font.Name);
            var fontStyles =
                (System.Drawing.FontStyle[])Enum.GetValues(typeof(System.Drawing.FontStyle));
            foreach (System.Drawing.FontStyle fontstyle in fontStyles)
            {
                if (fontFamily.IsStyleAvailable(fontstyle)) break;
            }
            style.Font.Size = FontSize;

            // If the family has a Regular style, the Bold setting is used; otherwise bold is
            // forced on exactly when the family offers Bold, e.g. a bold-only family renders bold
            // even with Bold false.
            style.Font.Bold = fontFamily.IsStyleAvailable(System.Drawing.FontStyle.Regular)
                ? Bold
                : fontFamily.IsStyleAvailable(System.Drawing.FontStyle.Bold);

            style.Font.Italic = fontFamily.IsStyleAvailable(System.Drawing.FontStyle.Regular)
                ? Italic
                : fontFamily.IsStyleAvailable(System.Drawing.FontStyle.Italic);

            // Same rule as bold: Regular present means the Underline setting is used, otherwise
            // Single if the family offers Underline, else None.
            style.Font.Underline = fontFamily.IsStyleAvailable(System.Drawing.FontStyle.Regular)
                ? Underline
                : fontFamily.IsStyleAvailable(System.Drawing.FontStyle.Underline)
                    ? Underline.Single
                    : Underline.None;
            style.Font.Color = FontColor;
        }
    }
}
