/*
 * Extends the Elegant.Ui combo box to reach the controls inside its drop-down popup and report
 * which list item the mouse is over. The popup is found lazily by scanning child controls for the
 * first DropDown, and its items are picked out by runtime type name. On the first drop-down, each
 * popup item is tagged with its matching list item and given a MouseEnter handler that sets
 * HoveredItem. Closing the popup clears HoveredItem, and both cases raise HoveredItemChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Elegant.Ui;
using Control = Elegant.Ui.Control;
using ComboBox = Elegant.Ui.ComboBox;

namespace BatchPDFPro.FontRelated
{
    class SellanexComboBox : ComboBox
    {
        private DropDown _dropDownMenu;
        
        #region Properties
        /// <summary>
        /// Looks up the DropDown and subscribes to it only on first access. Later calls return the
        /// cached one, so the close handler is attached once.
        /// </summary>
        private DropDown DropDownMenu
        {
            get
            {
                if(_dropDownMenu == null) // Initialize
                {
                    foreach(System.Windows.Forms.Control ctrl in this.Controls) {
                        if(ctrl is DropDown) {
                            _dropDownMenu = (DropDown)ctrl;
                            break;
                        }
                    }
                    _dropDownMenu.IsPopupOpenChanged += DropDownMenuIsPopupOpenChanged;
                }
                return _dropDownMenu;
            }
        }
        private Popup PopupMenu
        {
            get
            {
                return DropDownMenu == null ? null : DropDownMenu.Popup;
            }
        }
        private System.Windows.Forms.Control.ControlCollection PopupChildControls
        {
            get
            {
                System.Windows.Forms.Control popupChild = PopupMenu == null ? null : PopupMenu.Child;
                return popupChild == null ? null : popupChild.Controls;
            }
        }
        
        /// <summary>
        /// Builds a fresh collection on each call, in popup child order, keeping children whose
        /// runtime type name equals ComboBoxPopupItemTypeName.
        /// </summary>
        protected Collection<Control> PopupItems
        {
            get
            {
                Collection<Control> popupItems = new Collection<Control>();
                foreach(Control child in PopupChildControls)
                    if(child.GetType().Name == ComboBoxPopupItemTypeName)
                        popupItems.Add(child);
                return popupItems;
            }
        }

        public object HoveredItem { get; private set; }

        #endregion

        #region Events

        public event EventHandler HoveredItemChanged;

        #endregion

        #region Overrides

        protected override void OnDropDown()
        {
            base.OnDropDown();
            // The flag makes the install run only on the first drop-down, so later openings do not
            // add duplicate MouseEnter handlers.
            if(_mouseHoverEventHandlerInstalled)
                return;
            _mouseHoverEventHandlerInstalled = true;
            InstallHoverHandlersForPopupItems();
        }

        #endregion

        #region Drop Down Menu Handlers (Highlight Sample)

        private void DropDownMenuIsPopupOpenChanged(object sender, EventArgs e)
        {
            // Opening is ignored; only a close resets HoveredItem and notifies listeners.
            if(_dropDownMenu.IsPopupOpen)
                return; // Dropped Down action
            HoveredItem = null;
            if(HoveredItemChanged != null)
                HoveredItemChanged(this, new EventArgs());
        }

        private void InstallHoverHandlersForPopupItems() {
            int index = 0;
            // Pairs Items and PopupItems by position, so the i-th list item is stored on the i-th
            // popup control. The popup must hold the items in the same order and at least as many
            // of them.
            foreach(object item in this.Items) {
                Control popupItem = (Control)PopupItems[index++];
                popupItem.Tag = item; // Using the Tag property to store the associated object.
                popupItem.MouseEnter += PopupItemMouseHover;
            }
        }
        
        private void PopupItemMouseHover(object sender, EventArgs e)
        {
            Control hoveredControl = sender as Control;
            // Raised on every MouseEnter, even when the pointer returns to the same item.
            HoveredItem = hoveredControl == null ? null : hoveredControl.Tag;

            if(HoveredItemChanged != null)
                HoveredItemChanged(this, new EventArgs());
        }

        bool _mouseHoverEventHandlerInstalled = false;
        private const string ComboBoxPopupItemTypeName = "ComboBoxDropDownListItem";

        #endregion
    }


}
