/*
 * Lists every installed font family in a drop-down, drawing each name in that family's own
 * typeface, with append-style auto-completion over the family names. While the list is open,
 * typing scrolls to and selects the first item whose name starts with the text.
 * SupposedIndexChanged is raised once the text matches a name exactly. Opening the list runs the
 * base class's hover tracking and then moves focus back to the text editor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Elegant.Ui;
using TeltaDex;

namespace BatchPDFPro.FontRelated
{
    class FontFamilyComboBox : SellanexComboBox
    {
        #region Properties
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public new ComboBoxItemCollection Items
        {
            get { return base.Items; }
        }

        /// <summary>
        /// Hidden from designer serialization and made private, so through this type the height set
        /// in the constructor cannot be changed from outside.
        /// </summary>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        private new int ItemHeight
        {
            get { return base.ItemHeight; }
            set { base.ItemHeight = value; }
        }



        /// <summary>
        /// -1 means the typed text matches no family name exactly. The text-changed handler resets
        /// the field directly, so that reset raises no event. The private setter raises
        /// SupposedIndexChanged on every assignment, even when the value is unchanged.
        /// </summary>
        int _supposedIndex = -1;
        public int SupposedIndex
        {
            get { return _supposedIndex; }
            private set
            {
                _supposedIndex = value;
                if (SupposedIndexChanged != null)
                    SupposedIndexChanged(this, new EventArgs());
            }
        }
        #endregion

        #region Events
        public event EventHandler SupposedIndexChanged;
        #endregion

        #region Constructor
        public FontFamilyComboBox()
            : base()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            ItemHeight = ContentScale.ScaleHeight(30);

            DisplayMember = "Name";
            DropDownHeight = 500;
            DropDownWidth = 350;
            this.TextEditor.TextChanged += TextEditorTextChanged;
            ItemScreentipTextPropertyName = "Name";

            AutoCompleteMode = AutoCompleteMode.Append;
            AutoCompleteSource = AutoCompleteSource.CustomSource;
            AutoCompleteStringCollection autoCompleteStrings = new AutoCompleteStringCollection();
            foreach(FontFamily ff in FontFamily.Families){
                autoCompleteStrings.Add(ff.Name);
            }
            AutoCompleteCustomSource = autoCompleteStrings;
            this.DataSource = FontFamily.Families; // this must be set at last! Otherwise Items will be updated improperly

        }
        #endregion

        #region Overrides
        protected override void OnDropDown()
        {
            base.OnDropDown();
            // Moves focus to the text editor after the popup opens, so typed keys keep going to
            // it.
            WinApi.SetFocus(this.TextEditor.Handle);
        }

        protected override void OnDrawItem(DrawComboBoxItemEventArgs e)
        {
            if(e.IsSelected)
                e.PaintSelectedBackground();
            else
                e.PaintNormalBackground();

            FontFamily ff = Items[e.ItemIndex] as FontFamily;
            string fontName = ff.Name;
            // For this one family name the sample font is built from the previous item's family,
            // while the text drawn is still this item's name.
            if (fontName == "Cambria Math") // This will fail if there is no item before it.
                ff = Items[e.ItemIndex-1] as FontFamily;
            using(Font font = CreateSampleFont(ff, 12f))
                TextRenderer.DrawText(e.Graphics, fontName, font, e.BoundsRelativeToPopup, e.TextColor, TextFormatFlags.VerticalCenter);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Walks the FontStyle values in ascending order (Regular, Bold, Italic, Underline,
        /// Strikeout) and takes the first one the family supports. A family offering only Bold is
        /// therefore sampled in Bold. With no supported style it falls back to the control's own
        /// font family.
        /// </summary>
        private Font CreateSampleFont(FontFamily fontFamily, float size)
        {
            FontStyle[] availableStyles = (FontStyle[])Enum.GetValues(typeof(FontStyle));
            FontStyle? firstAvailableStyle = null;
            foreach(FontStyle selectStyle in availableStyles)
                if(fontFamily.IsStyleAvailable(selectStyle)){
                    firstAvailableStyle = selectStyle;
                    break;
                }
            if(!firstAvailableStyle.HasValue)
                return new Font(this.Font.FontFamily, size);
            return new Font(fontFamily, size, firstAvailableStyle.Value);
        }



        private void TextEditorTextChanged(object sender, EventArgs e)
        {
            _supposedIndex = -1;
            string s = this.TextEditor.Text;
            if(string.IsNullOrEmpty(s))
                return;
            // A prefix match drives scrolling and selection. Only the exact match below sets
            // SupposedIndex, so typing part of a name leaves it at -1.
            int foundStringIndex = this.FindString(s);
            if(foundStringIndex == -1)
                return;
            if(this.DroppedDown)
            {
                this.EnsureItemIsVisibleInDropDown(foundStringIndex);
                this.PopupItems[foundStringIndex].Select();
            }


            foundStringIndex = this.FindStringExact(s);
            if(foundStringIndex != -1) // If the TextEditor's text perfectly matches some item
                this.SupposedIndex = foundStringIndex;
        }
        #endregion
    }
}
