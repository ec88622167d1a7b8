/*
 * A base split button that keeps a list of items and rebuilds its popup menu of toggle buttons
 * from that list whenever the popup opens or SelectedItem changes. Every rebuild removes invalid
 * items, a label already in the menu is never added twice, and the entry matching SelectedItem is
 * pressed. When no valid items remain, the menu shows one fallback Button that copies the split
 * button's text, command and small images. CertificateSplitButton and OutputFolderHistoryDropDown
 * build on it.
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
    public   class SellanexSplitButton : SplitButton
    {
          

        /// <summary>
        /// The item model, exposed to subclasses through AttachItems. Entries are unique by label,
        /// because CreatePopupMenuItem only adds an item whose label is not already in the menu.
        /// </summary>
        protected readonly Collection<SellanexSplitButtonItem> _attachItems;

         protected string selectedItem = string.Empty;

         protected string _selectedItem = string.Empty;

        protected SellanexSplitButton()
        {
            _attachItems = new Collection<SellanexSplitButtonItem>();
            IsPopupOpen = false;
            // Refreshes just before the popup opens, so validity reflects the file system or store
            // at that moment.
            IsPopupOpenChanging += delegate(object sender, IsPopupOpenChangingEventArgs e)
                                       {
                                           if (e.NewIsPopupOpenValue == true)
                                           {
                                               RefreshMenuItems();
                                           }
                                       };
        }

        protected Collection<SellanexSplitButtonItem> AttachItems
        {
            get
            {
                return _attachItems;
            }
        }

        /// <summary>
        /// Reads and writes _selectedItem, and each assignment rebuilds the menu.
        /// </summary>
        public string SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                RefreshMenuItems();
            }
        }

        protected ListWithEvents<System.Windows.Forms.Control> DropDownMenuItems { get { return (Popup as PopupMenu).Items; } }

        private Button _defaultMenuItem;

        public Button DefaultMenuItem
        {
            get { return _defaultMenuItem; }
            set { _defaultMenuItem = value; }
        }

        /// <summary>
        /// The fallback Button is created once and reused afterwards. Assigning the field rather
        /// than SelectedItem avoids a nested rebuild, since that setter calls RefreshMenuItems.
        /// </summary>
        private void LoadDefaultMenuItem()
        {
            if (null == _defaultMenuItem)
            {
                _defaultMenuItem = new Button { Text = Text, CommandName = CommandName };
                _defaultMenuItem.SmallImages.Images.AddRange(SmallImages.Images.ToArray());
            }
            DropDownMenuItems.Add(_defaultMenuItem);
            _selectedItem = string.Empty;
        }

        public virtual void  RefreshMenuItems()
        {
            DropDownMenuItems.Clear();
            var invalidItems = new List<SellanexSplitButtonItem>();
            foreach (SellanexSplitButtonItem item in _attachItems)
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

            // Removed after the loop because the collection cannot change during enumeration.
            foreach (SellanexSplitButtonItem invalidItem in invalidItems)
            {
                _attachItems.Remove(invalidItem);
            }

            // Example: if both listed entries were deleted from disk, the menu is left empty and
            // shows only the fallback Button.
            if (0 == DropDownMenuItems.Count)
            {
                LoadDefaultMenuItem();
            }
        }

        private void CreatePopupMenuItem(SellanexSplitButtonItem item)
        {
            // filter out the duplicate items in the attach items list and menu items.
            if (true == Contains(item))
            {
                return;
            }

            if (false == _attachItems.Contains(item))
            {
                _attachItems.Add(item);
            }


            // Only the entry whose label equals _selectedItem is pressed, so an empty selection
            // presses none. Tag holds the item so handlers can recover it from the sender.
            var popupItem = new ToggleButton
            {
                Id = Helper.GenerateGuid(),
                Name = Name + DropDownMenuItems.Count,
                Pressed = item.Equals(_selectedItem),
                Text = item.Text
            };
            popupItem.Click += item.Click;
            popupItem.Tag = item;
            DropDownMenuItems.Add(popupItem);
        }

        public void AddItem(SellanexSplitButtonItem item)
        {
            CreatePopupMenuItem(item);

        }

        public void AddItem(string item, System.EventHandler clickHandler)
        {
            var dropDownItem = new SellanexSplitButtonItem(this, item, clickHandler);
            AddItem(dropDownItem);
        }

        public void AddItems(IEnumerable<SellanexSplitButtonItem> items)
        {

            foreach (SellanexSplitButtonItem item in items)
            {
                CreatePopupMenuItem(item);
            }
        }

        bool Contains(SellanexSplitButtonItem item)
        {
            return Contains(item.Text);
        }

        /// <summary>
        /// A case-sensitive match against the labels of the current menu controls, including the
        /// fallback Button.
        /// </summary>
        protected bool Contains(string item)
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

        protected void AddStringArray(IEnumerable<string> items, System.EventHandler clickHandler)
        {
            if (null == items) { return; }
            foreach (string item in items)
            {
                var sellanexItem = new SellanexSplitButtonItem(this, item, clickHandler);
                CreatePopupMenuItem(sellanexItem);
            }
        }

      

        /// <summary>
        /// Returns the labels of items still valid when called, in list order;
        /// OutputFolderHistoryDropDown.Save persists these.
        /// </summary>
        protected virtual string[] ToStringArray()
        {
            var list = new List<string>();

            foreach (SellanexSplitButtonItem dropDownItem in _attachItems)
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
