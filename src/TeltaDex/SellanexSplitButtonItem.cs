/*
 * Represents one entry of a SellanexSplitButton, identified by its Text and tied to the owning
 * drop-down. The private constructor hooks ClickThrough onto the Click delegate before the public
 * constructor adds the caller's handler. As a result the drop-down's selection changes ahead of
 * that handler. Equality compares Text only.
 */
using System.Windows.Forms;
using System;
using System.IO;
using Elegant.Ui;
using Button=Elegant.Ui.Button;

#pragma warning disable 1591

namespace TeltaDex
{
    public class SellanexSplitButtonItem
    {
        /// <summary>
        /// A public delegate field rather than an event, so assigning to it instead of using +=
        /// discards ClickThrough.
        /// </summary>
        public EventHandler Click;

        private SellanexSplitButton sellanexDropDown;

        public bool IsValid
        {
            get
            {
                // True only when Text is non-empty and names an existing file or folder.
                return !String.IsNullOrEmpty(Text) && (File.Exists(Text) || Directory.Exists(Text));
            }
        }

        private void ClickThrough(object sender, EventArgs e)
        {
            // The item is taken from the ToggleButton's Tag rather than from this object, so the
            // button must carry its item there. Any other sender is ignored.
            if (!(sender is ToggleButton)) {
                return;
            }
            var tbtn = (ToggleButton) sender;
            var tsbi = (SellanexSplitButtonItem) tbtn.Tag;
            sellanexDropDown.SelectedItem = tsbi.Text;
        }

        #region Properties
        public string Text { get; protected set; }
        #endregion

        private SellanexSplitButtonItem(SellanexSplitButton sellanexDropDown)
        {
            this.sellanexDropDown = sellanexDropDown;

            Text = String.Empty;

            Click += ClickThrough;
        }

        public SellanexSplitButtonItem(SellanexSplitButton sellanexDropDown, string text, EventHandler clickHandler)
            : this(sellanexDropDown)
        {
            Text = text;
            if (clickHandler != null) {
                Click += clickHandler;
            }
        }

        public bool Equals(SellanexSplitButtonItem rhs)
        {
            if (rhs == null) {
                return false;
            }
            return Text == rhs.Text;
        }

        public bool Equals(string str)
        {
            // Null or empty strings never match, even when Text itself is empty.
            return !String.IsNullOrEmpty(str) && str == Text;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is SellanexSplitButtonItem)) {
                return false;
            }
            return Equals((SellanexSplitButtonItem) obj);
        }

        public override int GetHashCode()
        {
            return Text.GetHashCode() | sellanexDropDown.GetHashCode();
        }
    }
}
