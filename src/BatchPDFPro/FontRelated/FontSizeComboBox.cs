/*
 * Offers an editable font size list fed from a fixed array of sizes, and filters typed keys so the
 * text stays numeric. Several inherited properties are re-declared only to hide them from the
 * designer and property grid. DataSource is made private so the size list is set only here.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Elegant.Ui;

namespace BatchPDFPro.FontRelated
{
    class FontSizeComboBox : SellanexComboBox
    {
        public FontSizeComboBox()
            : base()
        {
            Editable = true;
            // Field initializers run before the constructor body, so fontSizes is already filled
            // when it is bound here.
            this.DataSource = fontSizes; //// *!DataSource!* must be set at last!
        }
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Only numeric keys are allowed
            System.Globalization.NumberFormatInfo numberFormat = CultureInfo.CurrentCulture.NumberFormat;
            string decimalSeparator = numberFormat.NumberDecimalSeparator;
            string groupSeparator = numberFormat.NumberGroupSeparator;

            char keyInput = e.KeyChar;
            string keyInputString = keyInput.ToString();
            // Digits, the current culture's decimal and group separators, and backspace (char 8)
            // pass through unchanged.
            if (Char.IsDigit(keyInput)||keyInputString.Equals(decimalSeparator) || keyInputString.Equals(groupSeparator) || keyInput == 8)
                return;

            // Any other key is suppressed unless Ctrl or Alt is held, so shortcuts still work. For
            // example, a lone letter sets Handled to true, but Ctrl+V does not.
            e.Handled = e.Handled // Before, e.Handled could be true, that keypress shouldn't be handled
                        || ((ModifierKeys & (Keys.Control | Keys.Alt)) == 0);
        }


        float[] fontSizes = { 12f, 18f, 24f, 36f, 48f, 72f, 96f, 120f, 144f };

        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public new string CommandName
        {
            get { return base.CommandName; }
            set { base.CommandName = value; }
        }

        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new ComboBoxItemCollection Items
        {
            get { return base.Items; }
        }

        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new object SelectedItem
        {
            get { return base.SelectedItem; }
            set { base.SelectedItem = value; }
        }

        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new object SelectedValue
        {
            get { return base.SelectedValue; }
            set { base.SelectedValue = value; }
        }

        /// <summary>
        /// Being private and new, this hides DataSource only from callers using this type. A
        /// reference typed as the base combo box still reaches the base property.
        /// </summary>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        private new object DataSource
        {
            get { return base.DataSource; }
            set { base.DataSource = value; }
        }


    }
}
