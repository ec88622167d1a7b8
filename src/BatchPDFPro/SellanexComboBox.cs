/*
 * Tracks which drop-down entry the mouse is over and raises HoveredItemChanged on each change. On
 * the first drop-down only, each entry of Items is paired by position with a popup child control,
 * stored in its Tag and hooked on MouseEnter. Looking up the popup also finds the DropDown child
 * and subscribes to its open-state change, so closing the popup resets HoveredItem to null and
 * raises the event again.
 */
using System;
using Elegant.Ui;

namespace BatchPDFPro {
	internal class SellanexComboBox : ComboBox {
		private const string ComboBoxPopupItemTypeName = "ComboBoxDropDownListItem";

		private DropDown _dropDownMenu;
		private bool _mouseHoverEventHandlerInstalled = false;

		public event EventHandler HoveredItemChanged;

		private DropDown DropDownMenu {
			get {
				if (_dropDownMenu == null) {
					foreach (var control in Controls) {
						if (control is DropDown) {
							_dropDownMenu = (DropDown)control;
							break;
						}
					}

					_dropDownMenu.IsPopupOpenChanged += DropDownMenuIsPopupOpenChanged;
				}

				return _dropDownMenu;
			}
		}

		private Popup PopupMenu {
			get {
				if (DropDownMenu != null) {
					return DropDownMenu.Popup;
				}

				return null;
			}
		}

		private System.Windows.Forms.Control.ControlCollection PopupChildControls {
			get {
				if (PopupMenu == null)
					return null;

				var child = PopupMenu.Child;
				if (child != null) {
					return child.Controls;
				}

				return null;
			}
		}

		/// <summary>
		/// Rebuilt on every access; controls are matched by the simple name of their runtime type,
		/// whatever their namespace.
		/// </summary>
		protected System.Collections.ObjectModel.Collection<Control> PopupItems {
			get {
				var items = new System.Collections.ObjectModel.Collection<Control>();
				foreach (Control control in PopupChildControls) {
					Type type = control.GetType();

					if (type.Name == ComboBoxPopupItemTypeName) {
						items.Add(control);
					}
				}
				return items;
			}
		}

		public object HoveredItem { get; private set; }

		protected override void OnDropDown() {
			base.OnDropDown();
			if (_mouseHoverEventHandlerInstalled) return;

			_mouseHoverEventHandlerInstalled = true;
			InstallHoverHandlersForPopupItems();
		}

		private void DropDownMenuIsPopupOpenChanged(object sender, EventArgs e) {
			if (_dropDownMenu.IsPopupOpen) return;

			HoveredItem = null;
			if (HoveredItemChanged == null) return;

			HoveredItemChanged(this, new EventArgs());
		}

		private void InstallHoverHandlersForPopupItems() {
			int i = 0;
			Control item;
			// Pairs the i-th Items entry with the i-th popup item, so both must be in the same
			// order and PopupItems must have at least as many entries; Items {"A", "B"} tags popup
			// items 0 and 1 with "A" and "B".
			foreach (object comboItemObject in Items) {
				item = PopupItems[i++];
				item.Tag = comboItemObject;
				item.MouseEnter += PopupItemMouseHover;
			}
		}

		private void PopupItemMouseHover(object sender, EventArgs e) {
			var control = sender as Control;
			HoveredItem = control.Tag;

			if (HoveredItemChanged != null) {
				HoveredItemChanged(this, new EventArgs());
			}
		}
	}
}
