// Stands in for CornerBowl.Forms' CBPopupHelpCtrl: a help button (its BackgroundImage) that opens a popup with a
// title and a message when clicked.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CornerBowl.Forms
{
    public class CBPopupHelpCtrl : Control
    {
        private const int PopupWidth = 360;
        private const int Gap = 10;

        private Form _popup;

        public CBPopupHelpCtrl()
        {
            BackgroundImageLayout = ImageLayout.Stretch;
            Cursor = Cursors.Hand;
        }

        public string TitleText { get; set; }

        public string MessageText { get; set; }

        public string F1HelpText { get; set; }

        public Font TitleFont { get; set; }

        public Font MessageFont { get; set; }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            ShowPopup(MessageText);
        }

        /// <summary>
        /// Opens the popup below the button, right edges lined up; it closes when clicked or when it loses focus.
        /// </summary>
        private void ShowPopup(string message)
        {
            _popup?.Close();
            var popup = new Form
            {
                FormBorderStyle = FormBorderStyle.FixedSingle,
                ControlBox = false,
                ShowInTaskbar = false,
                StartPosition = FormStartPosition.Manual,
                BackColor = SystemColors.Info,
                ForeColor = SystemColors.InfoText
            };
            var title = AddLabel(popup, TitleText, TitleFont, Gap);
            var text = AddLabel(popup, message, MessageFont, title.Bottom + Gap);
            popup.ClientSize = new Size(PopupWidth, text.Bottom + Gap);
            Point corner = PointToScreen(new Point(Width, Height));
            Rectangle area = Screen.FromControl(this).WorkingArea;
            popup.Location = new Point(Math.Max(area.Left, corner.X - popup.Width), Math.Min(corner.Y, area.Bottom - popup.Height));
            popup.Deactivate += (sender, e) => popup.Close();
            popup.Click += (sender, e) => popup.Close();
            title.Click += (sender, e) => popup.Close();
            text.Click += (sender, e) => popup.Close();
            popup.FormClosed += (sender, e) =>
            {
                if (_popup == popup)
                {
                    _popup = null;
                }
            };
            _popup = popup;
            popup.Show(FindForm());
        }

        private static Label AddLabel(Form popup, string text, Font font, int top)
        {
            text = text ?? string.Empty;
            // Sized here, wrapped to the width, as Mono's auto-sized labels do not grow for wrapped lines.
            var label = new Label
            {
                Text = text,
                Font = font,
                Size = TextRenderer.MeasureText(text, font, new Size(PopupWidth - 2 * Gap, 0), TextFormatFlags.WordBreak),
                Location = new Point(Gap, top)
            };
            popup.Controls.Add(label);
            return label;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _popup?.Close();
            }
            base.Dispose(disposing);
        }
    }
}
