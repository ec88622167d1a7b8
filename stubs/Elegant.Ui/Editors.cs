// Stand-in for Elegant.Ui (a commercial WinForms ribbon library): text and numeric editors with a
// label beside them and a banner text shown while they are empty.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Forms = System.Windows.Forms;

namespace Elegant.Ui
{
    /// <summary>
    /// A label area (as wide as the wider of LabelText and LabelAreaWidthTemplate) followed by an
    /// editor whose text part is TextEditorWidth pixels wide, with ExtraWidth on top. A single-line
    /// control takes that width and the editor's height; a multi-line one keeps its own size.
    /// </summary>
    public class InputControlWithLabel : Control
    {
        private readonly Forms.Label _banner;
        private string _labelText;
        private string _labelTemplate;
        private int _editorWidth;

        internal InputControlWithLabel(Forms.Control editor)
        {
            BackColor = Color.Transparent;
            Editor = editor;
            _banner = new Forms.Label { ForeColor = SystemColors.GrayText, BackColor = SystemColors.Window, TextAlign = ContentAlignment.MiddleLeft, Visible = false };
            _banner.MouseDown += (sender, e) => Editor.Focus();
            Controls.Add(_banner);
            Controls.Add(editor);
            editor.TextChanged += (sender, e) =>
            {
                UpdateBanner();
                OnTextChanged(e);
            };
            editor.Enter += (sender, e) => UpdateBanner();
            editor.Leave += (sender, e) => UpdateBanner();
            editor.KeyPress += (sender, e) => OnKeyPress(e);
        }

        internal Forms.Control Editor { get; private set; }

        public string LabelText
        {
            get { return _labelText; }
            set
            {
                _labelText = value;
                Relayout();
            }
        }

        public string LabelAreaWidthTemplate
        {
            get { return _labelTemplate; }
            set
            {
                _labelTemplate = value;
                Relayout();
            }
        }

        public int TextEditorWidth
        {
            get { return _editorWidth; }
            set
            {
                _editorWidth = value;
                Relayout();
            }
        }

        public string BannerText
        {
            get { return _banner.Text; }
            set
            {
                _banner.Text = value;
                UpdateBanner();
            }
        }

        internal virtual bool IsMultiline
        {
            get { return false; }
        }

        /// <summary>
        /// Width the editor takes beside its text part, such as a frame and buttons.
        /// </summary>
        internal virtual int ExtraWidth
        {
            get { return 0; }
        }

        private int LabelWidth
        {
            get
            {
                int width = Math.Max(Measure(_labelText), Measure(_labelTemplate));
                return width > 0 ? width + 4 : 0;
            }
        }

        private int EditorHeight
        {
            get { return Math.Max(22, Editor.PreferredSize.Height); }
        }

        private int Measure(string text)
        {
            return string.IsNullOrEmpty(text) ? 0 : TextRenderer.MeasureText(text, Font).Width;
        }

        private void Relayout()
        {
            SetBoundsCore(Left, Top, Width, Height, BoundsSpecified.Size);
            PerformLayout();
            Invalidate();
        }

        private void UpdateBanner()
        {
            _banner.Visible = _banner.Text.Length > 0 && Editor.Text.Length == 0 && !Editor.Focused;
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            return new Size(LabelWidth + (_editorWidth > 0 ? _editorWidth + ExtraWidth : Math.Max(Width - LabelWidth, 60)), IsMultiline ? Height : EditorHeight);
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (_editorWidth > 0 && !IsMultiline)
            {
                width = LabelWidth + _editorWidth + ExtraWidth;
            }
            if (!IsMultiline)
            {
                height = EditorHeight;
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>
        /// Bounds of the editor within the control.
        /// </summary>
        internal virtual Rectangle EditorBounds
        {
            get
            {
                int label = LabelWidth;
                int height = IsMultiline ? Height : Math.Min(Math.Max(Editor.PreferredSize.Height, 20), Height);
                return new Rectangle(label, (Height - height) / 2, Math.Max(Width - label, 10), height);
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            Rectangle r = EditorBounds;
            Editor.Bounds = r;
            r.Inflate(-3, -3);
            _banner.Bounds = IsMultiline ? new Rectangle(r.X, r.Y, r.Width, Math.Min(r.Height, 18)) : r;
            _banner.BringToFront();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!string.IsNullOrEmpty(_labelText))
            {
                var r = new Rectangle(0, 0, LabelWidth, IsMultiline ? EditorHeight : Height);
                TextRenderer.DrawText(e.Graphics, _labelText, Font, r, Enabled ? ForeColor : SystemColors.GrayText,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            }
        }
    }

    /// <summary>
    /// A text box; Text and TextChanged are those of the editor.
    /// </summary>
    public class TextBox : InputControlWithLabel
    {
        public TextBox()
            : base(new Forms.TextBox())
        {
        }

        private Forms.TextBox Box
        {
            get { return (Forms.TextBox)Editor; }
        }

        public override string Text
        {
            get { return Box.Text; }
            set { Box.Text = value; }
        }

        public bool ReadOnly
        {
            get { return Box.ReadOnly; }
            set { Box.ReadOnly = value; }
        }

        public bool UseSystemPasswordChar
        {
            get { return Box.UseSystemPasswordChar; }
            set { Box.UseSystemPasswordChar = value; }
        }

        public bool Multiline
        {
            get { return Box.Multiline; }
            set
            {
                Box.Multiline = value;
                Box.ScrollBars = value ? ScrollBars.Vertical : ScrollBars.None;
                PerformLayout();
            }
        }

        internal override bool IsMultiline
        {
            get { return Box.Multiline; }
        }
    }

    /// <summary>
    /// A numeric up-down box.
    /// </summary>
    public class NumericUpDown : InputControlWithLabel, ISupportInitialize
    {
        public NumericUpDown()
            : base(new Spinner())
        {
            Spin.ValueChanged += (sender, e) => ValueChanged?.Invoke(this, e);
        }

        /// <summary>
        /// After Mono's box sets its text to what it already shows, it takes the next typed change for
        /// its own and leaves its Value as it was when it loses focus; like Windows, this one takes
        /// the typed text as its Value when it loses focus.
        /// </summary>
        private class Spinner : Forms.NumericUpDown
        {
            protected override void OnLostFocus(EventArgs e)
            {
                ValidateEditText();
                base.OnLostFocus(e);
            }
        }

        private Forms.NumericUpDown Spin
        {
            get { return (Forms.NumericUpDown)Editor; }
        }

        internal override int ExtraWidth
        {
            get { return 2 * SystemInformation.Border3DSize.Width + SystemInformation.VerticalScrollBarWidth; }
        }

        public decimal Value
        {
            get { return Spin.Value; }
            set { Spin.Value = value; }
        }

        public decimal Minimum
        {
            get { return Spin.Minimum; }
            set { Spin.Minimum = value; }
        }

        public decimal Maximum
        {
            get { return Spin.Maximum; }
            set { Spin.Maximum = value; }
        }

        public decimal Increment
        {
            get { return Spin.Increment; }
            set { Spin.Increment = value; }
        }

        public int DecimalPlaces
        {
            get { return Spin.DecimalPlaces; }
            set { Spin.DecimalPlaces = value; }
        }

        /// <summary>
        /// Style of the banner text; the banner of a number box is never shown, as it is never empty.
        /// </summary>
        public FontStyle BannerTextStyle { get; set; }

        /// <summary>
        /// Image shown in the editor; none is drawn.
        /// </summary>
        public Image EditorImage { get; set; }

        public event EventHandler ValueChanged;

        public void BeginInit()
        {
            Spin.BeginInit();
        }

        public void EndInit()
        {
            Spin.EndInit();
        }
    }
}
