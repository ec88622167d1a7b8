// Stand-in for Elegant.Ui (a commercial WinForms ribbon library): the combo box, its item collection
// and the rows of its drop-down list.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Forms = System.Windows.Forms;

namespace Elegant.Ui
{
    public class ComboBoxItemCollection : Collection<object>
    {
        private readonly ComboBox _owner;

        internal ComboBoxItemCollection(ComboBox owner)
        {
            _owner = owner;
        }

        public void AddRange(params object[] items)
        {
            foreach (object item in items)
            {
                Add(item);
            }
        }

        protected override void InsertItem(int index, object item)
        {
            base.InsertItem(index, item);
            _owner.ItemsChanged();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            _owner.ItemsChanged();
        }

        protected override void SetItem(int index, object item)
        {
            base.SetItem(index, item);
            _owner.ItemsChanged();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            _owner.ItemsChanged();
        }
    }

    public class DrawComboBoxItemEventArgs : EventArgs
    {
        internal DrawComboBoxItemEventArgs(Graphics graphics, int index, bool selected, Rectangle bounds)
        {
            Graphics = graphics;
            ItemIndex = index;
            IsSelected = selected;
            BoundsRelativeToPopup = bounds;
            TextColor = selected ? SystemColors.HighlightText : SystemColors.WindowText;
        }

        public Graphics Graphics { get; private set; }

        public int ItemIndex { get; private set; }

        public bool IsSelected { get; private set; }

        public Rectangle BoundsRelativeToPopup { get; private set; }

        public Color TextColor { get; private set; }

        public void PaintSelectedBackground()
        {
            Graphics.FillRectangle(SystemBrushes.Highlight, BoundsRelativeToPopup);
        }

        public void PaintNormalBackground()
        {
            Graphics.FillRectangle(SystemBrushes.Window, BoundsRelativeToPopup);
        }
    }

    /// <summary>
    /// A combo box: label, text editor and a drop-down arrow whose popup lists one row per item.
    /// </summary>
    public class ComboBox : InputControlWithLabel
    {
        private readonly DropDown _arrow = new DropDown { TabStop = false };
        private readonly Popup _popup = new Popup();
        private readonly Panel _list = new Panel { AutoScroll = true, BackColor = SystemColors.Window };
        private object _dataSource;
        private string _displayMember;
        private int _selectedIndex = -1;
        private int _highlight = -1;
        private bool _rowsDirty = true;
        private bool _settingText;
        private int _closedAt;

        public ComboBox()
            : base(new Forms.TextBox())
        {
            Items = new ComboBoxItemCollection(this);
            ItemHeight = 20;
            DropDownHeight = 300;
            TextEditor.BackColor = SystemColors.Window;
            _popup.Child = _list;
            _arrow.Popup = _popup;
            _arrow.IsPopupOpenChanging += (sender, e) =>
            {
                if (e.NewIsPopupOpenValue)
                {
                    PrepareList();
                }
            };
            _arrow.IsPopupOpenChanged += (sender, e) =>
            {
                if (_arrow.IsPopupOpen)
                {
                    EnsureItemIsVisibleInDropDown(_selectedIndex);
                    OnDropDown();
                }
                else
                {
                    _closedAt = Environment.TickCount;
                }
            };
            Controls.Add(_arrow);
            TextEditor.TextChanged += EditorTextChanged;
            TextEditor.KeyDown += EditorKeyDown;
            TextEditor.MouseDown += (sender, e) =>
            {
                if (!Editable && Environment.TickCount - _closedAt > 300)
                {
                    DroppedDown = !DroppedDown;
                }
            };
        }

        public ComboBoxItemCollection Items { get; private set; }

        public Forms.TextBox TextEditor
        {
            get { return (Forms.TextBox)Editor; }
        }

        /// <summary>
        /// Replaces the items with the elements of an IEnumerable and selects the first.
        /// </summary>
        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                Items.Clear();
                var items = value as IEnumerable;
                if (items != null)
                {
                    foreach (object item in items)
                    {
                        Items.Add(item);
                    }
                }
                SelectedIndex = Items.Count > 0 ? 0 : -1;
            }
        }

        public string DisplayMember
        {
            get { return _displayMember; }
            set
            {
                _displayMember = value;
                if (_selectedIndex >= 0)
                {
                    SetEditorText(GetItemText(Items[_selectedIndex]));
                }
            }
        }

        public bool Editable
        {
            get { return !TextEditor.ReadOnly; }
            set { TextEditor.ReadOnly = !value; }
        }

        public bool DroppedDown
        {
            get { return _arrow.IsPopupOpen; }
            set { _arrow.IsPopupOpen = value; }
        }

        public DrawMode DrawMode { get; set; }

        public int ItemHeight { get; set; }

        public int DropDownHeight { get; set; }

        /// <summary>
        /// Width of the drop-down list; 0 makes it as wide as the editor and arrow.
        /// </summary>
        public int DropDownWidth { get; set; }

        public IFormatProvider FormatInfo { get; set; }

        public string FormatString { get; set; }

        public bool FormattingEnabled { get; set; }

        /// <summary>
        /// Items keep the order they were added in.
        /// </summary>
        public bool Sorted { get; set; }

        /// <summary>
        /// Property of an item whose value is the tool tip of its row.
        /// </summary>
        public string ItemScreentipTextPropertyName { get; set; }

        public AutoCompleteMode AutoCompleteMode
        {
            get { return TextEditor.AutoCompleteMode; }
            set { TextEditor.AutoCompleteMode = value; }
        }

        public AutoCompleteSource AutoCompleteSource
        {
            get { return TextEditor.AutoCompleteSource; }
            set { TextEditor.AutoCompleteSource = value; }
        }

        public AutoCompleteStringCollection AutoCompleteCustomSource
        {
            get { return TextEditor.AutoCompleteCustomSource; }
            set { TextEditor.AutoCompleteCustomSource = value; }
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (value < -1 || value >= Items.Count)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                Select(value, true);
            }
        }

        public object SelectedItem
        {
            get { return _selectedIndex >= 0 ? Items[_selectedIndex] : null; }
            set { SelectedIndex = value == null ? -1 : Items.IndexOf(value); }
        }

        public object SelectedValue
        {
            get { return SelectedItem; }
            set { SelectedItem = value; }
        }

        /// <summary>
        /// The editor's text. Setting it selects the item with that text; with none, as after
        /// typing, nothing is selected.
        /// </summary>
        public override string Text
        {
            get { return TextEditor.Text; }
            set
            {
                SetEditorText(value);
                Select(FindStringExact(value), true);
            }
        }

        public event EventHandler SelectedIndexChanged;

        internal override Rectangle EditorBounds
        {
            get
            {
                Rectangle r = base.EditorBounds;
                r.Width = Math.Max(r.Width - 17, 10);
                return r;
            }
        }

        public int FindString(string text)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (GetItemText(Items[i]).StartsWith(text ?? string.Empty, StringComparison.CurrentCultureIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        public int FindStringExact(string text)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (string.Equals(GetItemText(Items[i]), text, StringComparison.CurrentCultureIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        public void EnsureItemIsVisibleInDropDown(int index)
        {
            if (index >= 0 && index < _list.Controls.Count)
            {
                _list.ScrollControlIntoView(_list.Controls[index]);
            }
        }

        /// <summary>
        /// Called when the drop-down list has opened.
        /// </summary>
        protected virtual void OnDropDown()
        {
        }

        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            SelectedIndexChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Draws a row of the list when DrawMode is not Normal.
        /// </summary>
        protected virtual void OnDrawItem(DrawComboBoxItemEventArgs e)
        {
            DrawItemText(e);
        }

        private void DrawItemText(DrawComboBoxItemEventArgs e)
        {
            if (e.IsSelected)
            {
                e.PaintSelectedBackground();
            }
            else
            {
                e.PaintNormalBackground();
            }
            TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.ItemIndex]), Font, e.BoundsRelativeToPopup, e.TextColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            Rectangle r = EditorBounds;
            _arrow.SetBounds(r.Right, r.Y, 17, r.Height);
        }

        internal void ItemsChanged()
        {
            _rowsDirty = true;
            if (_selectedIndex >= Items.Count)
            {
                _selectedIndex = -1;
            }
        }

        internal string GetItemText(object item)
        {
            if (item == null)
            {
                return string.Empty;
            }
            object value = item;
            if (!string.IsNullOrEmpty(_displayMember))
            {
                PropertyDescriptor property = TypeDescriptor.GetProperties(item).Find(_displayMember, true);
                if (property != null)
                {
                    value = property.GetValue(item);
                }
            }
            var formattable = value as IFormattable;
            if (FormattingEnabled && !string.IsNullOrEmpty(FormatString) && formattable != null)
            {
                return formattable.ToString(FormatString, FormatInfo);
            }
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        internal string GetItemTip(object item)
        {
            PropertyDescriptor property = string.IsNullOrEmpty(ItemScreentipTextPropertyName) ? null
                : TypeDescriptor.GetProperties(item).Find(ItemScreentipTextPropertyName, true);
            return property == null ? GetItemText(item) : Convert.ToString(property.GetValue(item), CultureInfo.CurrentCulture);
        }

        internal void PaintRow(Graphics graphics, int index, Rectangle bounds)
        {
            if (index >= Items.Count)
            {
                return;
            }
            var e = new DrawComboBoxItemEventArgs(graphics, index, index == (_highlight >= 0 ? _highlight : _selectedIndex), bounds);
            if (DrawMode == DrawMode.Normal)
            {
                DrawItemText(e);
            }
            else
            {
                OnDrawItem(e);
            }
        }

        internal void Highlight(int index)
        {
            _highlight = index;
            _list.Invalidate(true);
        }

        internal void Choose(int index)
        {
            Select(index, true);
            DroppedDown = false;
        }

        private void Select(int index, bool updateText)
        {
            bool changed = index != _selectedIndex;
            _selectedIndex = index;
            if (updateText && index >= 0)
            {
                SetEditorText(GetItemText(Items[index]));
            }
            _list.Invalidate(true);
            if (changed)
            {
                OnSelectedIndexChanged(EventArgs.Empty);
            }
        }

        private void SetEditorText(string text)
        {
            _settingText = true;
            try
            {
                TextEditor.Text = text;
            }
            finally
            {
                _settingText = false;
            }
        }

        private void EditorTextChanged(object sender, EventArgs e)
        {
            if (!_settingText && Editable)
            {
                Select(FindStringExact(TextEditor.Text), false);
            }
        }

        private void EditorKeyDown(object sender, KeyEventArgs e)
        {
            int current = DroppedDown && _highlight >= 0 ? _highlight : _selectedIndex;
            if (e.KeyCode == Keys.Down && e.Alt || e.KeyCode == Keys.F4)
            {
                DroppedDown = !DroppedDown;
            }
            else if ((e.KeyCode == Keys.Down || e.KeyCode == Keys.Up) && Items.Count > 0)
            {
                int next = Math.Max(0, Math.Min(Items.Count - 1, current + (e.KeyCode == Keys.Down ? 1 : -1)));
                if (DroppedDown)
                {
                    Highlight(next);
                    EnsureItemIsVisibleInDropDown(next);
                }
                else
                {
                    SelectedIndex = next;
                }
            }
            else if (e.KeyCode == Keys.Enter && DroppedDown && current >= 0)
            {
                Choose(current);
            }
            else if (e.KeyCode == Keys.Escape)
            {
                DroppedDown = false;
            }
            else
            {
                return;
            }
            e.Handled = true;
        }

        private void PrepareList()
        {
            if (_rowsDirty)
            {
                _list.SuspendLayout();
                while (_list.Controls.Count > 0)
                {
                    _list.Controls[0].Dispose();
                }
                for (int i = 0; i < Items.Count; i++)
                {
                    _list.Controls.Add(new ComboBoxDropDownListItem(this, i));
                }
                _list.ResumeLayout(false);
                _rowsDirty = false;
            }
            int width = DropDownWidth > 0 ? DropDownWidth : Math.Max(EditorBounds.Width + 17, 60);
            int full = Items.Count * ItemHeight;
            int height = Math.Max(ItemHeight, Math.Min(DropDownHeight, full));
            _list.Size = new Size(width, height);
            int rowWidth = width - (full > height ? SystemInformation.VerticalScrollBarWidth : 0);
            _list.AutoScrollPosition = Point.Empty;
            for (int i = 0; i < _list.Controls.Count; i++)
            {
                _list.Controls[i].SetBounds(0, i * ItemHeight, rowWidth, ItemHeight);
            }
            _highlight = -1;
        }
    }

    /// <summary>
    /// One row of a combo box's drop-down list; Select() highlights it.
    /// </summary>
    internal sealed class ComboBoxDropDownListItem : Control
    {
        private readonly ComboBox _owner;
        private readonly int _index;

        public ComboBoxDropDownListItem(ComboBox owner, int index)
        {
            _owner = owner;
            _index = index;
            SetStyle(ControlStyles.Selectable, false);
        }

        protected override void Select(bool directed, bool forward)
        {
            _owner.Highlight(_index);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            ScreenTip.Text = _owner.GetItemTip(_owner.Items[_index]);
            base.OnMouseEnter(e);
            _owner.Highlight(_index);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            _owner.Choose(_index);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            _owner.PaintRow(e.Graphics, _index, ClientRectangle);
        }
    }
}
