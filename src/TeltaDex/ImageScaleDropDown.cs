/*
 * Ribbon drop-down that picks an image scale ratio from a popup of toggle buttons built from
 * _scalesArray, whose last slot holds a custom ratio fed by a percent numeric box. Clicks on any
 * item go through SelectedScaleIndex, which raises ScaleChanged, re-syncs the pressed states,
 * updates the current page and enables the numeric box only for the custom slot. Editing the
 * numeric box rewrites the custom slot and raises ScaleChanged on its own.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Elegant.Ui;

namespace TeltaDex
{
	internal class ImageScaleDropDown : DropDown
	{
		private PopupMenu _scales;
		private NumericUpDown _customScaleNumeric;
		private int _selectedIndex;

		/// <summary>
		/// The last element is the custom slot, overwritten with the numeric value divided by 100;
		/// all earlier elements are the predefined choices, and index 0 (ratio 1) starts selected.
		/// </summary>
		private readonly float[] _scalesArray = new[] { 1f, 0.75f, 0.5f, 0.25f, 0.1f, 1.0f };

		public float SelectedScaleRatio
		{
			get { return _scalesArray[_selectedIndex]; }
		}

		public int SelectedScaleIndex
		{
			get { return _selectedIndex; }
			set
			{
				// Out-of-range or unchanged indices return early with no event, so clicking the
				// already selected item raises nothing here.
				if (value < 0 || value >= _scalesArray.Length || value == _selectedIndex) return;
			
				_selectedIndex = value;
				RaiseScaleChanged();

				RefreshMenuItems();
				Global.CurrentPage.UpdatePage();
				// _customScaleNumeric is created during construction, so it exists before any
				// click can reach this setter.
				_customScaleNumeric.Enabled = IsCustomScale;
			}
		}

		public decimal CustomScale
		{
			get { return _customScaleNumeric.Value; }
			set { _customScaleNumeric.Value = value; }
		}

		public bool IsCustomScale
		{
			// With six entries the custom slot is index 5.
			get { return _selectedIndex == _scalesArray.Length - 1; }
		}

		public static readonly decimal DefaultCustomScale = 100;

		#region Scale Changed Event

		private void RaiseScaleChanged()
		{
			if (ScaleChanged != null)
				ScaleChanged(this, new EventArgs());
		}

		public event EventHandler ScaleChanged;

		#endregion

		public ImageScaleDropDown()
		{
			InitializeComponent();
			LoadScales();
		}

		private void InitializeComponent()
		{
			_scales = new PopupMenu();
			((System.ComponentModel.ISupportInitialize) (_scales)).BeginInit();
			// 
			// ImageScaleDropDown
			// 
			Id = "5e5bccbf-50af-4a2f-97d7-9223856051f9";
			InformativenessFixedLevel = "Elegant.Ui.RibbonGroupButtonInformativenessLevel:LargeImageWithText";
			LargeImages.Images.Add(new ControlImage("Normal", Properties.Resources.Scale));
			Location = new System.Drawing.Point(218, 50);
			Name = "ImageScaleDropDown";
			Popup = _scales;
			ScreenTip.Caption = Properties.Resources.ImageScaleDropDown_ImageScale;
			ScreenTip.Text = Properties.Resources.ImageScaleDropDown_ImageScaleTip;
			Size = new System.Drawing.Size(211, 24);
			TabIndex = 5;
			Text = Properties.Resources.ImageScaleDropDown_ImageScale;
			// 
			// _scales
			// 
			_scales.PlacementMode = Elegant.Ui.PopupPlacementMode.BottomCenter;
			_scales.Size = new System.Drawing.Size(100, 100);
			((System.ComponentModel.ISupportInitialize) (_scales)).EndInit();
		}

		private void LoadScales()
		{
			LoadPredefinedScales();
			// Predefined items are added first, so the custom toggle and its numeric box end up at
			// the bottom of the popup.
			LoadCustomScale();

		}

		private void LoadCustomScale()
		{
			var index = _scalesArray.Length - 1;

			var customScaleMenuItem = new ToggleButton
			                          {
			                          	Id = Helper.GenerateGuid(),
			                          	Name = "CustomScale",
			                          	Pressed = false,
			                          	Text = Properties.Resources.CustomScale,
			                          	Tag = index,
			                          	HidePopupOnClickMode = HidePopupMode.DoNotHide
			                          };

			_customScaleNumeric = new NumericUpDown
			                      {
			                      	Enabled = false,
			                      	Minimum = 1,
			                      	Maximum = 200,
			                      	Increment = 5,
			                      	DecimalPlaces = 0,
			                      	Value = DefaultCustomScale
			                      };
			// For example, value 75 stores 0.75. ScaleChanged fires on every value change,
			// whichever index is selected.
			_customScaleNumeric.ValueChanged += (o, e) => { _scalesArray[index] = (float)_customScaleNumeric.Value/100f; RaiseScaleChanged(); };
			// Pins the box to a fixed offset and width inside the popup whenever its size changes.
			_customScaleNumeric.SizeChanged += (o, e) => { _customScaleNumeric.Left = 32; _customScaleNumeric.Width = 100; };

			customScaleMenuItem.Click += (s, e) =>
			                             {
                                             customScaleMenuItem.Pressed = true;
			                             	_customScaleNumeric.Enabled = true;
			                             	// Syncs the slot with the box before the selection
			                             	// raises ScaleChanged.
			                             	_scalesArray[index] = (float)_customScaleNumeric.Value/100f;
			                             	SelectedScaleIndex = index;
			                             };

			_scales.Items.Add(customScaleMenuItem);
			_scales.Items.Add(_customScaleNumeric);
		}

		private void LoadPredefinedScales()
		{
			for (var i = 0; i < _scalesArray.Length - 1; i++)
			{
				var scale = _scalesArray[i];
				// The cast truncates: 0.75 becomes 75, followed by the percent-mark resource.
				var text = ((int)(scale*100)) + Properties.Resources.ImageScaleDropDown_PercentageMark;
                var scaleMenuItem = new ToggleButton
				{
					Id = Helper.GenerateGuid(),
					Name = Name + i,
					Pressed = i == _selectedIndex,
					Text = text,
					Tag = i,
				};

				scaleMenuItem.Click += (sender, e) =>
				                       {
				                       	// Tag holds the button's array index.
				                       	SelectedScaleIndex = (int) ((ToggleButton) sender).Tag;
				                       	_customScaleNumeric.Enabled = false;
				                       };
				_scales.Items.Add(scaleMenuItem);
			}
		}

		private void RefreshMenuItems()
		{
			// OfType skips the numeric box. The custom toggle's Tag is the last index, so it is
			// unpressed again whenever a predefined index is chosen.
			var items = _scales.Items.OfType<ToggleButton>();

			foreach (var item in items)
			{
				var index = (int)item.Tag;
				item.Pressed = index == _selectedIndex;
			}
		}
	}
}
