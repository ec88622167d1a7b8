// Stand-in for Elegant.Ui (a commercial WinForms ribbon library): the image gallery, its items and
// categories. In the ribbon it shows one row of items; its popup shows them all by category.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Forms = System.Windows.Forms;

namespace Elegant.Ui
{
    public enum GalleryInteractionMode
    {
    }

    public class GalleryItem
    {
        public GalleryItem(object data, Image image, string text, string screenTip)
            : this(data, image, text, screenTip, null)
        {
        }

        public GalleryItem(object data, Image image, string text, string screenTip, string categoryName)
        {
            Data = data;
            Image = image;
            Text = text;
            ScreenTip = screenTip;
            CategoryName = categoryName;
        }

        public object Data { get; set; }

        public Image Image { get; set; }

        public string CategoryName { get; set; }

        internal string Text { get; private set; }

        internal string ScreenTip { get; private set; }
    }

    /// <summary>
    /// A named group of gallery items; its text heads the group in the popup.
    /// </summary>
    public class GalleryItemCategory
    {
        public GalleryItemCategory(string name, string text, bool collapsed, bool visible, string screenTip)
        {
            Name = name;
            Text = text;
            Visible = visible;
            ScreenTip = screenTip;
        }

        public string Name { get; set; }

        internal string Text { get; private set; }

        internal bool Visible { get; private set; }

        internal string ScreenTip { get; private set; }
    }

    public class GallerySelectedItemChangedEventArgs : EventArgs
    {
    }

    public class GalleryHoveredItemChangedEventArgs : EventArgs
    {
    }

    public class GalleryItemCollection : Collection<GalleryItem>
    {
        private readonly Gallery _owner;

        internal GalleryItemCollection(Gallery owner)
        {
            _owner = owner;
        }

        public void AddRange(IEnumerable<GalleryItem> items)
        {
            foreach (GalleryItem item in items)
            {
                Add(item);
            }
        }

        protected override void InsertItem(int index, GalleryItem item)
        {
            base.InsertItem(index, item);
            _owner.ItemsChanged();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            _owner.ItemsChanged();
        }

        protected override void SetItem(int index, GalleryItem item)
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

    /// <summary>
    /// A gallery: a row of item cells with a scroll and expand strip at the right. Clicking a cell
    /// selects its item; hovering it makes it the hovered item.
    /// </summary>
    public class Gallery : Control, ISupportInitialize
    {
        private const int StripWidth = 15;
        private readonly GalleryPopup _popup;
        private GalleryItem _selected;
        private GalleryItem _hovered;
        private int _first;

        public Gallery()
        {
            BackColor = SystemColors.Window;
            Items = new GalleryItemCollection(this);
            ItemCategories = new List<GalleryItemCategory>();
            _popup = new GalleryPopup(this);
            ItemWidth = 48;
            ItemHeight = 48;
            MinimumItemsInRowCount = 1;
            MaximumItemsInRowCount = 3;
            PopupMinimumItemsInRowCount = 3;
            ItemContentPadding = new Padding(2);
            ItemContentBackgroundColor = SystemColors.Window;
        }

        public GalleryItemCollection Items { get; private set; }

        public List<GalleryItemCategory> ItemCategories { get; private set; }

        public PopupMenu Popup
        {
            get { return _popup; }
        }

        public int ItemWidth { get; set; }

        public int ItemHeight { get; set; }

        public int MinimumItemsInRowCount { get; set; }

        public int MaximumItemsInRowCount { get; set; }

        public int PopupMinimumItemsInRowCount { get; set; }

        public Padding ItemContentPadding { get; set; }

        public Color ItemContentBackgroundColor { get; set; }

        public GalleryInteractionMode InteractionMode { get; set; }

        protected bool IsInDesignMode
        {
            get { return DesignMode; }
        }

        public GalleryItem SelectedItem
        {
            get { return _selected; }
            set
            {
                if (_selected == value)
                {
                    return;
                }
                _selected = value;
                Invalidate();
                _popup.View.Invalidate();
                SelectedItemChanged?.Invoke(this, new GallerySelectedItemChangedEventArgs());
            }
        }

        public GalleryItem HoveredItem
        {
            get { return _hovered; }
        }

        public event EventHandler<GallerySelectedItemChangedEventArgs> SelectedItemChanged;

        public event EventHandler<GalleryHoveredItemChangedEventArgs> HoveredItemChanged;

        private int Columns
        {
            get { return Math.Max(1, Math.Max(MinimumItemsInRowCount, MaximumItemsInRowCount)); }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// Scrolls the ribbon row so that it shows the item.
        /// </summary>
        public void EnsureItemVisible(GalleryItem item)
        {
            int index = Items.IndexOf(item);
            if (index >= 0)
            {
                _first = index / Columns * Columns;
                Invalidate();
            }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            return new Size(Columns * ItemWidth + StripWidth + 4, Math.Max(ItemHeight + 4, proposedSize.Height));
        }

        internal void ItemsChanged()
        {
            if (_selected != null && !Items.Contains(_selected))
            {
                SelectedItem = null;
            }
            if (_first >= Items.Count)
            {
                _first = 0;
            }
            Invalidate();
            _popup.View.Invalidate();
        }

        internal void SetHovered(GalleryItem item, Forms.Control over)
        {
            if (_hovered == item)
            {
                return;
            }
            _hovered = item;
            Tip.SetToolTip(over, item == null ? string.Empty : item.ScreenTip ?? item.Text ?? string.Empty);
            Invalidate();
            over.Invalidate();
            HoveredItemChanged?.Invoke(this, new GalleryHoveredItemChangedEventArgs());
        }

        internal void DrawItem(Graphics g, GalleryItem item, Rectangle cell)
        {
            Rectangle content = Rectangle.FromLTRB(cell.Left + ItemContentPadding.Left, cell.Top + ItemContentPadding.Top,
                cell.Right - ItemContentPadding.Right, cell.Bottom - ItemContentPadding.Bottom);
            using (var back = new SolidBrush(ItemContentBackgroundColor))
            {
                g.FillRectangle(back, content);
            }
            if (item.Image != null && content.Width > 0 && content.Height > 0)
            {
                float scale = Math.Min(1f, Math.Min((float)content.Width / item.Image.Width, (float)content.Height / item.Image.Height));
                var size = new Size((int)(item.Image.Width * scale), (int)(item.Image.Height * scale));
                g.DrawImage(item.Image, content.X + (content.Width - size.Width) / 2, content.Y + (content.Height - size.Height) / 2, size.Width, size.Height);
            }
            else
            {
                TextRenderer.DrawText(g, item.Text, Font, content, ForeColor, TextFormatFlags.WordBreak | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            if (item == _selected || item == _hovered)
            {
                using (var pen = new Pen(item == _hovered ? Theme.HotBorder : SystemColors.Highlight, 2))
                {
                    g.DrawRectangle(pen, cell.X + 1, cell.Y + 1, cell.Width - 2, cell.Height - 2);
                }
            }
            if (!Enabled)
            {
                using (var veil = new SolidBrush(Color.FromArgb(150, SystemColors.Control)))
                {
                    g.FillRectangle(veil, cell);
                }
            }
        }

        private Rectangle CellBounds(int column)
        {
            return new Rectangle(2 + column * ItemWidth, (Height - ItemHeight) / 2, ItemWidth, ItemHeight);
        }

        private GalleryItem ItemAt(Point p)
        {
            for (int c = 0; c < Columns && _first + c < Items.Count; c++)
            {
                if (CellBounds(c).Contains(p))
                {
                    return Items[_first + c];
                }
            }
            return null;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int c = 0; c < Columns && _first + c < Items.Count; c++)
            {
                DrawItem(e.Graphics, Items[_first + c], CellBounds(c));
            }
            var strip = new Rectangle(Width - StripWidth, 0, StripWidth - 1, Height - 1);
            e.Graphics.FillRectangle(SystemBrushes.Control, strip);
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Theme.GroupBorder, ButtonBorderStyle.Solid);
            int third = Height / 3;
            for (int i = 0; i < 3; i++)
            {
                int x = strip.X + StripWidth / 2, y = i * third + third / 2;
                Point[] arrow = i == 0 ? new[] { new Point(x - 3, y + 2), new Point(x + 4, y + 2), new Point(x, y - 2) }
                    : new[] { new Point(x - 3, y - 1), new Point(x + 4, y - 1), new Point(x, y + 3) };
                e.Graphics.FillPolygon(Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText, arrow);
                if (i == 2)
                {
                    e.Graphics.DrawLine(Enabled ? SystemPens.ControlText : SystemPens.GrayText, x - 3, y - 3, x + 3, y - 3);
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            SetHovered(ItemAt(e.Location), this);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            SetHovered(null, this);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.X < Width - StripWidth)
            {
                GalleryItem item = ItemAt(e.Location);
                if (item != null)
                {
                    SelectedItem = item;
                }
                return;
            }
            int part = e.Y * 3 / Math.Max(Height, 1);
            if (part == 0)
            {
                _first = Math.Max(0, _first - Columns);
            }
            else if (part == 1)
            {
                _first = _first + Columns < Items.Count ? _first + Columns : _first;
            }
            else
            {
                _popup.Show(this);
            }
            Invalidate();
        }

        /// <summary>
        /// The popup of a gallery: every item, grouped under its category, above the popup's items.
        /// </summary>
        private sealed class GalleryPopup : PopupMenu
        {
            private readonly Gallery _gallery;

            public GalleryPopup(Gallery gallery)
            {
                _gallery = gallery;
                View = new GalleryView(gallery, this);
                Closed += (sender, e) => _gallery.SetHovered(null, View);
            }

            public GalleryView View { get; private set; }

            internal override Forms.Control Header
            {
                get
                {
                    View.Arrange();
                    return View;
                }
            }
        }

        private sealed class GalleryView : Forms.Control
        {
            private readonly Gallery _gallery;
            private readonly Popup _popup;
            private readonly List<KeyValuePair<Rectangle, object>> _cells = new List<KeyValuePair<Rectangle, object>>();
            private Font _bold;

            public GalleryView(Gallery gallery, Popup popup)
            {
                _gallery = gallery;
                _popup = popup;
                SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
                BackColor = SystemColors.Window;
            }

            /// <summary>
            /// Places the uncategorised items first, then each visible category's header and items.
            /// </summary>
            public void Arrange()
            {
                _cells.Clear();
                int columns = Math.Max(_gallery.PopupMinimumItemsInRowCount, _gallery.Columns);
                int width = columns * _gallery.ItemWidth + 4, y = 2;
                y = Place(null, null, columns, y);
                foreach (GalleryItemCategory category in _gallery.ItemCategories)
                {
                    if (category != null && category.Visible)
                    {
                        y = Place(category.Name, category.Text, columns, y);
                    }
                }
                Size = new Size(Math.Max(width, _popup.Size.Width), y + 2);
            }

            private int Place(string name, string text, int columns, int y)
            {
                int column = 0;
                bool headed = text == null;
                foreach (GalleryItem item in _gallery.Items)
                {
                    bool known = _gallery.ItemCategories.Exists(c => c != null && c.Name == item.CategoryName);
                    if (name == null ? known : item.CategoryName != name)
                    {
                        continue;
                    }
                    if (!headed)
                    {
                        _cells.Add(new KeyValuePair<Rectangle, object>(new Rectangle(0, y, columns * _gallery.ItemWidth + 4, 20), text));
                        y += 20;
                        headed = true;
                    }
                    _cells.Add(new KeyValuePair<Rectangle, object>(new Rectangle(2 + column * _gallery.ItemWidth, y, _gallery.ItemWidth, _gallery.ItemHeight), item));
                    if (++column == columns)
                    {
                        column = 0;
                        y += _gallery.ItemHeight;
                    }
                }
                return column > 0 ? y + _gallery.ItemHeight : y;
            }

            private GalleryItem ItemAt(Point p)
            {
                KeyValuePair<Rectangle, object> cell = _cells.Find(c => c.Key.Contains(p) && c.Value is GalleryItem);
                return cell.Value as GalleryItem;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                foreach (KeyValuePair<Rectangle, object> cell in _cells)
                {
                    var item = cell.Value as GalleryItem;
                    if (item != null)
                    {
                        _gallery.DrawItem(e.Graphics, item, cell.Key);
                        continue;
                    }
                    e.Graphics.FillRectangle(SystemBrushes.Control, cell.Key);
                    TextRenderer.DrawText(e.Graphics, (string)cell.Value, _bold ?? (_bold = new Font(Font, FontStyle.Bold)), cell.Key, Theme.Caption,
                        TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                }
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                _gallery.SetHovered(ItemAt(e.Location), this);
            }

            protected override void OnMouseLeave(EventArgs e)
            {
                base.OnMouseLeave(e);
                _gallery.SetHovered(null, this);
            }

            protected override void OnMouseClick(MouseEventArgs e)
            {
                base.OnMouseClick(e);
                GalleryItem item = ItemAt(e.Location);
                if (item != null)
                {
                    _gallery.SelectedItem = item;
                    _gallery.EnsureItemVisible(item);
                    _popup.Close();
                }
            }
        }
    }
}
