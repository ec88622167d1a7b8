/*
 * Builds the ribbon page for text watermarks and turns its controls into a Text element for the
 * marking actor and the preview. Each read of WaterText gathers font family, size and colours,
 * preferring whatever is hovered over what is selected, so hovering in a list or gallery changes
 * the preview before anything is chosen. RenderPage draws that text with the file title
 * substituted. UpdatePage enables controls by busy state and by whether any text is typed, and the
 * action clip methods store and restore the same settings as XML attributes.
 */
using System;
using System.Drawing;
using System.Xml;
using BatchPDFPro.Actors.Markers;
using BatchPDFPro.FontRelated;
using BatchPDFPro.Layout;
using BatchPDFPro.Utilities;
using BatchPDFPro.Properties;
using Elegant.Ui;
using PdfSharpCore.Drawing;
using ZetaLongPaths;
using Color = System.Drawing.Color;
using Environment = System.Environment;
using TeltaDex;

namespace BatchPDFPro.SellanexRibbonPages
{
	internal class TextWatermarkPage : MarkPage
	{
		private RibbonGroup _textGroup;
		private TextBox _waterString;
		private CheckBox _useBackColor;
		private FontFamilyComboBox _fontFamily;
		private FontSizeComboBox _fontSize;
		private Controls.ColorGallery _fontColor;
		private Controls.ColorGallery _backgroundColor;

		protected override string HelpTip { get { return "You can use \"\\n\" as a line delimiter to specify multiple line watermark and use \"{Title}\" as a placeholder for PDF file title"; } }

		private const string DefaultFontFamily = "Arial";
		private const float DefaultFontSize = 36;

		private const string WaterTextAttr = "WaterText";
		private const string FontFamilyAttr = "FontFamily";
		private const string FontSizeAttr = "FontSize";
		private const string FontColorAttr = "FontColor";
		private const string UseSolidBackColorAttr = "UseSolidBackColor";
		private const string BackColorAttr = "BackColor";

		private Color _hoveredFontColor = Color.Empty;
		private Color _selectedFontColor = Color.Black;
		private Color _hoveredBackColor = Color.Empty;
		private Color _selectedBackColor = Color.White;

		/// <summary>
		/// Falls back from the hovered family to the selected one, then to the item at
		/// SupposedIndex, and finally to a new Arial family when none of these is set.
		/// </summary>
		private FontFamily WatermarkFontFamily
		{
			get
			{
				FontFamily font;
				if (_fontFamily.HoveredItem != null)
				{
					font = (FontFamily)_fontFamily.HoveredItem;
				}
				else
				{
					font = (FontFamily)_fontFamily.SelectedItem;
					if (font == null && _fontFamily.SupposedIndex != -1)
						font = (FontFamily)_fontFamily.Items[_fontFamily.SupposedIndex];
				}

				FontFamily fontFamily = font;
				if (font == null)
				{
					fontFamily = new FontFamily(DefaultFontFamily);
					font = fontFamily;
				}

				return fontFamily;
			}
		}

		private float WatermarkFontSize
		{
			get
			{
				// A hovered size wins over the typed text. If the text does not parse or is not
				// positive, the default size is used.
				if (!float.TryParse(_fontSize.HoveredItem?.ToString() ?? _fontSize.Text, out float size) || size <= 0)
					size = DefaultFontSize;

				return size;
			}
		}

		private Text WaterText
		{
			get
			{
				FontFamily fontFamily = WatermarkFontFamily;
				float fontSize = WatermarkFontSize;

				XFontStyle fontStyle = Helper.GetAvailableFontStyle(fontFamily);
				var options = new XPdfFontOptions(PdfSharpCore.Pdf.PdfFontEncoding.WinAnsi);
				XFont font;
				// If the chosen family cannot produce an XFont, the default family is tried with
				// the same size and style.
				try
				{
					font = new XFont(fontFamily.Name, fontSize, fontStyle, options);
				}
				catch
				{
					font = new XFont(DefaultFontFamily, fontSize, fontStyle, options);
				}

				// The two characters backslash and n typed in the box become real line breaks, so
				// Draft\nCopy renders on two lines; trailing whitespace is dropped first.
				var text = new Text
				{
					String = _waterString.Text.TrimEnd().Replace(@"\n", Environment.NewLine),
					Font = font,
					FontColor = WatermarkFontColor,
					UseBackColor = _useBackColor.Checked,
					BackColor = WatermarkBackColor
				};

				// Text that is empty after trimming becomes a single space rather than an empty
				// string.
				if (string.IsNullOrEmpty(text.String))
					text.String = " ";

				return text;
			}
		}

		protected override MarkOption PageOption => new MarkOption { Element = WaterText, Layout = WatermarkLayout, CanBeParallel = false };

		private XColor WatermarkFontColor
		{
			get
			{
				// Each read first pulls the hovered and selected colours from the gallery, so the
				// result follows the gallery's current state.
				UpdateWatermarkFontColor();

				Color currentColor = _hoveredFontColor == Color.Empty ? _selectedFontColor : _hoveredFontColor;

				// Alpha comes from the layout opacity: 0.5 gives 127.5, which Math.Round turns
				// into 128.
				return XColor.FromArgb((int)Math.Round(WatermarkLayout.Opacity * 255), currentColor.R, currentColor.G, currentColor.B);
			}
		}

		private XColor WatermarkBackColor
		{
			get
			{
				UpdateBackgroundColor();

				Color currentColor;
				if (_useBackColor.Checked)
					currentColor = _hoveredBackColor == Color.Empty ? _selectedBackColor : _hoveredBackColor;
				else
					currentColor = Color.Empty;

				//variable (int)(WatermarkLayout.Opacity * 255) cannot be used due to its integral part is truncated by the cast operator. 
				int alpha = (int)Math.Round(WatermarkLayout.Opacity * 255);

				// With the back colour box unchecked the result is XColor.Empty, whatever colour
				// the gallery holds.
				return _useBackColor.Checked
					? XColor.FromArgb(alpha, currentColor.R, currentColor.G, currentColor.B)
					: XColor.Empty;
			}
		}

		protected bool HasText => !string.IsNullOrEmpty(_waterString.Text);

		/// <summary>
		/// Acting also needs some watermark text, which is why text edits refresh the main window's
		/// act button.
		/// </summary>
		public override bool ReadyToAct => base.ReadyToAct && HasText;

		protected override void NewUpObjects()
		{
			base.NewUpObjects();

			_textGroup = new RibbonGroup();
			_waterString = new TextBox();
			_useBackColor = new CheckBox();
			_fontFamily = new FontFamilyComboBox();
			_fontSize = new FontSizeComboBox();
			_fontColor = new Controls.ColorGallery();
			_backgroundColor = new Controls.ColorGallery();

			// The page uses a text layout gallery, assigned after the base objects are made and
			// then configured in InitializeComponent.
			LayoutGallery = new TextLayoutGallery();
		}

		protected override void InitializeComponent()
		{
			base.InitializeComponent();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_textGroup)).BeginInit();
			_textGroup.SuspendLayout();
			LayoutGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(LayoutGallery)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(LayoutGallery.Popup)).BeginInit();
			SuspendLayout();
			// 
			// _textGroup
			// 
			Controls.Add(_textGroup);
			Controls.Add(LayerGroup);
			Controls.Add(LayoutGroup);
			Controls.Add(PreviewGroup);
			_textGroup.Controls.Add(_waterString);
			_textGroup.Controls.Add(_fontFamily);
			_textGroup.Controls.Add(_fontSize);
			_textGroup.Controls.Add(_fontColor);
			_textGroup.Controls.Add(_backgroundColor);
			_textGroup.Controls.Add(_useBackColor);
			_textGroup.DialogLauncherButtonVisible = false;
			_textGroup.Id = "41142d5a-3a6b-4a47-a1da-72ac769c80d7";
			_textGroup.Location = new System.Drawing.Point(4, 3);
			_textGroup.Name = "_textGroup";
			_textGroup.Size = new System.Drawing.Size(216, 94);
			_textGroup.TabIndex = 0;
			_textGroup.Text = Resources.TextWatermarkPage_Text;
			// 
			// _waterString
			// 
			_waterString.BannerText = Resources.TextWatermarkPage_WatermarkText;
			_waterString.Enabled = false;
			_waterString.Id = "ff4efc4c-5e24-45c5-9ec8-2fb1a3f3319b";
			_waterString.Location = new System.Drawing.Point(4, 2);
			_waterString.Name = "_waterString";
			_waterString.Size = new System.Drawing.Size(80, 80);
			_waterString.TabIndex = 1;
			_waterString.TextEditorWidth = 167;
			_textGroup.SetVerticallyDistributed(_waterString, true);
			// 
			// _fontFamily
			// 
			_fontFamily.DisplayMember = "Name";
			_fontFamily.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			_fontFamily.DropDownHeight = 500;
			_fontFamily.DropDownWidth = 350;
			_fontFamily.DroppedDown = false;
			_fontFamily.FormattingEnabled = false;
			_fontFamily.Id = "c413ac3f-89f2-4cbc-931c-500390089ca7";
			_fontFamily.Location = new System.Drawing.Point(4, 26);
			_fontFamily.Name = FontFamilyAttr;
			_fontFamily.ScreenTip.Caption = Resources.TextWatermarkPage_Font;
			_fontFamily.ScreenTip.Text = Resources.TextWatermarkPage_FontFaceTip;
			_fontFamily.Size = new System.Drawing.Size(129, 24);
			_fontFamily.Sorted = false;
			_fontFamily.TabIndex = 0;
			_fontFamily.Text = DefaultFontFamily;
			_fontFamily.TextEditorWidth = 150;
			_textGroup.SetVerticallyDistributed(_fontFamily, true);
			// 
			// _fontSize
			// 
			_fontSize.BackColor = System.Drawing.SystemColors.Window;
			_fontSize.DrawMode = System.Windows.Forms.DrawMode.Normal;
			_fontSize.DroppedDown = false;
			_fontSize.FormattingEnabled = false;
			_fontSize.Id = "d6d3fe9d-7fbc-4b17-8947-7324b1388fcf";
			_fontSize.Location = new System.Drawing.Point(1, 0);
			_fontSize.Name = "_fontSize";
			_fontSize.ScreenTip.Caption = Resources.TextWatermarkPage_FontSize;
			_fontSize.ScreenTip.Text = Resources.TextWatermarkPage_FontSizeTip;
			_fontSize.Size = new System.Drawing.Size(85, 23);
			_fontSize.Sorted = false;
			_fontSize.TabIndex = 2;
			_fontSize.Text = "36";
			_fontSize.TextEditorWidth = 150;
			_textGroup.SetVerticallyDistributed(_fontSize, true);
			_textGroup.SetFlowBreak(_fontSize, true);
			// 
			// _fontColor
			// 
			_fontColor.Id = "92cca1ce-b1ec-4f2f-8f38-19ed2ee60276";
			_fontColor.InformativenessMinimumLevel = "Elegant.Ui.RibbonGroupButtonInformativenessLevel:LargeImageWithText";
			_fontColor.Location = new System.Drawing.Point(48, 0);
			_fontColor.Name = "_fontColor";
			_fontColor.ScreenTip.Caption = Resources.TextWatermarkPage_FontColor;
			_fontColor.ScreenTip.Text = Resources.TextWatermarkPage_FontColorTip;
			_fontColor.Text = FontColorAttr;
			_fontColor.Size = new System.Drawing.Size(34, 24);
			_fontColor.TabIndex = 5;

			LayoutGroup.Controls.Add(LayoutGallery);
			LayoutGroup.Controls.SetChildIndex(LayoutGallery, 0);
			// 
			// _useBackColor
			// 
			_useBackColor.Checked = false;
			_useBackColor.Id = "514c6b45-d256-40b5-a60a-2b6e047a5be2";
			_useBackColor.Text = "Use back color";
			_useBackColor.Name = "_useBackColor";
			_useBackColor.TabIndex = 1;
			_textGroup.SetVerticallyDistributed(_useBackColor, true);
			// 
			// _backgroundColor
			// 
			_backgroundColor.Id = "92cca1ce-b1ec-4f2f-8f38-19ed2ee60276";
			_backgroundColor.InformativenessMinimumLevel = "Elegant.Ui.RibbonGroupButtonInformativenessLevel:LargeImageWithText";
			_backgroundColor.Location = new System.Drawing.Point(48, 0);
			_backgroundColor.Name = "_backgroundColor";
			_backgroundColor.Text = BackColorAttr;
			_backgroundColor.Size = new System.Drawing.Size(34, 24);
			_backgroundColor.TabIndex = 5;
			// 
			// LayoutGallery
			// 
			LayoutGallery.Id = "6f35ad47-8635-472a-98b2-9b7b2794b6e2";
			LayoutGallery.Location = new System.Drawing.Point(4, 5);
			LayoutGallery.MaximumItemsInRowCount = 3;
			LayoutGallery.MinimumItemsInRowCount = 1;
			LayoutGallery.Name = "TextLayoutGallery";
			LayoutGallery.Popup.PlacementMode = PopupPlacementMode.Bottom;
			LayoutGallery.Popup.Size = new System.Drawing.Size(100, 100);
			LayoutGallery.PopupMinimumItemsInRowCount = 5;
			LayoutGallery.Size = new System.Drawing.Size(19, 66);
			LayoutGallery.TabIndex = 15;
			((System.ComponentModel.ISupportInitialize)(_textGroup)).EndInit();
			_textGroup.ResumeLayout(false);
			_textGroup.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(LayoutGallery.Popup)).EndInit();
			((System.ComponentModel.ISupportInitialize)(LayoutGallery)).EndInit();
			LayoutGroup.ResumeLayout(false);
			LayoutGroup.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		protected override void DoBackgroundLoading()
		{
			base.DoBackgroundLoading();
			TextLayoutGallery.InitializeLayouts();
		}

		protected override void InitializeActor()
		{
			Actor = new TextWatermarker();
		}

		protected override void RenderPage(XGraphics gfx)
		{
			// The placeholder value is the operated file's name without extension, e.g. report.pdf
			// gives report; only the spellings {Title} and {title} are replaced, in each drawn
			// line.
			string fileTitle = ZlpPathHelper.GetFileNameWithoutExtension(OperateItem);
			SharpHelper.AddTextToXGraphics(gfx, WaterText, WatermarkLayout, line => line.Replace("{Title}", fileTitle).Replace("{title}", fileTitle));
			SharpHelper.OptimizeMemoryUsage();
		}

		protected override void InstallEventHandlers()
		{
			base.InstallEventHandlers();
			_fontFamily.SelectedIndexChanged += WatermarkChanged;
			_fontFamily.HoveredItemChanged += WatermarkChanged;
			_fontFamily.SupposedIndexChanged += WatermarkChanged;

			// Text edits also refresh the enabling of the other controls and the act button, since
			// both depend on whether any text exists.
			_waterString.TextChanged += (sender, e) =>
			{
				UpdatePage();
				UpdatePreviewer();
				Global.MainWindow.UpdateActButton();
			};

			_fontSize.TextEditor.TextChanged += WatermarkChanged;
			_fontSize.HoveredItemChanged += WatermarkChanged;

			// The preview refresh runs before the gallery's selected colour is copied into the
			// page's field, but WatermarkFontColor reads the gallery again on each access anyway.
			_fontColor.SelectedColorChanged += (sender, e) =>
			{
				WatermarkChanged(sender, e);
				UpdateWatermarkFontColor();
			};
			_fontColor.HoveredColorChanged += WatermarkChanged;

			_useBackColor.CheckedChanged += WatermarkChanged;
			_backgroundColor.SelectedColorChanged += (sender, e) =>
			{
				WatermarkChanged(sender, e);
				UpdateBackgroundColor();
			};

			_backgroundColor.HoveredColorChanged += WatermarkChanged;
			// This is a second CheckedChanged handler: the first refreshes the preview, and this
			// one enables the background gallery to match the box.
			_useBackColor.CheckedChanged += (sender, e) =>
			{
				_backgroundColor.Enabled = _useBackColor.Checked;
			};
		}

		public override void UpdatePage()
		{
			if (!ComponentsInitialized)
				return;

			// While the main window is busy every control is disabled. Otherwise the text box is
			// enabled, the styling controls only once text exists, and the background gallery also
			// needs the back colour box checked.
			var enabled = !Global.MainWindow.IsBusy;
			Helper.EnableControl(_waterString, enabled);
			Helper.EnableControl(_useBackColor, enabled && HasText);
			Helper.EnableControl(_fontFamily, enabled && HasText);
			Helper.EnableControl(_fontSize, enabled && HasText);
			Helper.EnableControl(_fontColor, enabled && HasText);
			Helper.EnableControl(_backgroundColor, enabled && HasText && _useBackColor.Checked);
			LayoutGroupEnabled = enabled && HasText;

			base.UpdatePage();
		}

		private void ChangeSelectedFontColor(Color color)
		{
			_selectedFontColor = color;

			// I am changing the color here just to make PJL update its private fields, because the property setter of the PJL control does this
			_fontColor.SelectedColor = color;
		}

		private void ChangeSelectedBackColor(Color color)
		{
			_selectedBackColor = color;

			// I am changing the color here just to make PJL update its private fields, because the property setter of the PJL control does this
			_backgroundColor.SelectedColor = color;
		}

		private void UpdateWatermarkFontColor()
		{
			_hoveredFontColor = _fontColor.HoveredColor;
			// An empty selected colour keeps the previous selection, which starts as black.
			if (_fontColor.SelectedColor == Color.Empty) return;
			ChangeSelectedFontColor(_fontColor.SelectedColor);
		}

		private void UpdateBackgroundColor()
		{
			_hoveredBackColor = _backgroundColor.HoveredColor;
			if (_backgroundColor.SelectedColor == Color.Empty) return;
			ChangeSelectedBackColor(_backgroundColor.SelectedColor);
		}

		public override void OnTabPageChanged()
		{
			base.OnTabPageChanged();
			var form = Global.MainWindow;
			// Leaving this page hides the font colour panel and restores the normal minimum window
			// size; showing it applies the minimum size kept for this page.
			if (!ReferenceEquals(Global.CurrentPage, this))
			{
				_fontColor.HideColorPanel();
				form.MinimumSize = Global.MinimumSizeOfMainForm;
			}
			else
				form.MinimumSize = Global.MinimumSizeOfMainFormForTextWatermarkPage;
		}

		public override void ImportActionClip(XmlElement actionClipNode)
		{
			base.ImportActionClip(actionClipNode);
			// Settings are read from the first element named by MarkTag under the clip node.
			var xmlElement = (XmlElement)actionClipNode.GetElementsByTagName(MarkTag)[0];
			_waterString.Text = xmlElement.GetAttribute(WaterTextAttr);
			_fontFamily.Text = xmlElement.GetAttribute(FontFamilyAttr);
			_fontSize.Text = xmlElement.GetAttribute(FontSizeAttr);
			var fontColor = Helper.StringToXColor(xmlElement.GetAttribute(FontColorAttr));
			ChangeSelectedFontColor(fontColor.ToGdiColor());
			// Clips without the back colour attributes make bool.Parse throw on the empty string
			// GetAttribute returns; the catch keeps whatever was set before the failure.
			try
			{
				_useBackColor.Checked = bool.Parse(xmlElement.GetAttribute(UseSolidBackColorAttr));
				var backColor = Helper.StringToXColor(xmlElement.GetAttribute(BackColorAttr));
				ChangeSelectedBackColor(backColor.ToGdiColor());
			}
			// ReSharper disable once EmptyGeneralCatchClause
			catch
			{
				//old action clip format
			}
		}

		public override void ExportActionClip(XmlElement actionClipNode)
		{
			base.ExportActionClip(actionClipNode);
			var xmlElement = actionClipNode.OwnerDocument.CreateElement(MarkTag);
			// Values come from WaterText, so the exported string holds real line breaks instead of
			// \n, empty text is stored as a space, and a font or colour hovered at export time is
			// what gets written.
			Text textInfo = WaterText;
			xmlElement.SetAttribute(WaterTextAttr, textInfo.String);
			xmlElement.SetAttribute(FontFamilyAttr, textInfo.Font.FontFamily.Name);
			// The size is written in the current culture's number format, the same format
			// float.TryParse uses when the imported text is read back.
			xmlElement.SetAttribute(FontSizeAttr, textInfo.Font.Size.ToString());
			xmlElement.SetAttribute(FontColorAttr, Helper.XColorToString(textInfo.FontColor));
			xmlElement.SetAttribute(UseSolidBackColorAttr, _useBackColor.Checked.ToString());
			xmlElement.SetAttribute(BackColorAttr, Helper.XColorToString(textInfo.BackColor));

			actionClipNode.AppendChild(xmlElement);
		}
	}
}
