/*
 * Supplies an editable font-size box prefilled with nine preset point sizes, and limits typed
 * characters to those that can form a number in the current culture. The members exposing items,
 * selection and the data source are hidden from the designer, so the preset list comes only from
 * the constructor.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Elegant.Ui;

namespace BatchPDFPro
{
    class FontSizeComboBox : SellanexComboBox
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FontSizeComboBox"/> class.
        /// </summary>
        public FontSizeComboBox()
        {
            Editable = true;
            DataSource = new [] { 12f, 18f, 24f, 36f, 48f, 72f, 96f, 120f, 144f };
        }

        /// <summary>
        /// Keeps digits, the current culture's decimal and group separators, and backspace
        /// (character 8). For example, in en-US '.' and ',' pass while 'a' is swallowed.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            NumberFormatInfo nfi = CultureInfo.CurrentCulture.NumberFormat;
            string decimalSeparator = nfi.NumberDecimalSeparator;
            string groupSeparator = nfi.NumberGroupSeparator;

            char key = e.KeyChar;
            string keyInput = key.ToString();

            if (Char.IsDigit(key) ||
                keyInput.Equals(decimalSeparator) ||
                keyInput.Equals(groupSeparator) ||
                key == (char)8)
            {
                return;
            }

            // Any other key is marked handled unless Ctrl or Alt is held, so shortcut combinations
            // still get through. The OR-assignment keeps a Handled flag that was already set.
            e.Handled |= (ModifierKeys & (Keys.Control | Keys.Alt)) == 0;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new string CommandName
        {
            get { return base.CommandName; }
            set { base.CommandName = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new ComboBoxItemCollection Items
        {
            get { return base.Items; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new object SelectedItem
        {
            get { return base.SelectedItem; }
            set { base.SelectedItem = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new object SelectedValue
        {
            get { return base.SelectedValue; }
            set { base.SelectedValue = value; }
        }

        /// <summary>
        /// Private so outside code cannot replace the preset sizes assigned in the constructor.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private new object DataSource
        {
            get { return base.DataSource; }
            set { base.DataSource = value; }
        }
    }
}
