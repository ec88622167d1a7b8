// Stand-in for Elegant.Ui (a commercial WinForms ribbon library): buttons, toggle buttons, check
// boxes, radio buttons, labels and separators.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Forms = System.Windows.Forms;

namespace Elegant.Ui
{
    /// <summary>
    /// A ribbon button: draws its skin glyph or a flat hot-tracked face, its small or large image and
    /// its text. A click raises Click, sets the form's DialogResult and runs the command.
    /// </summary>
    public class Button : Control, IButtonControl
    {
        private bool _hover;
        private bool _down;
        private bool _isDefault;

        public Button()
        {
            BackColor = Color.Transparent;
            SmallImages = new ControlImages(this);
            LargeImages = new ControlImages(this);
            TextAlign = ContentAlignment.MiddleCenter;
            ImageAlign = ContentAlignment.MiddleCenter;
            TextImageRelation = TextImageRelation.ImageBeforeText;
            Skin = SkinManager.GetButtonSkin(ContextId);
            OnSkinChanged(EventArgs.Empty);
        }

        public ControlImages SmallImages { get; private set; }

        public ControlImages LargeImages { get; private set; }

        public ContentAlignment TextAlign { get; set; }

        public ContentAlignment ImageAlign { get; set; }

        public TextImageRelation TextImageRelation { get; set; }

        public Forms.DialogResult DialogResult { get; set; }

        public ButtonSkin Skin { get; private set; }

        /// <summary>
        /// Name of the skin this button takes from the SkinManager.
        /// </summary>
        public virtual string ContextId
        {
            get { return GetType().Name; }
        }

        protected override Size DefaultSize
        {
            get { return new Size(75, 23); }
        }

        internal virtual bool IsChecked
        {
            get { return false; }
        }

        internal bool IsLarge
        {
            get
            {
                string level = Level;
                return level.Contains("LargeImage") || level.Length == 0 && LargeImages.Images.Count > 0;
            }
        }

        internal Image Image
        {
            get { return IsLarge ? LargeImages.Current ?? SmallImages.Current : SmallImages.Current ?? LargeImages.Current; }
        }

        internal virtual int ArrowSize
        {
            get { return 0; }
        }

        protected virtual void OnSkinChanged(EventArgs e)
        {
            Invalidate();
        }

        public void NotifyDefault(bool value)
        {
            _isDefault = value;
            Invalidate();
        }

        public void PerformClick()
        {
            if (Enabled && Visible)
            {
                OnClick(EventArgs.Empty);
            }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            Size text = TextRenderer.MeasureText(Text ?? string.Empty, Font);
            if (IsLarge)
            {
                return new Size(Math.Max(40, text.Width + 8), proposedSize.Height > 0 ? proposedSize.Height : 44 + text.Height + ArrowSize);
            }
            int image = Image != null ? 20 : 0;
            return new Size(8 + image + (Text.Length > 0 ? text.Width : 0) + ArrowSize, Math.Max(22, text.Height + 6));
        }

        protected override void OnClick(EventArgs e)
        {
            if (DialogResult != Forms.DialogResult.None)
            {
                Form form = FindForm();
                if (form != null)
                {
                    form.DialogResult = DialogResult;
                }
            }
            base.OnClick(e);
            Execute();
        }

        /// <summary>
        /// What a click does after raising Click: runs the command.
        /// </summary>
        internal virtual void Execute()
        {
            Command command = Command;
            if (command != null)
            {
                command.Execute(this);
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.KeyCode == Keys.Space)
            {
                PerformClick();
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            _hover = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _hover = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            _down = e.Button == MouseButtons.Left;
            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _down = false;
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            _hover = _down = false;
            base.OnEnabledChanged(e);
            Invalidate();
        }

        private IEnumerable<ButtonState> States()
        {
            bool on = IsChecked;
            if (!Enabled)
            {
                return on ? new[] { ButtonState.CheckedDisabled, ButtonState.Disabled } : new[] { ButtonState.Disabled, ButtonState.UncheckedDisabled };
            }
            if (_down && _hover)
            {
                return on ? new[] { ButtonState.CheckedPressed, ButtonState.Pressed }
                    : _isDefault ? new[] { ButtonState.PressedAndDefaulted, ButtonState.HoveredAndPressed, ButtonState.Pressed, ButtonState.UncheckedPressed }
                    : new[] { ButtonState.HoveredAndPressed, ButtonState.Pressed, ButtonState.UncheckedPressed };
            }
            if (_hover)
            {
                return on ? new[] { ButtonState.CheckedDefault, ButtonState.Hovered }
                    : _isDefault ? new[] { ButtonState.HoveredAndDefaulted, ButtonState.Hovered, ButtonState.UncheckedDefault, ButtonState.Default }
                    : new[] { ButtonState.Hovered, ButtonState.UncheckedDefault, ButtonState.Default };
            }
            if (on)
            {
                return new[] { ButtonState.Checked, ButtonState.Normal };
            }
            if (Focused)
            {
                return new[] { ButtonState.Focused, ButtonState.Normal, ButtonState.Unchecked };
            }
            return _isDefault ? new[] { ButtonState.NormalAndDefaulted, ButtonState.Normal, ButtonState.Unchecked } : new[] { ButtonState.Normal, ButtonState.Unchecked };
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);
            Glyph glyph = Skin.FindGlyph(States());
            if (glyph != null)
            {
                glyph.Render(this, pevent.Graphics, ClientRectangle);
                return;
            }
            Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);
            bool hot = Enabled && (_hover || _down || IsChecked);
            if (hot)
            {
                using (var fill = new SolidBrush(_down && _hover || IsChecked ? Theme.PressedFill : Theme.HoverFill))
                {
                    pevent.Graphics.FillRectangle(fill, r);
                }
            }
            if (hot || Parent is Form)
            {
                using (var pen = new Pen(hot ? Theme.HotBorder : SystemColors.ControlDark))
                {
                    pevent.Graphics.DrawRectangle(pen, r);
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle r = ClientRectangle;
            r.Inflate(-3, -3);
            if (IsLarge)
            {
                r.Height -= ArrowSize;
            }
            else
            {
                r.Width -= ArrowSize;
            }
            Image image = Image;
            Rectangle textRect = r;
            TextFormatFlags flags = Flags(TextAlign);
            if (image != null)
            {
                bool vertical = IsLarge || TextImageRelation == TextImageRelation.ImageAboveText;
                int side = IsLarge ? 32 : 16;
                Size size = image.Width <= side && image.Height <= side ? image.Size : new Size(side, side);
                Rectangle imageRect;
                if (vertical)
                {
                    imageRect = new Rectangle(r.X + (r.Width - size.Width) / 2, r.Y + 2, size.Width, size.Height);
                    textRect = Rectangle.FromLTRB(r.Left, imageRect.Bottom + 2, r.Right, r.Bottom);
                    flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.Top | TextFormatFlags.WordBreak;
                }
                else
                {
                    imageRect = new Rectangle(r.X + 1, r.Y + (r.Height - size.Height) / 2, size.Width, size.Height);
                    textRect = Rectangle.FromLTRB(imageRect.Right + 4, r.Top, r.Right, r.Bottom);
                    flags = TextFormatFlags.Left | TextFormatFlags.VerticalCenter;
                }
                e.Graphics.DrawImage(image, imageRect);
                if (!Enabled)
                {
                    using (var veil = new SolidBrush(Color.FromArgb(150, SystemColors.Control)))
                    {
                        e.Graphics.FillRectangle(veil, imageRect);
                    }
                }
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, textRect, Enabled ? ForeColor : SystemColors.GrayText, flags | TextFormatFlags.EndEllipsis);
        }
    }

    public enum HidePopupMode
    {
        Yes,
        No
    }

    /// <summary>
    /// A button that stays pressed: a click flips Pressed before Click is raised.
    /// </summary>
    public class ToggleButton : Button
    {
        private bool _pressed;

        public bool Pressed
        {
            get { return _pressed; }
            set
            {
                if (_pressed == value)
                {
                    return;
                }
                _pressed = value;
                Invalidate();
                PressedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// No keeps the popup menu holding this button open when it is clicked.
        /// </summary>
        public HidePopupMode HidePopupOnClickMode { get; set; }

        internal override bool IsChecked
        {
            get { return _pressed; }
        }

        public event EventHandler PressedChanged;

        protected override void OnClick(EventArgs e)
        {
            Pressed = !Pressed;
            base.OnClick(e);
        }
    }

    /// <summary>
    /// A check box: a click flips Checked and raises CheckedChanged, then Click.
    /// </summary>
    public class CheckBox : Control
    {
        private bool _checked;

        public CheckBox()
        {
            BackColor = Color.Transparent;
        }

        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value)
                {
                    return;
                }
                _checked = value;
                Invalidate();
                OnCheckedChanged(EventArgs.Empty);
            }
        }

        public event EventHandler CheckedChanged;

        protected override Size DefaultSize
        {
            get { return new Size(100, 22); }
        }

        protected virtual void OnCheckedChanged(EventArgs e)
        {
            CheckedChanged?.Invoke(this, e);
        }

        internal virtual void Toggle()
        {
            Checked = !Checked;
        }

        protected override void OnClick(EventArgs e)
        {
            Toggle();
            base.OnClick(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            Invalidate();
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            Size text = TextRenderer.MeasureText(Text ?? string.Empty, Font);
            return new Size(text.Width + 24, Math.Max(22, text.Height + 6));
        }

        internal virtual void DrawMark(Graphics g, Rectangle box, Forms.ButtonState state)
        {
            ControlPaint.DrawCheckBox(g, box, state | Forms.ButtonState.Flat);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var box = new Rectangle(3, (Height - 13) / 2, 13, 13);
            Forms.ButtonState state = (_checked ? Forms.ButtonState.Checked : Forms.ButtonState.Normal) | (Enabled ? 0 : Forms.ButtonState.Inactive);
            DrawMark(e.Graphics, box, state);
            var textRect = Rectangle.FromLTRB(box.Right + 4, 0, Width, Height);
            TextRenderer.DrawText(e.Graphics, Text, Font, textRect, Enabled ? ForeColor : SystemColors.GrayText,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }

    /// <summary>
    /// A radio button: checking it unchecks the buttons with the same RadioGroupName on the same tab
    /// page or form.
    /// </summary>
    public class RadioButton : CheckBox
    {
        public string RadioGroupName { get; set; }

        public ContentAlignment ImageAlign { get; set; }

        public TextImageRelation TextImageRelation { get; set; }

        internal override void Toggle()
        {
            Checked = true;
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            if (Checked && Parent != null)
            {
                Forms.Control scope = RadioGroupName == null ? Parent : this;
                while (RadioGroupName != null && scope.Parent != null && !(scope is RibbonTabPage) && !(scope is Form))
                {
                    scope = scope.Parent;
                }
                UncheckOthers(scope);
            }
            base.OnCheckedChanged(e);
        }

        private void UncheckOthers(Forms.Control scope)
        {
            foreach (Forms.Control child in scope.Controls)
            {
                var radio = child as RadioButton;
                if (radio != null && radio != this && radio.RadioGroupName == RadioGroupName && (RadioGroupName != null || radio.Parent == Parent))
                {
                    radio.Checked = false;
                }
                else if (RadioGroupName != null)
                {
                    UncheckOthers(child);
                }
            }
        }

        internal override void DrawMark(Graphics g, Rectangle box, Forms.ButtonState state)
        {
            ControlPaint.DrawRadioButton(g, box, state | Forms.ButtonState.Flat);
        }
    }

    public class Label : Control
    {
        public Label()
        {
            BackColor = Color.Transparent;
            TextAlignment = ContentAlignment.MiddleLeft;
        }

        public ContentAlignment TextAlignment { get; set; }

        public override Size GetPreferredSize(Size proposedSize)
        {
            Size text = TextRenderer.MeasureText(Text ?? string.Empty, Font);
            return new Size(text.Width + 4, Math.Max(22, text.Height + 4));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, Enabled ? ForeColor : SystemColors.GrayText, Flags(TextAlignment));
        }
    }

    /// <summary>
    /// An etched line between controls: vertical when taller than wide.
    /// </summary>
    public class Separator : Control
    {
        public Separator()
        {
            BackColor = Color.Transparent;
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            return new Size(6, proposedSize.Height > 0 ? proposedSize.Height : 6);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Height >= Width)
            {
                ControlPaint.DrawBorder3D(e.Graphics, Width / 2 - 1, 2, 2, Height - 4, Border3DStyle.Etched, Border3DSide.Left);
            }
            else
            {
                ControlPaint.DrawBorder3D(e.Graphics, 2, Height / 2 - 1, Width - 4, 2, Border3DStyle.Etched, Border3DSide.Top);
            }
        }
    }
}
