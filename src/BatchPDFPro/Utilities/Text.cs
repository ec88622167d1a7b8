using System;
using System.Linq;
using PdfSharpCore.Drawing;

namespace BatchPDFPro.Utilities
{
    /// <summary>
    /// A string to draw on a page with its font and colours. Lines are split at Environment.NewLine.
    /// </summary>
    public class Text
    {
        public string String { get; set; }
        public XFont Font { get; set; }
        public XColor FontColor { get; set; }
        public bool UseBackColor { get; set; }
        public XColor BackColor { get; set; }
        /// <summary>
        /// Centres each line of a multiline text on the widest line.
        /// </summary>
        public bool AutoLayoutMultilineText { get; set; }

        /// <summary>
        /// True when the string holds the {Title} place holder for the file name.
        /// </summary>
        public bool StringHasTitle
        {
            get { return String != null && (String.Contains("{Title}") || String.Contains("{title}")); }
        }

        public XSize Size
        {
            get { return CalculateSize(String); }
        }

        /// <summary>
        /// The size of the given string drawn in this font, lines trimmed and stacked as
        /// SharpHelper.DrawLinesToXGraphics draws them.
        /// </summary>
        public XSize CalculateSize(string value)
        {
            var lines = (value ?? string.Empty).Split(new[] { Environment.NewLine }, StringSplitOptions.None)
                .Select(line => line.Trim());
            using (var gfx = XGraphics.CreateMeasureContext(new XSize(1, 1), XGraphicsUnit.Point, XPageDirection.Downwards))
            {
                var sizes = lines.Select(line => gfx.MeasureString(line, Font, XStringFormats.TopLeft)).ToList();
                return new XSize(sizes.Max(s => s.Width), sizes.Sum(s => s.Height));
            }
        }
    }

    /// <summary>
    /// An image with a text to its right, Interval points apart (the visible signature).
    /// </summary>
    public class TextAndImage
    {
        public Text Text { get; set; }
        public XImage Image { get; set; }
        public double Interval { get; set; }

        public XSize Size
        {
            get
            {
                var textSize = Text.Size;
                if (Image == null) return textSize;
                return new XSize(Image.PointWidth + Interval + textSize.Width, Math.Max(Image.PointHeight, textSize.Height));
            }
        }
    }
}
