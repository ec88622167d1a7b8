/*
 * Describes one drop-down entry: a label that is normally a file or directory path, plus a click
 * delegate. The delegate first records the entry as the owner's selection and then runs an
 * optional caller handler. Entries compare equal by label alone.
 */
namespace BatchPDFPro.SellanexDropDown
{
    using System;
    using Elegant.Ui;
    using ZetaLongPaths;

    public  class SellanexDropDownItem
    {
        public readonly EventHandler Click;
        readonly SellanexDropDown _sellanexDropDown;
        protected string text;
        /// <summary>
        /// Valid only while the label names an existing file or directory; the owner drops invalid
        /// entries on each rebuild.
        /// </summary>
        public virtual bool IsValid
        {
            get
            {
                return !String.IsNullOrEmpty(Text) && (IoUtils.FileExists(Text) || ZlpIOHelper.DirectoryExists(Text));

            }
        }


        /// <summary>
        /// Runs first in the Click chain. It reads the item back from the button's Tag and sets the
        /// owner's SelectedItem, which rebuilds the menu.
        /// </summary>
        void ClickThrough(object sender, EventArgs e)
        {
            if (!(sender is ToggleButton))
            {
                return;
            }
            var item = (SellanexDropDownItem)((Control) (ToggleButton) sender).Tag;
            _sellanexDropDown.SelectedItem = item.Text;
        }
        public virtual string Text
        {
            get {return text;}
            protected set {text = value; }
        }

        SellanexDropDownItem(SellanexDropDown sellanexDropDown)
        {
            _sellanexDropDown = sellanexDropDown;
            Text = String.Empty;
            Click = ClickThrough;
        }

        public SellanexDropDownItem(SellanexDropDown sellanexDropDown,string text, System.EventHandler clickHandler)
            : this(sellanexDropDown)
        {
            Text = text;
            // Appended after ClickThrough, so the caller's handler sees the updated selection.
            if (null != clickHandler)
            {
                Click += clickHandler;
            }
            
        }

        bool Equals(SellanexDropDownItem rhs)
        {
            if (null == rhs)
            {
                return false;
            }

            return Text == rhs.Text;
        }

        /// <summary>
        /// needed for when SelectedItems is a string
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public bool Equals(string str)
        {
            // An empty string never matches, so nothing is pressed while no selection exists.
            return !String.IsNullOrEmpty(str) && str == Text;
        }

        public override bool Equals(object obj)
        {
            
            if (null == obj || !(obj is SellanexDropDownItem))
            {
                return false;
            }
            return Equals((SellanexDropDownItem)obj);
        }

        public override int GetHashCode()
        {
            return Text.GetHashCode() | _sellanexDropDown.GetHashCode();
        }
    }
}
