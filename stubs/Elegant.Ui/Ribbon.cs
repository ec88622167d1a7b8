// Stand-in for Elegant.Ui (a commercial WinForms ribbon library): the ribbon with its tab strip,
// tab pages and groups.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Forms = System.Windows.Forms;

namespace Elegant.Ui
{
    public enum QuickAccessToolbarPlacementMode
    {
        BelowRibbon
    }

    public class RibbonTabPageCollection : Collection<RibbonTabPage>
    {
        private readonly Ribbon _owner;

        internal RibbonTabPageCollection(Ribbon owner)
        {
            _owner = owner;
        }

        public void AddRange(IEnumerable<RibbonTabPage> pages)
        {
            foreach (RibbonTabPage page in pages)
            {
                Add(page);
            }
        }

        protected override void InsertItem(int index, RibbonTabPage item)
        {
            base.InsertItem(index, item);
            _owner.PageAdded(item);
        }

        protected override void RemoveItem(int index)
        {
            RibbonTabPage page = this[index];
            base.RemoveItem(index);
            _owner.PageRemoved(page);
        }
    }

    /// <summary>
    /// A tab strip over the selected tab page. Clicking a tab selects its page.
    /// </summary>
    public class Ribbon : Control, ISupportInitialize
    {
        private const int StripHeight = 24;
        private RibbonTabPage _selected;

        public Ribbon()
        {
            BackColor = Theme.RibbonBack;
            TabPages = new RibbonTabPageCollection(this);
        }

        public RibbonTabPageCollection TabPages { get; private set; }

        public RibbonTabPage SelectedTabPage
        {
            get { return _selected; }
            set
            {
                if (_selected == value || value != null && !TabPages.Contains(value))
                {
                    return;
                }
                _selected = value;
                foreach (RibbonTabPage page in TabPages)
                {
                    page.Visible = page == value;
                }
                Invalidate();
                SelectedTabPageChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler SelectedTabPageChanged;

        public bool AllowMinimizing { get; set; }

        public bool MinimizeButtonVisible { get; set; }

        public bool ApplicationButtonVisible { get; set; }

        public bool HelpButtonVisible { get; set; }

        public QuickAccessToolbarPlacementMode QuickAccessToolbarPlacementMode { get; set; }

        public override Rectangle DisplayRectangle
        {
            get { return new Rectangle(0, StripHeight, Width, Math.Max(Height - StripHeight, 0)); }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        internal void PageAdded(RibbonTabPage page)
        {
            page.Dock = DockStyle.Fill;
            page.Visible = _selected == null;
            page.TextChanged += PageTextChanged;
            Controls.Add(page);
            if (_selected == null)
            {
                SelectedTabPage = page;
            }
            Invalidate();
        }

        internal void PageRemoved(RibbonTabPage page)
        {
            page.TextChanged -= PageTextChanged;
            Controls.Remove(page);
            if (_selected == page)
            {
                _selected = null;
                SelectedTabPage = TabPages.Count > 0 ? TabPages[0] : null;
            }
            Invalidate();
        }

        private void PageTextChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        private IEnumerable<KeyValuePair<RibbonTabPage, Rectangle>> Tabs()
        {
            int x = 6;
            foreach (RibbonTabPage page in TabPages)
            {
                int width = TextRenderer.MeasureText(page.Text ?? string.Empty, Font).Width + 20;
                yield return new KeyValuePair<RibbonTabPage, Rectangle>(page, new Rectangle(x, 3, width, StripHeight - 3));
                x += width + 2;
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            foreach (KeyValuePair<RibbonTabPage, Rectangle> tab in Tabs())
            {
                if (tab.Value.Contains(e.Location))
                {
                    SelectedTabPage = tab.Key;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var pen = new Pen(Theme.GroupBorder))
            {
                e.Graphics.DrawLine(pen, 0, StripHeight - 1, Width, StripHeight - 1);
                foreach (KeyValuePair<RibbonTabPage, Rectangle> tab in Tabs())
                {
                    Rectangle r = tab.Value;
                    if (tab.Key == _selected)
                    {
                        using (var back = new SolidBrush(Theme.PageBack))
                        {
                            e.Graphics.FillRectangle(back, r.X, r.Y, r.Width, r.Height);
                        }
                        e.Graphics.DrawLines(pen, new[] { new Point(r.Left, r.Bottom), new Point(r.Left, r.Top), new Point(r.Right, r.Top), new Point(r.Right, r.Bottom) });
                    }
                    TextRenderer.DrawText(e.Graphics, tab.Key.Text, Font, r, Enabled ? ForeColor : SystemColors.GrayText,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }
            }
        }
    }

    /// <summary>
    /// A tab page: lays its groups out from left to right at full height.
    /// </summary>
    public class RibbonTabPage : Control, ISupportInitialize
    {
        public RibbonTabPage()
        {
            BackColor = Theme.PageBack;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            int x = 3, height = Math.Max(Height - 6, 40);
            foreach (Forms.Control child in Controls)
            {
                int width = child is RibbonGroup ? ((RibbonGroup)child).Arrange(height, false) : child.Width;
                child.SetBounds(x, 3, width, height);
                x += width + 3;
            }
        }
    }

    /// <summary>
    /// A ribbon group: controls flow from top to bottom in columns over a caption. A control with a
    /// flow break, a separator or a full-height control ends its column; vertically distributed
    /// controls spread over the column's height.
    /// </summary>
    public class RibbonGroup : Control, ISupportInitialize
    {
        private const int CaptionHeight = 18;
        private readonly HashSet<Forms.Control> _breaks = new HashSet<Forms.Control>();
        private readonly HashSet<Forms.Control> _distributed = new HashSet<Forms.Control>();

        public RibbonGroup()
        {
            BackColor = Color.Transparent;
            FlowDirection = FlowDirection.TopDown;
        }

        /// <summary>
        /// Groups always flow top-down in columns.
        /// </summary>
        public FlowDirection FlowDirection { get; set; }

        public bool DialogLauncherButtonVisible { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public void SetFlowBreak(Forms.Control control, bool value)
        {
            Set(_breaks, control, value);
        }

        public void SetVerticallyDistributed(Forms.Control control, bool value)
        {
            Set(_distributed, control, value);
        }

        private void Set(HashSet<Forms.Control> set, Forms.Control control, bool value)
        {
            if (value)
            {
                set.Add(control);
            }
            else
            {
                set.Remove(control);
            }
            PerformLayout();
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            int height = proposedSize.Height > 0 ? proposedSize.Height : Height;
            return new Size(Arrange(height, false), height);
        }

        /// <summary>
        /// Lays the controls out for the given height (when apply is set) and returns the width.
        /// </summary>
        internal int Arrange(int height, bool apply)
        {
            int top = 3, space = Math.Max(height - CaptionHeight - 5, 20);
            int x = 4, y = top, columnWidth = 0;
            bool endColumn = false;
            var column = new List<KeyValuePair<Forms.Control, Size>>();
            foreach (Forms.Control child in Controls)
            {
                Size size = child is Separator ? new Size(6, space)
                    : child is Control ? child.GetPreferredSize(new Size(0, space)) : child.Size;
                size.Height = Math.Min(size.Height, space);
                bool full = size.Height >= space;
                if (column.Count > 0 && (endColumn || full || y + size.Height > top + space))
                {
                    Place(column, x, top, space, apply);
                    x += columnWidth + 4;
                    columnWidth = 0;
                    y = top;
                    column.Clear();
                }
                column.Add(new KeyValuePair<Forms.Control, Size>(child, size));
                y += size.Height + 2;
                columnWidth = Math.Max(columnWidth, size.Width);
                endColumn = full || child is Separator || _breaks.Contains(child);
            }
            Place(column, x, top, space, apply);
            int captionWidth = TextRenderer.MeasureText(Text ?? string.Empty, Font).Width + 12;
            return Math.Max(x + columnWidth + 4, captionWidth);
        }

        private void Place(List<KeyValuePair<Forms.Control, Size>> column, int x, int top, int space, bool apply)
        {
            if (!apply || column.Count == 0)
            {
                return;
            }
            int used = 0;
            bool distribute = false;
            foreach (KeyValuePair<Forms.Control, Size> entry in column)
            {
                used += entry.Value.Height;
                distribute |= _distributed.Contains(entry.Key);
            }
            int gap = distribute ? Math.Max(0, (space - used) / (column.Count + 1)) : 2;
            int y = top + (distribute ? gap : 0);
            foreach (KeyValuePair<Forms.Control, Size> entry in column)
            {
                entry.Key.SetBounds(x, y, entry.Value.Width, entry.Value.Height);
                y += entry.Value.Height + gap;
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // Controls added after the page was laid out widen the group: the page places it again,
            // and the group is arranged for its new height here, as the layout that resize asks for
            // is dropped while this one runs.
            if (Arrange(Height, true) != Width && Parent is RibbonTabPage)
            {
                Parent.PerformLayout();
                Arrange(Height, true);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var caption = new Rectangle(0, Height - CaptionHeight - 1, Width, CaptionHeight);
            TextRenderer.DrawText(e.Graphics, Text, Font, caption, Enabled ? Theme.Caption : SystemColors.GrayText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            using (var pen = new Pen(Theme.GroupBorder))
            {
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }
    }
}
