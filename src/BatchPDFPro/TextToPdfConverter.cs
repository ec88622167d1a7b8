using System.IO;
using MigraDoc.DocumentObjectModel;
using MigraDoc.Rendering;
using PdfSharp.Pdf;
using FontFamily = System.Drawing.FontFamily;
using FontStyle = System.Drawing.FontStyle;

namespace BatchPDFPro
{
    internal class TextToPdfConverter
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
            if (content == null) throw new System.ArgumentNullException();
            _content = content.Replace("    ", "\t");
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
            Document document = CreateDocument();
            var pdfRenderer = new PdfDocumentRenderer(Unicode, PdfFontEmbedding.Default)
                {
                    Document = document
                };
            pdfRenderer.RenderDocument();
            return pdfRenderer.PdfDocument;
        
        }
        private Document CreateDocument()
        {
            var document = new Document();
            Section section = document.AddSection();
            section.PageSetup.PageFormat = PageFormat;
            DefineFontStyle(document);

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
                    if (string.IsNullOrEmpty(line)) line = " ";

                    line = line.Replace("\t", "    ");
                    line = line.Replace(' ', '\u00A0');
                    section.AddParagraph(line);
                }
            }

            return document;
        }

        private void DefineFontStyle(Document document)
        {
            Style style = document.Styles["Normal"];

            style.Font.Name = Font.Exists(FontName) ? FontName : DefaultFontName;

            var family = new FontFamily(style.Font.Name);
            var samples = (FontStyle[]) System.Enum.GetValues(typeof (FontStyle));
            foreach (FontStyle sample in samples)
            {
                if (family.IsStyleAvailable(sample)) break;
            }

            style.Font.Size = FontSize;
            style.Font.Bold = family.IsStyleAvailable(FontStyle.Regular) ? Bold : family.IsStyleAvailable(FontStyle.Bold);
            style.Font.Italic = family.IsStyleAvailable(FontStyle.Regular) ? Italic : family.IsStyleAvailable(FontStyle.Italic);
            style.Font.Underline = family.IsStyleAvailable(FontStyle.Regular)
                                    ? Underline
                                    : family.IsStyleAvailable(FontStyle.Underline)
                                          ? MigraDoc.DocumentObjectModel.Underline.Single
                                          : MigraDoc.DocumentObjectModel.Underline.None;
            style.Font.Color = FontColor;
        }
    }
}
