/*
 * Offers a ribbon drop-down of image scale ratios: four fixed percentages plus a custom entry
 * whose ratio comes from a numeric box holding a percentage. Each menu item is a toggle button
 * whose Tag is its index into the ratio array. Selection therefore flows through
 * SelectedScaleIndex, which raises ScaleChanged, re-syncs the pressed states and asks the current
 * page to update. The last array slot is the custom ratio and is overwritten whenever the numeric
 * value changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using BatchPDFPro.Properties;
using BatchPDFPro.Utilities;
using NumericUpDown = Elegant.Ui.NumericUpDown;
using Elegant.Ui;
using System.Windows.Forms;
using TeltaDex;

namespace BatchPDFPro.SellanexDropDown
{
	internal class ImageScaleDropDown : DropDown
	{
		private PopupMenu _scales;
		/// <summary>
		/// The last slot holds the custom ratio and is rewritten from the numeric box; the other
		/// slots are fixed and become the menu items in order.
		/// </summary>
		private readonly float[] _scalesArray = { 1f, 0.75f, 0.5f, 0.25f, 0.1f, 1f };
		private NumericUpDown _customScaleNumeric;
		private int _selectedIndex;

		public float SelectedScaleRatio => _scalesArray[_selectedIndex];

		public int SelectedScaleIndex
		{
			get { return _selectedIndex; }
			set
			{
				// Out-of-range indexes and reselecting the current index are ignored, so clicking
				// the custom item while it is already selected raises no ScaleChanged from here.
				if (value < 0 || value >= _scalesArray.Length || value == _selectedIndex)
					return;
				_selectedIndex = value;
				RaiseScaleChanged();
				RefreshMenuItems();
				Global.CurrentPage.UpdatePage();

				_customScaleNumeric.Enabled = IsCustomScale;
			}
		}

		public decimal CustomScale
		{
			get { return _customScaleNumeric.Value; }
			set { _customScaleNumeric.Value = value; }
		}

		public static readonly decimal DefaultCustomScale = 100;

		public bool IsCustomScale => _selectedIndex == _scalesArray.Length - 1;

		public event EventHandler ScaleChanged;

		public ImageScaleDropDown()
		{
			InitializeComponent();
			LoadScales();
		}

		private void InitializeComponent()
		{
			_scales = new PopupMenu();
			((ISupportInitialize)(_scales)).BeginInit();
			Id = "5e5bccbf-50af-4a2f-97d7-9223856051f9";
			InformativenessFixedLevel = "Elegant.Ui.RibbonGroupButtonInformativenessLevel:LargeImageWithText";
			LargeImages.Images.Add(new ControlImage("Normal", Resources.Scale));
			Location = new System.Drawing.Point(218, 50);
			Name = "ImageScaleDropDown";
			Popup = _scales;
			ScreenTip.Caption = Resources.ImageScaleDropDown_ImageScale;
			ScreenTip.Text = Resources.ImageScaleDropDown_ImageScaleTip;
			Size = new System.Drawing.Size(211, 24);
			TabIndex = 5;
			Text = Resources.ImageScaleDropDown_ImageScale;
			_scales.PlacementMode = PopupPlacementMode.Bottom;
			_scales.Size = new System.Drawing.Size(100, 100);
			((ISupportInitialize)(_scales)).EndInit();
		}

		private void LoadScales()
		{
			LoadPredefinedScales();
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
				Text = Resources.CustomScale,
				Tag = index,
				HidePopupOnClickMode = HidePopupMode.No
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
			_customScaleNumeric.ValueChanged += (sender, e) =>
			{
				// The box holds a percentage, so a value of 150 becomes a ratio of 1.5; this runs
				// even while a fixed scale is selected.
				_scalesArray[index] = (float)_customScaleNumeric.Value / 100f;
				RaiseScaleChanged();
			};
			_customScaleNumeric.SizeChanged += (sender, e) =>
			{
				_customScaleNumeric.Left = 32;
				_customScaleNumeric.Width = 100;
			};
			customScaleMenuItem.Click += (sender, e) =>
			{
				customScaleMenuItem.Pressed = true;
				_customScaleNumeric.Enabled = true;
				_scalesArray[index] = (float)_customScaleNumeric.Value / 100f;
				SelectedScaleIndex = index;
			};

			_scales.Items.Add(customScaleMenuItem);
			_scales.Items.Add(_customScaleNumeric);
		}

		private void LoadPredefinedScales()
		{
			for (var i = 0; i < _scalesArray.Length - 1; i++)
			{
				// Captions come from the ratio as a whole percentage, e.g. 0.75 gives 75 followed
				// by the percent mark.
				var text = (int)(_scalesArray[i] * 100) + Resources.ImageScaleDropDown_PercentageMark;

				// Only the item matching the current index starts pressed, which is index 0, the
				// 100 percent item, on a new control.
				var menuItem = new ToggleButton
				{
					Id = Helper.GenerateGuid(),
					Name = Name + i,
					Pressed = i == _selectedIndex,
					Text = text,
					Tag = i
				};
				menuItem.Click += (sender, e) =>
				{
					SelectedScaleIndex = (int)((ToggleButton)sender).Tag;
					_customScaleNumeric.Enabled = false;
				};

				_scales.Items.Add(menuItem);
			}
		}

		private void RefreshMenuItems()
		{
			foreach (var item in _scales.Items.OfType<ToggleButton>())
			{
				int tag = (int)item.Tag;
				item.Pressed = tag == _selectedIndex;
			}
		}

		private void RaiseScaleChanged()
		{
			ScaleChanged?.Invoke(this, new EventArgs());
		}
	}
}
