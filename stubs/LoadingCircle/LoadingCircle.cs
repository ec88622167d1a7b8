// Stands in for the LoadingCircle control (namespace CNPOPSOFT.Controls): a ring of spokes
// that turns while Active, drawn with WinForms.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CNPOPSOFT.Controls
{
    public class LoadingCircle : Control
    {
        public enum StylePresets
        {
            IE7
        }

        private readonly Timer _timer = new Timer();
        private int _position;
        private int _numberSpoke = 12;
        private StylePresets _stylePreset;

        public LoadingCircle()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            _timer.Tick += (sender, e) =>
            {
                _position = (_position + 1) % NumberSpoke;
                Invalidate();
            };
        }

        public Color Color { get; set; }

        public int InnerCircleRadius { get; set; }

        public int OuterCircleRadius { get; set; }

        public int SpokeThickness { get; set; }

        public int NumberSpoke
        {
            get { return _numberSpoke; }
            set { _numberSpoke = Math.Max(1, value); }
        }

        /// <summary>
        /// Milliseconds between two steps of the turn.
        /// </summary>
        public int RotationSpeed
        {
            get { return _timer.Interval; }
            set { _timer.Interval = Math.Max(1, value); }
        }

        public bool Active
        {
            get { return _timer.Enabled; }
            set
            {
                _timer.Enabled = value;
                Invalidate();
            }
        }

        /// <summary>
        /// IE7: 24 thick spokes on a narrow ring, turning every 80 ms.
        /// </summary>
        public StylePresets StylePreset
        {
            get { return _stylePreset; }
            set
            {
                _stylePreset = value;
                NumberSpoke = 24;
                SpokeThickness = 4;
                InnerCircleRadius = 8;
                OuterCircleRadius = 9;
                RotationSpeed = 80;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            var center = new PointF(Width / 2f, Height / 2f);
            for (int i = 0; i < NumberSpoke; i++)
            {
                // The spoke at the current position is drawn solid, the ones behind it fade out.
                int age = (_position - i + NumberSpoke) % NumberSpoke;
                int alpha = Active ? 255 - age * 255 / NumberSpoke : 80;
                double angle = 2 * Math.PI * i / NumberSpoke;
                var inner = new PointF(center.X + InnerCircleRadius * (float)Math.Cos(angle), center.Y + InnerCircleRadius * (float)Math.Sin(angle));
                var outer = new PointF(center.X + OuterCircleRadius * (float)Math.Cos(angle), center.Y + OuterCircleRadius * (float)Math.Sin(angle));
                using (var pen = new Pen(Color.FromArgb(alpha, Color), SpokeThickness))
                {
                    pen.StartCap = LineCap.Round;
                    pen.EndCap = LineCap.Round;
                    e.Graphics.DrawLine(pen, inner, outer);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
