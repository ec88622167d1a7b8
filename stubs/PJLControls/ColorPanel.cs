// Stands in for PJLControls' ColorPanel: a panel of colour swatches. Pointing at a swatch raises HoveredColorChanged,
// clicking one makes it the SelectedColor and raises SelectedColorChanged.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PJLControls
{
    public enum ColorSortOrder
    {
        /// <summary>
        /// Swatches run left to right, then on to the next row.
        /// </summary>
        SortLeftToRight
    }

    public class ColorChangedEventArgs : EventArgs
    {
    }

    public delegate void ColorChangedEventHandler(object sender, ColorChangedEventArgs e);

    public class ColorPanel : Panel
    {
        // The named colours, without the system colours, ordered by hue and then brightness.
        private static readonly Color[] Colors = Enum.GetValues(typeof(KnownColor)).Cast<KnownColor>()
            .Select(Color.FromKnownColor)
            .Where(c => !c.IsSystemColor && c.A == 255)
            .OrderBy(c => c.GetSaturation() < 0.1f ? -1f : c.GetHue())
            .ThenBy(c => c.GetBrightness())
            .ToArray();

        private Size _colorWellSize = new Size(16, 16);

        public ColorPanel()
        {
            DoubleBuffered = true;
            BorderStyle = BorderStyle.FixedSingle;
            BackColor = SystemColors.Control;
        }

        public event ColorChangedEventHandler SelectedColorChanged;

        public event ColorChangedEventHandler HoveredColorChanged;

        public Color SelectedColor { get; private set; }

        public Color HoveredColor { get; private set; }

        public ColorSortOrder ColorSortOrder { get; set; }

        public Size ColorWellSize
        {
            get { return _colorWellSize; }
            set
            {
                _colorWellSize = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Forgets the selection, so picking the same colour again counts as a change. Raises no event.
        /// </summary>
        public void ResetSelectedColor()
        {
            SelectedColor = Color.Empty;
            Invalidate();
        }

        private int Columns
        {
            get { return Math.Max(1, ClientSize.Width / ColorWellSize.Width); }
        }

        private IEnumerable<KeyValuePair<Rectangle, Color>> Wells
        {
            get
            {
                for (int i = 0; i < Colors.Length; i++)
                {
                    var location = new Point(i % Columns * ColorWellSize.Width, i / Columns * ColorWellSize.Height);
                    yield return new KeyValuePair<Rectangle, Color>(new Rectangle(location, ColorWellSize), Colors[i]);
                }
            }
        }

        private Color ColorAt(Point point)
        {
            return Wells.Where(w => w.Key.Contains(point)).Select(w => w.Value).FirstOrDefault();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (var well in Wells)
            {
                var swatch = Rectangle.Inflate(well.Key, -2, -2);
                using (var brush = new SolidBrush(well.Value))
                {
                    e.Graphics.FillRectangle(brush, swatch);
                }
                bool marked = well.Value == SelectedColor || well.Value == HoveredColor;
                e.Graphics.DrawRectangle(marked ? Pens.Black : Pens.Gray, swatch);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var color = ColorAt(e.Location);
            if (color != HoveredColor && !color.IsEmpty)
            {
                HoveredColor = color;
                Invalidate();
                HoveredColorChanged?.Invoke(this, new ColorChangedEventArgs());
            }
        }

        /// <summary>
        /// Off the panel nothing is hovered, so the callers fall back to the selected colour.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (HoveredColor.IsEmpty)
                return;
            HoveredColor = Color.Empty;
            Invalidate();
            HoveredColorChanged?.Invoke(this, new ColorChangedEventArgs());
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Selection happens before the base raises MouseClick, so click handlers see the new colour.
            var color = ColorAt(e.Location);
            if (e.Button == MouseButtons.Left && !color.IsEmpty && color != SelectedColor)
            {
                SelectedColor = color;
                Invalidate();
                SelectedColorChanged?.Invoke(this, new ColorChangedEventArgs());
            }
            base.OnMouseDown(e);
        }
    }
}
