/*
 * Builds a drop-down whose popup lists text entries as toggle buttons and keeps at most
 * MaxItemsCount of them (ten by default), dropping the oldest when full. SellanexDropDownItem
 * holds an entry's text and a click delegate, whose built-in part writes the clicked entry's text
 * into SelectedItem. Setting SelectedItem or opening the popup rebuilds the buttons from
 * AttachItems. During that rebuild, entries whose text is no longer an existing file or directory
 * are dropped, and the button whose text equals SelectedItem is shown pressed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using Elegant.Ui;

namespace TeltaDex
{
    public class SellanexDropDownItem
    {
        #region Fields

        /// <summary>
        /// A combined delegate: ClickThrough runs first, then any handler given to the constructor.
        /// CreatePopupMenuItem wires it to the entry's toggle button.
        /// </summary>
        public readonly EventHandler Click;
        private readonly SellanexDropDown _sellanexDropDown;
        protected string text;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Valid only when the text names an existing file or directory. Invalid entries are pruned
        /// on refresh and left out of ToStringArray.
        /// </summary>
        public virtual bool IsValid { get { return !string.IsNullOrEmpty(Text) && (File.Exists(Text) || Directory.Exists(Text)); } }

        public virtual string Text { get { return text; } protected set { text = value; } }

        #endregion Properties

        #region Constructors

        private SellanexDropDownItem(SellanexDropDown sellanexDropDown)
        {
            _sellanexDropDown = sellanexDropDown;
            Text = string.Empty;
            Click += ClickThrough;
        }

        public SellanexDropDownItem(SellanexDropDown sellanexDropDown, string text, EventHandler clickHandler)
            : this(sellanexDropDown)
        {
            Text = text;
            if (clickHandler != null)
            {
                Click += clickHandler;
            }
        }

        #endregion Constructors

        #region Event Handlers

        private void ClickThrough(object sender, EventArgs e)
        {
            if (!(sender is ToggleButton)) { return; }
            ToggleButton toggleButton = (ToggleButton)sender;
            // Tag holds the entry the button was built for, as set in CreatePopupMenuItem, so the
            // text comes from that entry.
            SellanexDropDownItem obj = (SellanexDropDownItem)toggleButton.Tag;
            // Setting SelectedItem rebuilds the menu. The clicked entry's new button comes back
            // pressed and the previous selection's button unpressed.
            _sellanexDropDown.SelectedItem = obj.Text;
        }

        #endregion Event Handlers

        #region Methods

        #region Equality

        private bool Equals(SellanexDropDownItem rhs)
        {
            if (rhs == null) { return false; }
            // Entries are equal when their texts match; the owning drop-down is not compared.
            return Text == rhs.Text;
        }

        public bool Equals(string str)
        {
            // A null or empty string never matches, not even an entry whose text is empty.
            return !string.IsNullOrEmpty(str) && str == Text;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is SellanexDropDownItem)) { return false; }
            return Equals((SellanexDropDownItem)obj);
        }

        public override int GetHashCode()
        {
            return Text.GetHashCode() | _sellanexDropDown.GetHashCode();
        }

        #endregion Equality

        #endregion Methods
    }

    [ToolboxItem(true)]
    public class SellanexDropDown : DropDown
    {
        #region Fields

        protected readonly System.Collections.ObjectModel.Collection<SellanexDropDownItem> AttachItems;
        protected string selectedItem;

        #endregion Fields

        #region Properties

        public string SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                RefreshMenuItems();
            }
        }

        protected ListWithEvents<System.Windows.Forms.Control> DropDownMenuItems
            {
            get
            {
                // The popup is expected to be a PopupMenu, and its item list holds the visible
                // buttons.
                PopupMenu menu = (PopupMenu)Popup;
                return menu.Items;
            }
        }

        /// <summary>
        /// Caps both AttachItems and the visible buttons. Only subclasses can set it, and only this
        /// class can read it.
        /// </summary>
        protected int MaxItemsCount { private get; set; }

        #endregion Properties

        #region Constructors

        protected SellanexDropDown()
        {
            selectedItem = string.Empty;
            MaxItemsCount = 10;

            AttachItems = new System.Collections.ObjectModel.Collection<SellanexDropDownItem>();
            IsPopupOpen = false;
            // Every opening rebuilds the list, so paths deleted since the last refresh are gone
            // before the popup shows.
            IsPopupOpenChanging += (sender, e) =>
            {
                if (e.NewIsPopupOpenValue)
                {
                    RefreshMenuItems();
                }
            };
        }

        #endregion Constructors

        #region Methods

        public virtual void RefreshMenuItems()
        {
            // Buttons are cleared and re-created from AttachItems. The Contains check in
            // CreatePopupMenuItem then sees only buttons made in this pass, so entries with the
            // same text get a single button.
            DropDownMenuItems.Clear();
            List<SellanexDropDownItem> removeItems = new List<SellanexDropDownItem>();

            // Iterates over a copy because CreatePopupMenuItem can remove from AttachItems at the
            // cap. Invalid entries are also removed only after the loop, for the same reason.
            foreach (SellanexDropDownItem item in new List<SellanexDropDownItem>(AttachItems))
            {
                if (item.IsValid)
                {
                    CreatePopupMenuItem(item);
                }
                else
                {
                    removeItems.Add(item);
                }
            }

            foreach (var item in removeItems)
            {
                AttachItems.Remove(item);
            }
        }

        public void CreatePopupMenuItem(SellanexDropDownItem item)
        {
            // An entry whose text already has a button is ignored, so this path adds no duplicate
            // texts.
            if (Contains(item)) { return; }

            // At the cap the oldest entry, at index 0, is dropped before appending. With ten
            // stored entries, adding an eleventh removes the first and puts the new one at the
            // end.
            if (AttachItems.Count == MaxItemsCount)
            {
                AttachItems.RemoveAt(0);
            }
            if (!AttachItems.Contains(item))
            {
                AttachItems.Add(item);
            }

            // Visible buttons are capped the same way, separately from AttachItems.
            if (DropDownMenuItems.Count == MaxItemsCount)
            {
                DropDownMenuItems.RemoveAt(0);
            }

            // The button's name is the drop-down's name plus the button count before adding, so
            // the third button gets the suffix 2. It starts pressed when its text equals
            // selectedItem.
            ToggleButton toggleButton = new ToggleButton
            {
                Id = Helper.GenerateGuid(),
                Name = Name + DropDownMenuItems.Count,
                Pressed = item.Equals(selectedItem),
                Text = item.Text
            };
            // The button is the sender, so ClickThrough finds the entry through Tag.
            toggleButton.Click += item.Click;
            toggleButton.Tag = item;

            DropDownMenuItems.Add(toggleButton);
        }

        public void AddItem(SellanexDropDownItem item)
        {
            CreatePopupMenuItem(item);
        }

        public void AddItem(string item, EventHandler clickHandler)
        {
            SellanexDropDownItem sellanexDropDownItem = new SellanexDropDownItem(this, item, clickHandler);
            AddItem(sellanexDropDownItem);
        }

        public void AddItems(SellanexDropDownItem[] items)
        {
            foreach (var item in items)
            {
                CreatePopupMenuItem(item);
            }
        }

        public bool Contains(SellanexDropDownItem item)
        {
            return Contains(item.Text);
        }

        public bool Contains(string item)
        {
            if (DropDownMenuItems.Count == 0) { return false; }

            foreach (Elegant.Ui.Control c in DropDownMenuItems)
            {
                // Compares button texts rather than entries, so any entry with the same text
                // counts as present.
                if (c.Text == item) { return true; }
            }

            return false;
        }

        public void AddStringArray(string[] items, EventHandler clickHandler)
        {
            if (items == null) { return; }

            foreach (var item in items)
            {
                SellanexDropDownItem sellanexDropDownItem = new SellanexDropDownItem(this, item, clickHandler);
                CreatePopupMenuItem(sellanexDropDownItem);
            }
        }

        /// <summary>
        /// Validity is checked again here because files may have been removed since the last
        /// refresh.
        /// </summary>
        public virtual string[] ToStringArray()
        {
            List<string> items = new List<string>();
            foreach (SellanexDropDownItem item in AttachItems)
            {
                if (!item.IsValid) { continue; }
                items.Add(item.Text);
            }
            return items.ToArray();
        }

        #endregion Methods
    }
}
