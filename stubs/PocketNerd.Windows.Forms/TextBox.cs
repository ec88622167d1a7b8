// Stands in for PocketNerd.Windows.Forms' balloon TextBox: a TextBox that can show a message in a balloon tip
// pointing at itself (a WinForms ToolTip in balloon style).
using System.ComponentModel;
using System.Windows.Forms;

namespace PocketNerd.Windows.Forms
{
    public enum BalloonIcon
    {
        None = ToolTipIcon.None,
        Warning = ToolTipIcon.Warning
    }

    public class TextBox : System.Windows.Forms.TextBox
    {
        private const int BalloonDuration = 5000;

        private readonly ToolTip _balloon = new ToolTip { IsBalloon = true };

        public TextBox()
        {
        }

        public TextBox(IContainer container) : this()
        {
            container?.Add(this);
        }

        public void ShowBalloon(string text)
        {
            ShowBalloon(text, string.Empty, BalloonIcon.None);
        }

        public void ShowBalloon(string text, string title, BalloonIcon icon)
        {
            _balloon.ToolTipTitle = title;
            _balloon.ToolTipIcon = (ToolTipIcon)icon;
            // Shown below the box, pointing at its middle.
            _balloon.Show(text, this, Width / 2, Height, BalloonDuration);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _balloon.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
