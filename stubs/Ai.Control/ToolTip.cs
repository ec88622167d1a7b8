// Stands in for Ai.Control's ToolTip notification window: a small borderless window with an image, a title and a
// text, shown at a point of a control and closed after AutoClose milliseconds or when clicked.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ai.Control
{
    public class ToolTip : Component
    {
        private const int WindowWidth = 320;
        private const int Gap = 8;

        private readonly Dictionary<System.Windows.Forms.Control, string> _titles = new Dictionary<System.Windows.Forms.Control, string>();
        private readonly Dictionary<System.Windows.Forms.Control, string> _texts = new Dictionary<System.Windows.Forms.Control, string>();
        private readonly Dictionary<System.Windows.Forms.Control, Image> _images = new Dictionary<System.Windows.Forms.Control, Image>();
        private readonly Timer _closeTimer = new Timer();
        private Form _window;

        public ToolTip()
        {
            _closeTimer.Tick += (sender, e) => hideWithoutAnimation();
        }

        /// <summary>
        /// Milliseconds the window stays up; 0 keeps it until it is clicked or hidden.
        /// </summary>
        public int AutoClose { get; set; }

        /// <summary>
        /// Raised when the user clicks the window; the window then closes.
        /// </summary>
        public event EventHandler Click;

        public void SetToolTipTitle(System.Windows.Forms.Control control, string title)
        {
            _titles[control] = title;
        }

        public void SetToolTip(System.Windows.Forms.Control control, string text)
        {
            _texts[control] = text;
        }

        public void SetToolTipImage(System.Windows.Forms.Control control, Image image)
        {
            _images[control] = image;
        }

        /// <summary>
        /// Shows the window of the control with its bottom right corner at location (in the control's coordinates),
        /// kept inside the screen.
        /// </summary>
        public void show(System.Windows.Forms.Control control, Point location)
        {
            hideWithoutAnimation();
            string title, text;
            Image image;
            _titles.TryGetValue(control, out title);
            _texts.TryGetValue(control, out text);
            _images.TryGetValue(control, out image);

            var window = new NotificationWindow();
            int left = image == null ? Gap : image.Width + 2 * Gap;
            int bottom = Gap;
            if (image != null)
            {
                window.Controls.Add(new PictureBox { Image = image, Location = new Point(Gap, Gap), Size = image.Size });
                bottom = image.Height + Gap;
            }
            var titleLabel = AddLabel(window, title, new Font(window.Font, FontStyle.Bold), left, Gap);
            var textLabel = AddLabel(window, text, window.Font, left, titleLabel.Bottom + Gap / 2);
            window.ClientSize = new Size(WindowWidth, Math.Max(bottom, textLabel.Bottom) + Gap);
            foreach (System.Windows.Forms.Control part in window.Controls)
            {
                part.Click += OnWindowClick;
            }
            window.Click += OnWindowClick;

            Point corner = control.PointToScreen(location);
            Rectangle area = Screen.FromPoint(corner).WorkingArea;
            window.Location = new Point(
                Math.Max(area.Left, Math.Min(corner.X, area.Right) - window.Width),
                Math.Max(area.Top, Math.Min(corner.Y, area.Bottom) - window.Height));
            _window = window;
            window.Show();
            if (AutoClose > 0)
            {
                _closeTimer.Interval = AutoClose;
                _closeTimer.Start();
            }
        }

        public void hideWithoutAnimation()
        {
            _closeTimer.Stop();
            if (_window != null)
            {
                _window.Close();
                _window = null;
            }
        }

        private static Label AddLabel(Form window, string text, Font font, int left, int top)
        {
            text = text ?? string.Empty;
            // Sized here, wrapped to the width, as Mono's auto-sized labels do not grow for wrapped lines.
            var label = new Label
            {
                Text = text,
                Font = font,
                Size = TextRenderer.MeasureText(text, font, new Size(WindowWidth - left - Gap, 0), TextFormatFlags.WordBreak),
                Location = new Point(left, top)
            };
            window.Controls.Add(label);
            return label;
        }

        private void OnWindowClick(object sender, EventArgs e)
        {
            Click?.Invoke(this, EventArgs.Empty);
            hideWithoutAnimation();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                hideWithoutAnimation();
                _closeTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        private class NotificationWindow : Form
        {
            public NotificationWindow()
            {
                FormBorderStyle = FormBorderStyle.FixedSingle;
                ControlBox = false;
                ShowInTaskbar = false;
                TopMost = true;
                StartPosition = FormStartPosition.Manual;
                BackColor = SystemColors.Info;
                ForeColor = SystemColors.InfoText;
            }

            protected override bool ShowWithoutActivation
            {
                get { return true; }
            }
        }
    }
}
