using System;
using Elegant.Ui;
using ZetaLongPaths;

namespace BatchPDFPro
{
	/// <summary>
	/// An item of the SellanexSplitButton.
	/// </summary>
	public class SellanexSplitButtonItem
	{
		#region Fields

		/// <summary>
		/// Click event.
		/// </summary>
		public EventHandler Click;

		/// <summary>
		/// The owning SellanexSplitButton object.
		/// </summary>
		private SellanexSplitButton sellanexDropDown;

		/// <summary>
		/// Item text.
		/// </summary>
		protected string text;
		#endregion

		#region Properties

		/// <summary>
		/// Gets a value indicating whether this item is valid.
		/// </summary>
		public virtual bool IsValid
		{
			get
			{
				// Checked against the file system on every access, so a path deleted later becomes
				// invalid.
				return !string.IsNullOrEmpty(Text) && (IoUtils.FileExists(Text) || ZlpIOHelper.DirectoryExists(Text));
			}
		}

		/// <summary>
		/// Default click through method.
		/// </summary>
		private void ClickThrough(object sender, EventArgs e)
		{
			// Assumes the sender's Tag holds a SellanexSplitButtonItem. The cast throws if it does
			// not.
			if (!(sender is ToggleButton)) return;

			var tButton = (ToggleButton)sender;
			var thisTDDItem = (SellanexSplitButtonItem)tButton.Tag;
			sellanexDropDown.SelectedItem = thisTDDItem.Text;
		}

		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		public virtual string Text
		{
			get
			{
				return text;
			}
			protected set
			{
				text = value;
			}
		}
		#endregion

		#region Constructor

		private SellanexSplitButtonItem(SellanexSplitButton sellanexDropDown)
		{
			this.sellanexDropDown = sellanexDropDown;
			Text = string.Empty;
			// Subscribed before the caller's handler, so SelectedItem is already updated when that
			// handler runs.
			Click += ClickThrough;
		}

		/// <summary>
		/// Constructor for SellanexSplitButtonItem.
		/// </summary>
		public SellanexSplitButtonItem(SellanexSplitButton sellanexDropDown, string text, EventHandler clickHandler)
			: this(sellanexDropDown)
		{
			Text = text;

			if (clickHandler != null)
				Click += clickHandler;
		}
		#endregion

		#region Methods
		public bool Equals(SellanexSplitButtonItem rhs)
		{
			if (rhs == null) return false;
			// Equality compares Text only. The owning control is not compared.
			return Text == rhs.Text;
		}

		public bool Equals(string str)
		{
			// A null or empty string never matches, even an item whose Text is empty.
			return !string.IsNullOrEmpty(str) && str == Text;
		}

		public override bool Equals(object obj)
		{
			if (obj == null || !(obj is SellanexSplitButtonItem))
				return false;

			return Equals((SellanexSplitButtonItem)obj);
		}

		public override int GetHashCode()
		{
			return Text.GetHashCode() | sellanexDropDown.GetHashCode();
		}
		#endregion
	}
}
