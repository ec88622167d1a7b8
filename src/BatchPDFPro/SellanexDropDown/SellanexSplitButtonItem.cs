/*
 * One split-button entry: a label, normally a path, plus a Click chain. The chain first makes the
 * entry the owner's selection and then calls an optional extra handler. Entries are equal when
 * their labels match.
 */
namespace BatchPDFPro.SellanexDropDown
{
    using System;
    using Elegant.Ui;
    using ZetaLongPaths;

    public  class SellanexSplitButtonItem
    {
        public EventHandler Click;
        SellanexSplitButton sellanexDropDown;
        protected string text;
        /// <summary>
        /// Virtual so subclasses can judge validity differently. Here the label must name an
        /// existing file or directory.
        /// </summary>
        public virtual bool IsValid
        {
            get
            {
                return !String.IsNullOrEmpty(Text) && (IoUtils.FileExists(Text) || ZlpIOHelper.DirectoryExists(Text));

            }
        }


        /// <summary>
        /// Recovers the item from the button's Tag and sets the owner's SelectedItem to its label,
        /// which rebuilds the menu before the extra handler runs.
        /// </summary>
        void ClickThrough(object sender, EventArgs e)
        {
            if (!(sender is ToggleButton))
            {
                return;
            }
            var item = (SellanexSplitButtonItem)((Control) (ToggleButton) sender).Tag;
            sellanexDropDown.SelectedItem = item.Text;
        }
        public virtual string Text
        {
            get {return text;}
            protected set {text = value; }
        }

        /// <summary>
        /// Every item starts with ClickThrough as its Click delegate, and the public constructor
        /// then appends the caller's handler.
        /// </summary>
        SellanexSplitButtonItem(SellanexSplitButton sellanexDropDown)
        {
            this.sellanexDropDown = sellanexDropDown;
            Text = String.Empty;
            Click = ClickThrough;
        }

        public SellanexSplitButtonItem(SellanexSplitButton sellanexDropDown,string text, System.EventHandler clickHandler)
            : this(sellanexDropDown)
        {
            Text = text;
            if (null != clickHandler)
            {
                Click += clickHandler;
            }
            
        }

        public bool Equals(SellanexSplitButtonItem rhs)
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
            // An empty string matches nothing, so an empty selection leaves every menu button
            // unpressed.
            return !String.IsNullOrEmpty(str) && str == Text;
        }

        public override bool Equals(object obj)
        {
            
            if (null == obj || !(obj is SellanexSplitButtonItem))
            {
                return false;
            }
            return Equals((SellanexSplitButtonItem)obj);
        }

        public  override int GetHashCode()
        {
            return Text.GetHashCode() | sellanexDropDown.GetHashCode();
        }
    }
}
