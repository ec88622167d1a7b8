using System.Drawing;

namespace System.Windows.Forms
{
    /// <summary>
    /// A tool strip text box that shows a grey hint (CueText) while it is empty and not focused.
    /// </summary>
    public class CueToolStripTextBox : ToolStripTextBox
    {
        private readonly Label cueLabel = new Label();

        public CueToolStripTextBox()
        {
            cueLabel.ForeColor = SystemColors.GrayText;
            cueLabel.BackColor = TextBox.BackColor;
            cueLabel.Dock = DockStyle.Fill;
            cueLabel.Cursor = Cursors.IBeam;
            cueLabel.Click += (sender, e) => TextBox.Focus();
            TextBox.Controls.Add(cueLabel);
            TextBox.TextChanged += (sender, e) => UpdateCue();
            TextBox.GotFocus += (sender, e) => UpdateCue();
            TextBox.LostFocus += (sender, e) => UpdateCue();
        }

        public string CueText
        {
            get { return cueLabel.Text; }
            set
            {
                cueLabel.Text = value;
                UpdateCue();
            }
        }

        /// <summary>
        /// Mono's ToolStripControlHost disposes its text box from the finalizer too, where the
        /// layout it sets off reaches the window system from the finalizer thread; only an
        /// explicit Dispose hands on.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                base.Dispose(disposing);
        }

        /// <summary>
        /// Mono's text box prefers a width of 0, which the tool strip's layout would give it; the
        /// width it is given stays, as on Windows.
        /// </summary>
        public override Size GetPreferredSize(Size constrainingSize)
        {
            return new Size(Width, base.GetPreferredSize(constrainingSize).Height);
        }

        private void UpdateCue()
        {
            cueLabel.Visible = TextBox.TextLength == 0 && !TextBox.Focused;
        }
    }
}
