/*
 * Extends the Elegant.Ui combo box to report which list entry the mouse is over while the list is
 * open. On the first drop-down it finds the internal DropDown child and pairs each entry of Items
 * with the popup control at the same position. Each such control gets its item in Tag and a
 * MouseEnter hook, and entering one sets HoveredItem and raises HoveredItemChanged. When the popup
 * closes, HoveredItem returns to null and the event fires again.
 */
using System;
using System.Windows.Forms;

using Elegant.Ui;

namespace TeltaDex
{
    class SellanexComboBox : Elegant.Ui.ComboBox
    {
        /// <summary>
        /// Found lazily among the child controls. The IsPopupOpenChanged hook is attached in the
        /// same step, so it is attached only once.
        /// </summary>
        private DropDown _dropDownMenu;
        private bool _mouseHoverEventHandlerInstalled;
        private const string ComboBoxPopupItemTypeName = "ComboBoxDropDownListItem";

        public event EventHandler HoveredItemChanged;

        private DropDown DropDownMenu
        {
            get
            {
                if (_dropDownMenu == null)
                {
                    foreach (System.Windows.Forms.Control control in Controls)
                    {
                        if (control is DropDown)
                        {
                            _dropDownMenu = (DropDown)control;
                            break;
                        }
                    }
                    _dropDownMenu.IsPopupOpenChanged += DropDownMenuIsPopupOpenChanged;
                }
                return _dropDownMenu;
            }
        }
        private Popup PopupMenu { get { return DropDownMenu != null ? DropDownMenu.Popup : null; } }
        private System.Windows.Forms.Control.ControlCollection PopupChildControls
        {
            get
            {
                if (PopupMenu == null) { return null; }
                System.Windows.Forms.Control child = PopupMenu.Child;
                return child != null ? child.Controls : null;
            }
        }
        protected System.Collections.ObjectModel.Collection<Elegant.Ui.Control> PopupItems
        {
            get
            {
                System.Collections.ObjectModel.Collection<Elegant.Ui.Control> items = new System.Collections.ObjectModel.Collection<Elegant.Ui.Control>();

                foreach (Elegant.Ui.Control control in PopupChildControls)
                {
                    Type controlType = control.GetType();
                    // Popup children whose runtime type name differs from this exact name are
                    // skipped, so the collection holds only list entries, in the popup's child
                    // order.
                    if (controlType.Name != ComboBoxPopupItemTypeName) { continue; }
                    items.Add(control);
                }

                return items;
            }
        }
        public object HoveredItem { get; private set; }

        protected override void OnDropDown()
        {
            base.OnDropDown();
            // Hover handlers are installed only on the first drop-down. Entries added to Items
            // after that get no Tag and no MouseEnter hook.
            if (_mouseHoverEventHandlerInstalled) { return; }
            _mouseHoverEventHandlerInstalled = true;
            InstallHoverHandlersForPopupItems();
        }
        private void DropDownMenuIsPopupOpenChanged(object sender, EventArgs e)
        {
            // Only the closing transition clears the hovered item; opening the popup changes
            // nothing here.
            if (_dropDownMenu.IsPopupOpen) { return; }
            HoveredItem = null;
            if (HoveredItemChanged == null) { return; }
            HoveredItemChanged(this, new EventArgs());
        }
        private void InstallHoverHandlersForPopupItems()
        {
            int counter = 0;

            foreach (var item in Items)
            {
                // Index n of Items is paired with the n-th popup entry. This relies on the popup
                // listing its entries in the same order as Items and having at least as many of
                // them.
                Elegant.Ui.Control control = PopupItems[counter++];
                control.Tag = item;

                control.MouseEnter += PopupItemMouseHover;
            }
        }
        private void PopupItemMouseHover(object sender, EventArgs e)
        {
            Elegant.Ui.Control control = sender as Elegant.Ui.Control;
            HoveredItem = control.Tag;
            if (HoveredItemChanged != null)
            {
                HoveredItemChanged(this, new EventArgs());
            }
        }
    }
}
