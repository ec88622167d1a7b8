/*
 * Provides a font picker whose drop-down lists the installed font families and draws each entry's
 * name in a typeface from that family. Typing in the text editor drives a search. A prefix match
 * is scrolled into view and highlighted while the list is open. Only an exact name match sets
 * SupposedIndex and raises SupposedIndexChanged. The same FontFamily.Families array feeds both the
 * autocomplete names and the bound data source.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Elegant.Ui;

namespace BatchPDFPro
{
    /// <summary>
    /// Represents a customized <see cref="ComboBox"/> for selecting a font family.
    /// </summary>
    internal class FontFamilyComboBox : SellanexComboBox
    {
        /// <summary>
        /// Occurs when the value of the <see cref="SupposedIndex"/> property changes.
        /// </summary>
        public event EventHandler SupposedIndexChanged;

        /// <summary>
        /// Redeclared only to hide the collection from designer serialization; reads go straight to
        /// the base list.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ComboBoxItemCollection Items
        {
            get { return base.Items; }
        }

        /// <summary>
        /// Made private so outside code cannot change the row height that the constructor sets for
        /// owner drawing.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private new int ItemHeight
        {
            get { return base.ItemHeight; }
            set { base.ItemHeight = value; }
        }

        /// <summary>
        /// Gets the supposed index of the selected item.
        /// </summary>
        public int SupposedIndex
        {
            get => _supposedIndex;
            // Assigning through this setter raises SupposedIndexChanged even when the value is
            // unchanged. The text handler writes the field directly when resetting to -1, so that
            // reset raises no event.
            private set
            {
                _supposedIndex = value;
                SupposedIndexChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FontFamilyComboBox"/> class.
        /// </summary>
        public FontFamilyComboBox()
        {
            _supposedIndex = -1;

            // Owner drawing with a fixed height sends each row through OnDrawItem. The row height
            // is 30, scaled by ContentScale.
            DrawMode = DrawMode.OwnerDrawFixed;
            ItemHeight = ContentScale.ScaleHeight(30);
            DisplayMember = "Name";
            DropDownHeight = 500;
            DropDownWidth = 350;
            TextEditor.TextChanged += TextEditorTextChanged;

            ItemScreentipTextPropertyName = "Name";
            AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            AutoCompleteSource = AutoCompleteSource.ListItems;
            AutoCompleteStringCollection names = new AutoCompleteStringCollection();
            foreach (FontFamily font in FontFamily.Families)
            {
                names.Add(font.Name);
            }
            AutoCompleteCustomSource = names;
            // Binding the families last means the list, the autocomplete names and DisplayMember
            // "Name" all describe the same FontFamily objects.
            DataSource = FontFamily.Families;
        }

        /// <summary>
        /// Raises the <see cref="E:DropDown"/> event.
        /// </summary>
        protected override void OnDropDown()
        {
            base.OnDropDown();
            // Puts keyboard focus back on the text editor after the list opens, so typed
            // characters keep reaching TextEditorTextChanged.
            WinApi.SetFocus(TextEditor.Handle);
        }

        protected override void OnDrawItem(DrawComboBoxItemEventArgs e)
        {
            if (e.IsSelected)
                e.PaintSelectedBackground();
            else
                e.PaintNormalBackground();

            FontFamily fontFamily = (FontFamily)this.Items[e.ItemIndex];
            string fontName = fontFamily.Name;

            // For the "Cambria Math" entry, the sample font comes from the item just above it,
            // while the drawn text stays "Cambria Math".
            if (fontName == "Cambria Math")
            {
                fontFamily = (FontFamily)this.Items[e.ItemIndex - 1];
            }
            using (Font font = CreateSampleFont(fontFamily, 12))
            {
                TextRenderer.DrawText(e.Graphics, fontName, font, e.BoundsRelativeToPopup, e.TextColor, TextFormatFlags.VerticalCenter);
            }
        }

        #region Private - Methods

        private Font CreateSampleFont(FontFamily fontFamily, float size)
        {
            // Enum.GetValues returns the styles in ascending value order: Regular, Bold, Italic,
            // Underline, Strikeout. The first style the family supports is used; for example, a
            // family with only bold and italic faces is drawn in Bold.
            var orderForAvailableStyle = (FontStyle[])Enum.GetValues(typeof(FontStyle));
            FontStyle? availableStyle = null;
            foreach (var style in orderForAvailableStyle)
            {
                if (fontFamily.IsStyleAvailable(style))
                {
                    availableStyle = style;
                    break;
                }
            }

            // If the family supports none of the styles, the sample uses the control's own font
            // family at the requested size.
            if (!availableStyle.HasValue)
                return new Font(Font.FontFamily, size);

            return new Font(fontFamily, size, availableStyle.Value);
        }

        #region SupposedIndex

        private int _supposedIndex;

        private void TextEditorTextChanged(object sender, EventArgs e)
        {
            // Cleared on the field rather than the property, so a reset raises no
            // SupposedIndexChanged; the event fires only below, when an exact match exists.
            _supposedIndex = -1;

            string text = TextEditor.Text;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            // FindString returns the first item that starts with the text. For example, "Ari"
            // finds "Arial", but no exact name matches, so SupposedIndex stays -1.
            int containingIndex = FindString(text);
            if (containingIndex == -1)
            {
                return;
            }
            // The popup highlight is changed only while the list is open.
            if (DroppedDown)
            {
                EnsureItemIsVisibleInDropDown(containingIndex);
                PopupItems[containingIndex].Select();
            }

            int exactIndex = FindStringExact(text);
            if (exactIndex != -1)
            {
                SupposedIndex = exactIndex;
            }
        }

        #endregion

        #endregion
    }
}
