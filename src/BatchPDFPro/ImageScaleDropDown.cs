/*
 * Shows a ribbon drop-down whose popup lists fixed page scales plus a custom entry backed by a
 * numeric box, and exposes the chosen ratio. The predefined and custom choices share one float
 * array, and the custom entry's slot is rewritten from the numeric box, so the selected index
 * alone decides SelectedScaleRatio. Every selection goes through SelectedScaleIndex. It raises
 * ScaleChanged, syncs the toggle buttons' pressed states, redraws the current page and enables the
 * numeric box only for the custom entry.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using Elegant.Ui;

namespace BatchPDFPro
{
	class ImageScaleDropDown : DropDown
	{
		#region Controls

		private PopupMenu _scales;
		private NumericUpDown _customScaleNumeric;

		#endregion

		#region Fields

		public static readonly decimal DefaultCustomScale = 100;

		/// <summary>
		/// Ratios in menu order. The last 1 is only the starting value of the custom slot; it is
		/// overwritten with the numeric box value divided by 100, so 150 becomes 1.5.
		/// </summary>
		private readonly float[] _scalesArray = { 1, 0.75f, 0.5f, 0.25f, 0.1f, 1 };

		/// <summary>
		/// Starts at 0, so a new control reports ratio 1 with the 100% button pressed.
		/// </summary>
		private int _selectedIndex;

		#endregion

		#region Property

		/// <summary>
		/// Gets the selected scale ratio.
		/// </summary>
		public float SelectedScaleRatio
		{
			get
			{
				return _scalesArray[_selectedIndex];
			}
		}

		/// <summary>
		/// Gets or sets the selected scale's index.
		/// </summary>
		public int SelectedScaleIndex
		{
			get
			{
				return _selectedIndex;
			}
			set
			{
				// Out-of-range indexes are ignored. Reselecting the current index also returns
				// early, so no event or page update fires for it.
				if (value < 0 || value >= _scalesArray.Length || value == _selectedIndex)
					return;
				_selectedIndex = value;
				RaiseScaleChanged();
				RefreshMenuItems();
				// Dereferences Global.CurrentPage, so a page must be set before the index changes.
				Global.CurrentPage.UpdatePage();
				_customScaleNumeric.Enabled = IsCustomScale;
			}
		}

		/// <summary>
		/// Gets or sets the custom scale value.
		/// </summary>
		public decimal CustomScale
		{
			get
			{
				return _customScaleNumeric.Value;
			}
			set
			{
				_customScaleNumeric.Value = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether it is custom scale.
		/// </summary>
		public bool IsCustomScale
		{
			get
			{
				// The custom entry is always the last array slot.
				return _selectedIndex == (_scalesArray.Length - 1);
			}
		}
		#endregion

		#region Events
		private void RaiseScaleChanged()
		{
			ScaleChanged?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// Occurs when the page scale changed.
		/// </summary>
		public event EventHandler ScaleChanged;
		#endregion

		#region Constructor

		public ImageScaleDropDown()
		{
			// InitializeComponent must run first because it creates the popup that LoadScales
			// fills.
			InitializeComponent();
			LoadScales();
		}
		#endregion

		#region Initialization

		private void InitializeComponent()
		{
			this._scales = new Elegant.Ui.PopupMenu();
			((System.ComponentModel.ISupportInitialize)(this._scales)).BeginInit();
			// 
			// imageScaleDropDown
			// 
			this.Id = "5e5bccbf-50af-4a2f-97d7-9223856051f9";
			this.InformativenessFixedLevel = "Elegant.Ui.RibbonGroupButtonInformativenessLevel:LargeImageWithText";
			this.LargeImages.Images.Add(new Elegant.Ui.ControlImage("Normal", global::BatchPDFPro.Properties.Resources.Scale));
			this.Location = new System.Drawing.Point(218, 50);
			this.Name = "ImageScaleDropDown";
			this.Popup = this._scales;
			this.ScreenTip.Caption = Properties.Resources.ImageScaleDropDown_ImageScale;
			this.ScreenTip.Text = Properties.Resources.ImageScaleDropDown_ImageScaleTip;
			this.Size = new System.Drawing.Size(211, 24);
			this.TabIndex = 5;
			this.Text = Properties.Resources.ImageScaleDropDown_ImageScale;
			// 
			// _scales
			// 
			this._scales.PlacementMode = Elegant.Ui.PopupPlacementMode.Right;
			this._scales.Size = new System.Drawing.Size(100, 100);
			((System.ComponentModel.ISupportInitialize)(this._scales)).EndInit();

		}

		private void LoadScales()
		{
			LoadPredefinedScales();
			// Predefined buttons go in before the custom button and numeric box, which sets the
			// popup's top-to-bottom order. Their click handlers only touch _customScaleNumeric
			// when clicked, by which time it exists.
			LoadCustomScale();
		}

		private void LoadCustomScale()
		{
			int customScaleIndex = _scalesArray.Length - 1;

			ToggleButton customScaleMenuItem = new ToggleButton();
			customScaleMenuItem.Id = Helper.GenerateGuid();
			customScaleMenuItem.Name = "CustomScale";
			customScaleMenuItem.Pressed = false;
			customScaleMenuItem.Text = Properties.Resources.CustomScale;
			customScaleMenuItem.Tag = customScaleIndex;
			customScaleMenuItem.HidePopupOnClickMode = HidePopupMode.DoNotAutoHide;

			// Limits the custom percentage to 1–200, which gives ratios 0.01 to 2. The default of
			// 100 means ratio 1.
			_customScaleNumeric = new NumericUpDown()
			{
				Enabled = false,
				Minimum = 1,
				Maximum = 200,
				Increment = 5,
				DecimalPlaces = 0,
				Value = DefaultCustomScale
			};
			_customScaleNumeric.ValueChanged +=
				(object sender, EventArgs e) =>
					{
						// Rewrites the custom ratio and raises ScaleChanged on every value change,
						// even while a predefined scale is selected. In that case
						// SelectedScaleRatio is unaffected.
						_scalesArray[customScaleIndex] = (float)_customScaleNumeric.Value / 100f;
						RaiseScaleChanged();
					};
			_customScaleNumeric.SizeChanged +=
				(object sender, EventArgs e) =>
					{
						// Restores the indent and width whenever the box's size changes.
						_customScaleNumeric.Left = 32;
						_customScaleNumeric.Width = 100;
					};
			customScaleMenuItem.Click +=
				(object sender, EventArgs e) =>
					{
						customScaleMenuItem.Pressed = true;
						_customScaleNumeric.Enabled = true;
						// Copies the current box value into the slot before selecting, so the
						// ratio is right even if the value never changed. If custom is already
						// selected, the setter returns early and no event fires.
						_scalesArray[customScaleIndex] = (float)_customScaleNumeric.Value / 100f;
						SelectedScaleIndex = customScaleIndex;
					};

			_scales.Items.Add(customScaleMenuItem);
			_scales.Items.Add(_customScaleNumeric);
		}

		private void LoadPredefinedScales()
		{
			for (int i = 0; i < _scalesArray.Length - 1; i++)
			{
				var scale = _scalesArray[i];
				// For example, 0.75 gives "75" followed by the resource's percentage mark.
				string text = ((int)(scale * 100)).ToString() + Properties.Resources.ImageScaleDropDown_PercentageMark;
				ToggleButton menuItem = new ToggleButton
				{
					Id = Helper.GenerateGuid(),
					Name = Name + i.ToString(),
					Pressed = i == _selectedIndex,
					Text = text,
					Tag = i
				};
				menuItem.Click +=
					(object sender, EventArgs e) =>
					{
						SelectedScaleIndex = (int)((ToggleButton)sender).Tag;
						_customScaleNumeric.Enabled = false;
					};
				_scales.Items.Add(menuItem);
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Update pressed state of each menu button.
		/// </summary>
		private void RefreshMenuItems()
		{
			var buttons = _scales.Items.OfType<ToggleButton>();
			foreach (var button in buttons)
			{
				var buttonIndex = (int)button.Tag;
				// Each ToggleButton in the popup must carry an int index in Tag. The numeric box
				// is not a ToggleButton, so it is skipped.
				button.Pressed = buttonIndex == _selectedIndex;
			}
		}
		#endregion
	}
}
