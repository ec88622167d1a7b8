/*
 * Adds a drop-down list of selectable items to a split button and rebuilds that list each time the
 * popup opens. Items are kept in _attachItems, and RefreshMenuItems turns each one into a
 * ToggleButton in the popup menu. Items no longer valid are dropped during a refresh. When no
 * items are left, a single default button that copies this control's text, command and small
 * images is shown instead. The SelectedItem setter also triggers a rebuild, so the pressed state
 * follows the selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Elegant.Ui;
using System.ComponentModel;
using Button = Elegant.Ui.Button;
using Control = System.Windows.Forms.Control;

namespace BatchPDFPro
{
    [ToolboxItem(true)]
    public class SellanexSplitButton : SplitButton
    {
        #region Fields
        protected string selectedItem = string.Empty;

        /// <summary>
        /// Source list of items. The popup buttons are rebuilt from it, so it outlives any one set
        /// of buttons.
        /// </summary>
        protected readonly Collection<SellanexSplitButtonItem> _attachItems;
        protected string _selectedItem = string.Empty;
        /// <summary>
        /// Cached so each empty refresh shows the same default button instead of creating a new
        /// one.
        /// </summary>
        private Button _defaultMenuItem;
        #endregion

        #region Constructor
        protected SellanexSplitButton()
            : base()
        {
            this._attachItems = new Collection<SellanexSplitButtonItem>();

            this.IsPopupOpen = false;
            // Rebuilding just before the popup opens means items added or invalidated while it was
            // closed appear correctly.
            this.IsPopupOpenChanging += (sender, e) =>
            {
                if (e.NewIsPopupOpenValue) { this.RefreshMenuItems(); }
            };
        }
        #endregion

        #region Properties
        protected Collection<SellanexSplitButtonItem> AttachItems
        {
            get { return this._attachItems; }
        }

        public string SelectedItem
        {
            get { return this._selectedItem; }
            set
            {
                this._selectedItem = value;
                this.RefreshMenuItems();
            }
        }

        /// <summary>
        /// Assumes Popup is a PopupMenu; any other popup type makes the cast throw.
        /// </summary>
        protected ListWithEvents<Control> DropDownMenuItems
        {
            get
            {
                PopupMenu menu = (PopupMenu)Popup;
                return menu.Items;
            }
        }

        public Button DefaultMenuItem
        {
            get { return this._defaultMenuItem; }
            set { this._defaultMenuItem = value; }
        }
        #endregion

        #region LoadDefaultMenuItem
        private void LoadDefaultMenuItem()
        {
            if (this._defaultMenuItem == null)
            {
                this._defaultMenuItem = new Button()
                {
                    Text = this.Text,
                    CommandName = this.CommandName
                };
                this._defaultMenuItem.SmallImages.Images.AddRange(this.SmallImages.Images.ToArray());
            }

            DropDownMenuItems.Add(this._defaultMenuItem);
            // Assigns the field rather than SelectedItem, because the setter calls
            // RefreshMenuItems, which clears the menu and, with no valid items, comes back here
            // again.
            this._selectedItem = string.Empty;
        }
        #endregion

        #region RefreshMenuItems
        public virtual void RefreshMenuItems()
        {
            // The menu is emptied first so Contains only sees buttons created in this pass;
            // otherwise every item would be skipped as already present.
            DropDownMenuItems.Clear();

            // remove unvalid menu items
            var removedItems = new List<SellanexSplitButtonItem>();
            foreach (SellanexSplitButtonItem item in this._attachItems)
            {
                if (item.IsValid)
                    CreatePopupMenuItem(item);
                else
                    removedItems.Add(item);
            }

            // Removal happens in a second loop because changing a Collection while enumerating it
            // with foreach throws.
            foreach (SellanexSplitButtonItem item in removedItems)
            {
                this._attachItems.Remove(item);
            }

            if (this.DropDownMenuItems.Count == 0)
            {
                LoadDefaultMenuItem();
            }
        }
        #endregion

        #region CreatePopupMenuItem
        private void CreatePopupMenuItem(SellanexSplitButtonItem item)
        {
            // Duplicates are detected by text, so only the first item with a given text gets a
            // button, even if later ones are distinct objects.
            if (Contains(item))
                return;

            // Lets AddItem and AddItems register new items here as well, while refresh calls on
            // existing items leave the list unchanged.
            if (!this._attachItems.Contains(item))
                this._attachItems.Add(item);

            // Name takes the current button count as a suffix, e.g. a control named "split"
            // holding two buttons gives "split2".
            ToggleButton button = new ToggleButton()
            {
                Id = Helper.GenerateGuid(),
                Name = Name + this.DropDownMenuItems.Count.ToString(),
                Pressed = item.Equals(this._selectedItem),
                Text = item.Text
            };
            button.Click += item.Click;
            // The Tag links the button back to its item so handlers can find it.
            button.Tag = item;
            DropDownMenuItems.Add(button);
        }

        public void AddItem(SellanexSplitButtonItem item)
        {
            CreatePopupMenuItem(item);
        }

        public void AddItem(string item, EventHandler clickHandler)
        {
            var sellanexItem = new SellanexSplitButtonItem(this, item, clickHandler);
            AddItem(sellanexItem);
        }

        public void AddItems(IEnumerable<SellanexSplitButtonItem> items)
        {
            foreach (SellanexSplitButtonItem item in items)
            {
                CreatePopupMenuItem(item);
            }
        }
        #endregion

        #region ContainsPopupMenuItem
        private bool Contains(SellanexSplitButtonItem item)
        {
            return Contains(item.Text);
        }

        protected bool Contains(string item)
        {
            if (this.DropDownMenuItems.Count == 0)
                return false;

            foreach (Control c in DropDownMenuItems)
            {
                if (c.Text == item)
                    return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// A null sequence is ignored. Each string becomes an item sharing the same click handler,
        /// and texts already in the menu are skipped.
        /// </summary>
        protected void AddStringArray(IEnumerable<string> items, EventHandler clickHandler)
        {
            if (items == null)
                return;

            foreach (string item in items)
            {
                var sellanexItem = new SellanexSplitButtonItem(this, item, clickHandler);
                CreatePopupMenuItem(sellanexItem);
            }
        }

        #region ToStringArray
        /// <summary>
        /// Returns the texts of valid attached items in list order, including any duplicates that
        /// the menu itself skips.
        /// </summary>
        protected virtual string[] ToStringArray()
        {
            var returnValue = new List<string>();
            foreach (SellanexSplitButtonItem item in this._attachItems)
            {
                if (item.IsValid)
                    returnValue.Add(item.Text);
            }

            return returnValue.ToArray();
        }
        #endregion

        private void dr(object sender, IsPopupOpenChangingEventArgs e)
        {
            if (e.NewIsPopupOpenValue)
            {
                RefreshMenuItems();
            }
        }
    }
}
