/*
 * A base drop-down that keeps a list of items and rebuilds its popup menu of toggle buttons from
 * that list whenever the popup opens or SelectedItem changes. Each rebuild removes items that are
 * no longer valid and skips items whose label already appears in the menu. The button matching
 * SelectedItem is shown pressed. Subclasses add entries through AddItem, AddItems or
 * AddStringArray and read the surviving labels back with ToStringArray.
 */
using System.Collections.ObjectModel;
using BatchPDFPro.Utilities;
using Elegant.Ui;
using ToggleButton = Elegant.Ui.ToggleButton;

namespace BatchPDFPro.SellanexDropDown
{
    using System.Collections.Generic;
    using System.ComponentModel;

    [ToolboxItem(true)]
    public   class SellanexDropDown : DropDown
    {
          

        /// <summary>
        /// The model behind the menu. Menu controls are recreated from it on every rebuild.
        /// </summary>
        protected readonly Collection<SellanexDropDownItem> attachItems;

        protected string selectedItem = string.Empty;

        protected SellanexDropDown()
        {
            attachItems = new Collection<SellanexDropDownItem>();
            IsPopupOpen = false;
            // Rebuilds only when the popup is about to open, so validity is checked against the
            // file system at that moment.
            IsPopupOpenChanging += delegate(object sender, IsPopupOpenChangingEventArgs e)
                                       {
                                           if (e.NewIsPopupOpenValue == true)
                                           {
                                               RefreshMenuItems();
                                           }
                                       };
        }

        /// <summary>
        /// Setting triggers a full rebuild so the pressed state follows the new value.
        /// </summary>
        public string SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                RefreshMenuItems();
            }
        }

        /// <summary>
        /// Requires Popup to be a PopupMenu; otherwise the cast yields null.
        /// </summary>
        protected ListWithEvents<System.Windows.Forms.Control> DropDownMenuItems { get { return (Popup as PopupMenu).Items; } }

        public virtual void RefreshMenuItems()
        {
            DropDownMenuItems.Clear();
            var invalidItems = new List<SellanexDropDownItem>();
            foreach (SellanexDropDownItem item in attachItems)
            {
                if (true == item.IsValid)
                {
                    CreatePopupMenuItem(item);
                }
                else
                {
                    invalidItems.Add(item);
                }
            }

            // Invalid items are removed after the loop because the collection cannot change while
            // it is being enumerated.
            foreach (SellanexDropDownItem invalidItem in invalidItems)
            {
                attachItems.Remove(invalidItem);
            }
        }

        private void CreatePopupMenuItem(SellanexDropDownItem item)
        {
            // filter out the duplicate items in the attach items list and menu items.
            if (true == Contains(item))
            {
                return;
            }

            if (false == attachItems.Contains(item))
            {
                attachItems.Add(item);
            }


            // Pressed uses the string overload of Equals, so an empty selectedItem presses no
            // button. Tag keeps the item so click handlers can recover it from the sender.
            var popupItem = new ToggleButton
                                {
                                    Id = Helper.GenerateGuid(),
                                    Name = Name + DropDownMenuItems.Count,
                                    Pressed = item.Equals(selectedItem),
                                    Text = item.Text
                                };
            popupItem.Click += item.Click;
            popupItem.Tag = item;
            DropDownMenuItems.Add(popupItem);
        }

        public void AddItem(SellanexDropDownItem item)
        {
            CreatePopupMenuItem(item);

        }

        public void AddItem(string item, System.EventHandler clickHandler)
        {
            var dropDownItem = new SellanexDropDownItem(this, item, clickHandler);
            AddItem(dropDownItem);
        }

        public void AddItems(SellanexDropDownItem[] items)
        {

            foreach (SellanexDropDownItem item in items)
            {
                CreatePopupMenuItem(item);
            }
        }

        public bool Contains(SellanexDropDownItem item)
        {
            return Contains(item.Text);
        }

        /// <summary>
        /// An exact, case-sensitive comparison with the labels of the current menu controls, not
        /// with attachItems.
        /// </summary>
        public bool Contains(string item)
        {
            if (0 == DropDownMenuItems.Count)
            {
                return false;
            }

            foreach (var menuitem in DropDownMenuItems)
            {
                if (((Control)(menuitem)).Text == item)
                {
                    return true;
                }
            }
            return false;
        }

        public void AddStringArray(string[] items, System.EventHandler clickHandler)
        {
            if (null == items) { return; }
            foreach (string item in items)
            {
                var sellanexItem = new SellanexDropDownItem(this, item, clickHandler);
                CreatePopupMenuItem(sellanexItem);
            }
        }

      

        /// <summary>
        /// Re-checks validity, so the returned labels name paths that exist at call time, in list
        /// order.
        /// </summary>
        public virtual string[] ToStringArray()
        {
            var list = new List<string>();

            foreach (SellanexDropDownItem dropDownItem in attachItems)
            {
                if (dropDownItem.IsValid)
                {
                    list.Add(dropDownItem.Text);
                }
            }

            return list.ToArray();
        }

      
    }

  
}
