// Stand-in for Elegant.Ui (a commercial WinForms ribbon library): popups, popup menus, drop-down
// buttons and split buttons. A popup is shown in a ToolStripDropDown under (or above) its owner.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Forms = System.Windows.Forms;

namespace Elegant.Ui
{
    public enum PopupPlacementMode
    {
        Bottom,
        BottomLeft,
        AlignBottomLeft,
        FromBottomToTop,
        AbovePlacementTarget
    }

    /// <summary>
    /// A collection that raises Changed whenever it is modified.
    /// </summary>
    public class ListWithEvents<T> : Collection<T>
    {
        public event EventHandler Changed;

        public void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                Add(item);
            }
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Shows its Child control in a drop-down window next to the control that opens it.
    /// </summary>
    public class Popup : Component, ISupportInitialize
    {
        private ToolStripDropDown _dropDown;
        private ToolStripControlHost _host;

        public Popup()
        {
            Size = new Size(100, 100);
        }

        public PopupPlacementMode PlacementMode { get; set; }

        public Size Size { get; set; }

        public Forms.Control Child { get; set; }

        internal bool IsOpen
        {
            get { return _dropDown != null && _dropDown.Visible; }
        }

        internal event EventHandler Closed;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// Brings Child up to date before it is shown.
        /// </summary>
        internal virtual void UpdateContent()
        {
        }

        internal void Show(Forms.Control target)
        {
            UpdateContent();
            if (Child == null || !target.IsHandleCreated)
            {
                Closed?.Invoke(this, EventArgs.Empty);
                return;
            }
            if (_dropDown == null)
            {
                _dropDown = new ToolStripDropDown { Padding = Padding.Empty };
                _dropDown.Closed += (sender, e) => Closed?.Invoke(this, EventArgs.Empty);
            }
            if (_host == null || _host.Control != Child)
            {
                _dropDown.Items.Clear();
                _host = new ToolStripControlHost(Child) { AutoSize = false, Margin = Padding.Empty, Padding = Padding.Empty };
                _dropDown.Items.Add(_host);
            }
            _host.Size = Child.Size;
            bool above = PlacementMode == PopupPlacementMode.AbovePlacementTarget;
            Point at = target.PointToScreen(new Point(0, above ? -Child.Height - 4 : target.Height));
            _dropDown.Show(at);
        }

        internal void Close()
        {
            if (IsOpen)
            {
                _dropDown.Close();
            }
        }
    }

    /// <summary>
    /// A popup listing controls top to bottom. Clicking a listed control closes it, unless the
    /// control is a toggle button with HidePopupOnClickMode No.
    /// </summary>
    public class PopupMenu : Popup
    {
        // The items are measured outside the panel, in the default font; the panel keeps that font
        // in the drop-down, which has a larger font of its own.
        private readonly Panel _panel = new Panel { BackColor = SystemColors.Window, Font = Forms.Control.DefaultFont };
        private readonly HashSet<Forms.Control> _hooked = new HashSet<Forms.Control>();

        public PopupMenu()
        {
            Items = new ListWithEvents<Forms.Control>();
            Items.Changed += (sender, e) => HookItems();
            Child = _panel;
        }

        public ListWithEvents<Forms.Control> Items { get; private set; }

        /// <summary>
        /// A control shown above the items, at full width.
        /// </summary>
        internal virtual Forms.Control Header
        {
            get { return null; }
        }

        private void HookItems()
        {
            foreach (Forms.Control item in Items)
            {
                if (_hooked.Add(item))
                {
                    item.Click += ItemClick;
                }
            }
        }

        private void ItemClick(object sender, EventArgs e)
        {
            var toggle = sender as ToggleButton;
            if (toggle == null || toggle.HidePopupOnClickMode != HidePopupMode.No)
            {
                Close();
            }
        }

        internal override void UpdateContent()
        {
            _panel.SuspendLayout();
            _panel.Controls.Clear();
            int width = Size.Width;
            var heights = new List<int>();
            foreach (Forms.Control item in Items)
            {
                Size size = item is Control ? item.GetPreferredSize(Size.Empty) : item.Size;
                width = Math.Max(width, size.Width);
                heights.Add(Math.Max(size.Height, 22));
            }
            int y = 0;
            Forms.Control header = Header;
            if (header != null)
            {
                width = Math.Max(width, header.Width);
                header.Location = Point.Empty;
                _panel.Controls.Add(header);
                y = header.Height;
            }
            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].SetBounds(0, y, width, heights[i]);
                _panel.Controls.Add(Items[i]);
                y += heights[i];
            }
            _panel.Size = new Size(width, Math.Max(y, 8));
            _panel.ResumeLayout();
        }
    }

    public class IsPopupOpenChangingEventArgs : EventArgs
    {
        internal IsPopupOpenChangingEventArgs(bool value)
        {
            NewIsPopupOpenValue = value;
        }

        public bool NewIsPopupOpenValue { get; private set; }
    }

    /// <summary>
    /// A button with an arrow that opens its Popup when clicked.
    /// </summary>
    public class DropDown : Button
    {
        private Popup _popup;
        private bool _open;
        private int _closedAt;
        private bool _reopenBlocked;

        public Popup Popup
        {
            get { return _popup; }
            set
            {
                if (_popup != null)
                {
                    _popup.Closed -= PopupClosed;
                }
                _popup = value;
                if (_popup != null)
                {
                    _popup.Closed += PopupClosed;
                }
            }
        }

        public bool IsPopupOpen
        {
            get { return _open; }
            set
            {
                if (_open == value)
                {
                    return;
                }
                IsPopupOpenChanging?.Invoke(this, new IsPopupOpenChangingEventArgs(value));
                _open = value;
                Invalidate();
                if (_popup != null)
                {
                    if (value)
                    {
                        _popup.Show(this);
                    }
                    else
                    {
                        _popup.Close();
                    }
                }
                if (_open == value)
                {
                    IsPopupOpenChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler<IsPopupOpenChangingEventArgs> IsPopupOpenChanging;

        public event EventHandler IsPopupOpenChanged;

        internal override int ArrowSize
        {
            get { return 12; }
        }

        private void PopupClosed(object sender, EventArgs e)
        {
            _closedAt = Environment.TickCount;
            if (_open)
            {
                _open = false;
                Invalidate();
                IsPopupOpenChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A click on the button while the popup is open first closes the popup (outside click);
            // that click must not open it again.
            _reopenBlocked = Environment.TickCount - _closedAt < 300;
            base.OnMouseDown(e);
        }

        internal override void Execute()
        {
            bool blocked = _reopenBlocked;
            _reopenBlocked = false;
            if (!blocked || _open)
            {
                IsPopupOpen = !IsPopupOpen;
            }
        }

        internal Rectangle ArrowBounds
        {
            get
            {
                return IsLarge ? new Rectangle(0, Height - ArrowSize - 3, Width, ArrowSize) : new Rectangle(Width - ArrowSize - 3, 0, ArrowSize, Height);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle r = ArrowBounds;
            int x = r.X + r.Width / 2, y = r.Y + r.Height / 2 - 1;
            using (var brush = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText))
            {
                e.Graphics.FillPolygon(brush, new[] { new Point(x - 3, y - 1), new Point(x + 4, y - 1), new Point(x, y + 3) });
            }
        }
    }

    /// <summary>
    /// A drop-down whose arrow part opens the popup while the rest raises ButtonClick and runs the
    /// command.
    /// </summary>
    public class SplitButton : DropDown
    {
        private Point _downAt = new Point(-1, -1);

        public event EventHandler ButtonClick;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            _downAt = e.Location;
            base.OnMouseDown(e);
        }

        internal override void Execute()
        {
            bool arrow = ArrowBounds.Contains(_downAt);
            _downAt = new Point(-1, -1);
            if (arrow)
            {
                base.Execute();
                return;
            }
            ButtonClick?.Invoke(this, EventArgs.Empty);
            Command command = Command;
            if (command != null)
            {
                command.Execute(this);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle r = ArrowBounds;
            using (var pen = new Pen(Theme.GroupBorder))
            {
                if (IsLarge)
                {
                    e.Graphics.DrawLine(pen, 3, r.Top, Width - 4, r.Top);
                }
                else
                {
                    e.Graphics.DrawLine(pen, r.Left, 3, r.Left, Height - 4);
                }
            }
        }
    }
}
