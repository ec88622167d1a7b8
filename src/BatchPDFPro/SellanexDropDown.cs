using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using Elegant.Ui;

namespace BatchPDFPro
{
	/// <summary>
	/// A modified version of DropDown supporting string array.
	/// </summary>
	[ToolboxItem(true)]
	public class SellanexDropDown : DropDown
	{
		#region Member variables
		protected string selectedItem;

		protected readonly Collection<SellanexDropDownItem> attachItems;
		#endregion

		#region Constructor

		protected SellanexDropDown()
		{
			selectedItem = string.Empty;

			attachItems = new Collection<SellanexDropDownItem>();

			IsPopupOpen = false;

			// The menu is rebuilt each time it opens, so entries whose IsValid has turned false
			// drop out.
			IsPopupOpenChanging += (sender, e) =>
				{
					if (e.NewIsPopupOpenValue)
						RefreshMenuItems();
				};
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the selected item.
		/// </summary>
		public string SelectedItem
		{
			get
			{
				return selectedItem;
			}
			set
			{
				selectedItem = value;
				// Rebuilds the menu so each item's Pressed state follows the new selection.
				RefreshMenuItems();
			}
		}

		protected ListWithEvents<System.Windows.Forms.Control> DropDownMenuItems
		{
			get
			{
				// Assumes Popup is a PopupMenu. Any other type makes this cast throw.
				var popupMenu = (PopupMenu)Popup;
				return popupMenu.Items;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Update pressed state of each menu button.
		/// </summary>
		public virtual void RefreshMenuItems()
		{
			// Menu controls are discarded and recreated from attachItems, which holds the real
			// item list.
			DropDownMenuItems.Clear();

			// Mark the SellanexDropDownItem objects whose IsValid property returns false for cleanup
			var invalidItems = new List<SellanexDropDownItem>();
			// Removal waits for the second loop because attachItems cannot be modified while it is
			// being enumerated.
			foreach (var item in attachItems)
			{
				if (item.IsValid)
					CreatePopupMenuItem(item);
				else
					invalidItems.Add(item);
			}

			// Remove SellanexDropDownItem objects marked for cleanup
			foreach (var invalidItem in invalidItems)
				attachItems.Remove(invalidItem);
		}

		private void CreatePopupMenuItem(SellanexDropDownItem item)
		{
			// Duplicates are detected by text among the menu controls. An item whose text is
			// already shown is neither listed nor attached.
			if (Contains(item))
				return;

			// When called from RefreshMenuItems the item is already attached, so nothing is added
			// while attachItems is being enumerated.
			if (!attachItems.Contains(item))
				attachItems.Add(item);

			ToggleButton menuItem = new ToggleButton()
			{
				Id = Helper.GenerateGuid(),
				Name = Name + DropDownMenuItems.Count.ToString(),
				Pressed = item.Equals(selectedItem),
				Text = item.Text
			};
			menuItem.Click += item.Click;
			// The Tag lets the item's Click handlers recover the item from the sender.
			menuItem.Tag = item;
			DropDownMenuItems.Add(menuItem);
		}

		/// <summary>
		/// Adds an item to the menu.
		/// </summary>
		public void AddItem(SellanexDropDownItem item)
		{
			// There is no IsValid check here. An invalid item stays listed until the next refresh.
			CreatePopupMenuItem(item);
		}

		/// <summary>
		/// Adds an item to the menu.
		/// </summary>
		public void AddItem(string item, EventHandler clickHandler)
		{
			var temDdItem = new SellanexDropDownItem(this, item, clickHandler);
			AddItem(temDdItem);
		}

		/// <summary>
		/// Adds items to the menu.
		/// </summary>
		public void AddItems(SellanexDropDownItem[] items)
		{
			foreach (SellanexDropDownItem item in items)
				CreatePopupMenuItem(item);
		}

		/// <summary>
		/// Determines whether the sequence contains a specific SellanexDropDownItem.
		/// </summary>
		public bool Contains(SellanexDropDownItem item)
		{
			return Contains(item.Text);
		}

		/// <summary>
		/// Determines whether the sequence contains a specific item string.
		/// </summary>
		public bool Contains(string item)
		{
			if (DropDownMenuItems.Count == 0)
				return false;

			foreach (Elegant.Ui.Control control in DropDownMenuItems)
				if (string.Equals(control.Text, item))
					return true;

			return false;
		}

		/// <summary>
		/// Adds a string array of items to the menu.
		/// </summary>
		public void AddStringArray(string[] items, EventHandler clickHandler)
		{
			if (items == null) return;

			foreach (var item in items)
			{
				var itemDdItem = new SellanexDropDownItem(this, item, clickHandler);
				CreatePopupMenuItem(itemDdItem);
			}
		}

		/// <summary>
		/// Converts DropDownMenuItems to a string array.
		/// </summary>
		public virtual string[] ToStringArray()
		{
			var result = new List<string>();

			// Built from attachItems rather than from the menu controls, filtering on IsValid at
			// the time of the call.
			foreach (var item in attachItems)
			{
				if (item.IsValid)
					result.Add(item.Text);
			}

			return result.ToArray();
		}
		#endregion
	}
}
