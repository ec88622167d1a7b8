/*
 * Builds a ribbon page that collects certificate, visibility, appearance, placement and metadata
 * settings, turns them into a SignOption and sets a PdfSigner as the page's actor. UpdatePage and
 * UpdateSignatureControls enable controls in a cascade: visible signature, then custom appearance,
 * then a chosen image, then the custom layout. Appearance and SignatureLayout are read both when
 * PageOption is built and when the previewer calls RenderPage, so the preview draws from the same
 * values that go into the option. Most control events only ask the previewer to redraw, and the
 * redraw happens only while the preview toggle is pressed and the previewer is visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BatchPDFPro.Actors;
using BatchPDFPro.FontRelated;
using BatchPDFPro.Layout;
using BatchPDFPro.Previewer;
using BatchPDFPro.Properties;
using BatchPDFPro.Utilities;
using Elegant.Ui;
using Control = Elegant.Ui.Control;
using TextBox = Elegant.Ui.TextBox;
using ComboBox = Elegant.Ui.ComboBox;
using CheckBox = Elegant.Ui.CheckBox;
using Button = Elegant.Ui.Button;
using Label = Elegant.Ui.Label;
using NumericUpDown = Elegant.Ui.NumericUpDown;
using Convert = System.Convert;
using File = System.IO.File;
using Path = System.IO.Path;
using ZetaLongPaths;
using CertifyLevel = BatchPDFPro.Utilities.CertifyLevel;
using FontStyle = System.Drawing.FontStyle;
using TeltaDex;

namespace BatchPDFPro.SellanexRibbonPages
{
	/// <summary>
	/// Signature page.
	/// </summary>
	internal class SignPage : CertificatePage<SignOption>
	{
		private const int MetadataTextBoxWidth = 150;
		private const float DefaultFontSize = 12;
		/// <summary>
		/// The editor width follows the box width (150 - 26 = 124), so the reason, contact,
		/// location and metadata boxes all change together.
		/// </summary>
		private const int MetadataTextBoxEditorWidth = MetadataTextBoxWidth - 26;

		/// <summary>
		/// Kept in step with the unit combo by its SelectedIndexChanged handler and by the
		/// PositionUnit setter; SignaturePosition reads it.
		/// </summary>
		private PositionUnit _positionUnit = PositionUnit.Inch;

		/// <summary>
		/// The order sets the combo's item order, and index 0, "None", is selected at
		/// initialization.
		/// </summary>
		private readonly CertifyLevel[] _certifyLevels =
		{
			new CertifyLevel("None"), new CertifyLevel("No Changes Allowed"), new CertifyLevel("Form Filling"),
			new CertifyLevel("Form Filling and Annotations")
		};

		/// <summary>
		/// Holds the full path for loading the image, while _imageFile shows only the file name; it
		/// is not cleared when custom appearance is turned off.
		/// </summary>
		private string _customImageFile;

		private RibbonGroup _signatureGroup;
		private TextBox _certificatePassword;
		private ComboBox _certifyLevel;
		private CheckBox _visibleSignature;
		private TextBox _signatureName;
		private Separator _separator;
		private TextBox _reason;
		private TextBox _contact;
		private TextBox _location;
		private RibbonGroup _metadataGroup;
		private TextBox _author;
		private TextBox _title;
		private TextBox _subject;
		private TextBox _keywords;
		private TextBox _creator;
		private TextBox _producer;
		private Separator _separator2;
		private CheckBox _customAppearance;
		private Button _browseImage;
		private TextBox _imageFile;
		private TextBox _signatureText;
		private FontSizeComboBox _fontSize;
		private ImageLayoutGallery _layoutGallery;
		private NumericUpDown _xPosition;
		private NumericUpDown _yPosition;
		private ComboBox _positionUnitCombo;
		private Label _verticalPositionDescription;
		private ToggleButton _preview;

		protected override string HelpTip
		{
			get { return Resources.CertificateTip; }
		}

		public override string ActionName
		{
			get { return Resources.SignPage_ActionName; }
		}

		public override bool ReadyToAct
		{
			// With custom appearance checked, an image must also have been chosen; with it
			// unchecked, no image is needed.
			get { return base.ReadyToAct && IsSignatureValid && (!CustomAppearance || !string.IsNullOrEmpty(CustomImageFile)); }
		}

		private string Date
		{
			get
			{
				// In a .NET custom format the "/" is the current culture's date separator, so a
				// culture that uses "." gives "dd.MM.yyyy"; the date is appended on a new line
				// under the signature text.
				return DateTime.Today.ToString("dd/MM/yyyy");
			}
		}
		
		private string SignatureName
		{
			get
			{
				return _signatureName.Text.Trim();
			}
		}

		private float FontSize
		{
			get
			{
				float fontSize;
				// The hovered size wins over the typed text, so browsing the dropdown shows each
				// size in the preview. A text that does not parse or is not positive gives the
				// default size, and parsing uses the current culture.
				if (!float.TryParse(_fontSize.HoveredItem?.ToString() ?? _fontSize.Text, out fontSize) || fontSize <= 0)
					fontSize = DefaultFontSize;
				return fontSize;
			}
		}

		private TextAndImage Appearance
		{
			get
			{
				// A new object is built on each read, so each preview render also reloads the
				// image file through SignatureImage.
				return new TextAndImage
				{
					Text = new Text
					{
						Font = new PdfSharpCore.Drawing.XFont("Arial", FontSize, PdfSharpCore.Drawing.XFontStyle.Regular),
						FontColor = PdfSharpCore.Drawing.XColor.FromKnownColor(PdfSharpCore.Drawing.XKnownColor.Black),
						String = _signatureText.Text.Trim() + Environment.NewLine + Date
					},
					Interval = 10,
					Image = SignatureImage
				};
			}
		}

		protected override SignOption PageOption
		{
			get
			{
				// Reading this property writes the trimmed password into the shared default
				// certificate, so leading and trailing spaces are dropped before the certificate
				// is handed on.
				Global.Certificate.DefaultCertificate.Password = _certificatePassword.Text.Trim();
				// The cast receives one of the _certifyLevels entries, because the combo is not
				// editable and index 0 is selected at initialization.
				return new SignOption
				{
					Certificate = Global.Certificate.DefaultCertificate,
					SignatureName = SignatureName,
					VisibleSignature = _visibleSignature.Checked,
					Reason = _reason.Text,
					Contact = _contact.Text,
					Location = _location.Text,
					CertifyLevel = (Utilities.CertifyLevel)_certifyLevel.SelectedItem,
					Metadata = new PdfMetadata { Author = _author.Text, Title = _title.Text, Subject = _subject.Text, Keywords = _keywords.Text, Creator = _creator.Text, Producer = _producer.Text },
					CustomAppearance = CustomAppearance,
					Apperance = Appearance,
					CanBeParallel = false,
					Layout = SignatureLayout
				};
			}
		}

		public override bool SelectionSensitive
		{
			get { return true; }
		}

		protected override void InitializeActor()
		{
			Actor = new PdfSigner();
		}

		protected override void LoadCertificateSubgroup()
		{
			// The group is cleared and rebuilt in order; a flow break ends a row after the certify
			// level, signature name, font size and Y position controls, so the Controls order is
			// the visual order.
			_signatureGroup.SuspendLayout();
			_signatureGroup.Controls.Clear();

			Control.ControlCollection controls = _signatureGroup.Controls;
			// The shared Global.Certificate control is placed in this group each time it is
			// rebuilt.
			controls.Add(Global.Certificate);
			controls.Add(_certificatePassword);
			controls.Add(_certifyLevel);
			_signatureGroup.SetVerticallyDistributed(_certificatePassword, true);
			_signatureGroup.SetVerticallyDistributed(_certifyLevel, true);
			_signatureGroup.SetFlowBreak(_certifyLevel, true);
			
			controls.Add(_visibleSignature);
			_signatureGroup.SetVerticallyDistributed(_visibleSignature, true);
			controls.Add(_signatureName);
			_signatureGroup.SetVerticallyDistributed(_signatureName, true);
			_signatureGroup.SetFlowBreak(_signatureName, true);

			controls.Add(_separator2);
			controls.Add(_customAppearance);
			controls.Add(_browseImage);
			controls.Add(_imageFile);
			controls.Add(_signatureText);
			_signatureGroup.SetVerticallyDistributed(_signatureText, true);
			controls.Add(_fontSize);
			_signatureGroup.SetVerticallyDistributed(_fontSize, true);
			_signatureGroup.SetFlowBreak(_fontSize, true);

			controls.Add(_layoutGallery);
			controls.Add(_xPosition);
			controls.Add(_yPosition);
			_signatureGroup.SetVerticallyDistributed(_xPosition, true);
			_signatureGroup.SetVerticallyDistributed(_yPosition, true);
			_signatureGroup.SetFlowBreak(_yPosition, true);

			controls.Add(_positionUnitCombo);
			controls.Add(_verticalPositionDescription);
			_signatureGroup.SetVerticallyDistributed(_positionUnitCombo, true);
			_signatureGroup.SetVerticallyDistributed(_verticalPositionDescription, true);
			controls.Add(_preview);

			controls.Add(_separator);
			controls.Add(_reason);
			controls.Add(_contact);
			controls.Add(_location);

			_signatureGroup.ResumeLayout(true);
		}

		public override void UpdatePage()
		{
			if (!ComponentsInitialized)
			{
				return;
			}
			// While the main window is busy, both groups are disabled and base.UpdatePage is
			// skipped.
			if (Global.MainWindow.IsBusy)
			{
				_signatureGroup.Enabled = false;
				_metadataGroup.Enabled = false;
				return;
			}

			_signatureGroup.Enabled = true;
			Global.Certificate.Enabled = true;
			// The signature name and appearance controls are not set from IsSignatureValid here;
			// UpdateSignatureControls sets them from the checkboxes alone.
			_certifyLevel.Enabled = IsSignatureValid;
			_visibleSignature.Enabled = IsSignatureValid;
			_reason.Enabled = IsSignatureValid;
			_contact.Enabled = IsSignatureValid;
			_location.Enabled = IsSignatureValid;
			
			Helper.EnableControl(_metadataGroup, IsSignatureValid);

			UpdateSignatureControls();

			base.UpdatePage();
		}

		/// <summary>
		/// Each level requires the one before it; for example, with visible and custom checked but
		/// no image, browse, font size and text are enabled while the gallery, positions and
		/// preview stay disabled.
		/// </summary>
		private void UpdateSignatureControls()
		{
			bool visible = _visibleSignature.Checked;
			_customAppearance.Enabled = visible;
			_signatureName.Enabled = visible;

			bool custom = visible && CustomAppearance;
			_browseImage.Enabled = custom;
			_fontSize.Enabled = custom;
			_signatureText.Enabled = custom;

			bool hasImage = custom && !string.IsNullOrEmpty(_customImageFile);
			_layoutGallery.Enabled = hasImage;

			bool customLayoutSelected = hasImage && _layoutGallery.IsCustomLayoutSelected;
			// X, Y and unit are editable only when the gallery's custom layout is selected,
			// because only that layout takes its position from these fields.
			_xPosition.Enabled = _yPosition.Enabled = _positionUnitCombo.Enabled = customLayoutSelected;

			// A preview also needs a grid item to open as the page to draw on.
			_preview.Enabled = hasImage && !string.IsNullOrEmpty(Global.Grid.OperateItem);
		}

		protected override void NewUpObjects()
		{
			base.NewUpObjects();

			_signatureGroup = new RibbonGroup();
			_certificatePassword = new TextBox();
			_certifyLevel = new ComboBox();
			_signatureName = new TextBox();
			_visibleSignature = new CheckBox();
			_separator2 = new Separator();
			_customAppearance = new CheckBox();
			_imageFile = new TextBox();
			_browseImage = new Button();
			_signatureText = new TextBox();
			_fontSize = new FontSizeComboBox();
			_layoutGallery = new ImageLayoutGallery();
			_xPosition = new NumericUpDown();
			_yPosition = new NumericUpDown();
			_positionUnitCombo = new ComboBox();
			_verticalPositionDescription = new Label();
			_preview = new ToggleButton();

			_separator = new Separator();
			_reason = new TextBox();
			_contact = new TextBox();
			_location = new TextBox();

			_metadataGroup = new RibbonGroup();
			_author = new TextBox();
			_title = new TextBox();
			_subject = new TextBox();
			_keywords = new TextBox();
			_creator = new TextBox();
			_producer = new TextBox();
		}

		/// <summary>
		/// Many signature controls are only configured here and are added to _signatureGroup in
		/// LoadCertificateSubgroup, while the metadata boxes are added directly. The X and Y
		/// decimal bit arrays give a step of 0.1 with one decimal place and a range of -65536 to
		/// 65536; a unit change later replaces the step and decimal places.
		/// </summary>
		protected override void InitializeComponent()
		{
			base.InitializeComponent();

			((ISupportInitialize)(_signatureGroup)).BeginInit();
			_signatureGroup.SuspendLayout();
			((ISupportInitialize)(_metadataGroup)).BeginInit();
			((ISupportInitialize)(_layoutGallery)).BeginInit();
			((ISupportInitialize)(_layoutGallery.Popup)).BeginInit();
			_metadataGroup.SuspendLayout();
			SuspendLayout();

			// RibbonGroup 
			Controls.Add(_signatureGroup);
			_signatureGroup.DialogLauncherButtonVisible = false;
			_signatureGroup.Id = "dcb4639f-70bd-4c4c-869d-35de9e9bffa7";
			_signatureGroup.Location = new Point(4, 3);
			_signatureGroup.Name = "_signatureGroup";
			_signatureGroup.Size = new Size(398, 94);
			_signatureGroup.TabIndex = 13;
			_signatureGroup.Text = Resources.SignPage_Signature;

			// TextBox
			_certificatePassword.Id = "06715b60-84e9-496c-aef1-3b325b018237";
			_certificatePassword.BannerText = Resources.SecurityPage_CertificatePassword;
			_certificatePassword.Location = new Point(217, 2);
			_certificatePassword.Name = "_certificatePassword";
			_certificatePassword.Size = new Size(176, 24);
			_certificatePassword.TabIndex = 17;
			_certificatePassword.TextEditorWidth = 200;
			_certificatePassword.UseSystemPasswordChar = true;

			// CertifyLevel ComboBox
			_certifyLevel.BackColor = SystemColors.Window;
			_certifyLevel.DrawMode = DrawMode.Normal;
			_certifyLevel.DroppedDown = false;
			_certifyLevel.Editable = false;
			_certifyLevel.Id = "7aafab1e-3510-4795-989c-ce418b89612a";
			_certifyLevel.InformativenessMaximumLevel = "Elegant.Ui.ComboBoxInformativenessLevel:ComboBoxWithLabel";
			_certifyLevel.InformativenessMinimumLevel = "Elegant.Ui.ComboBoxInformativenessLevel:ComboBoxWithLabel";
			_certifyLevel.Items.AddRange(_certifyLevels);
			_certifyLevel.SelectedIndex = 0;
			_certifyLevel.LabelText = Resources.SignPage_CertifyLevel;
			_certifyLevel.Location = new Point(1, 0);
			_certifyLevel.Name = "_certifyLevel";
			_certifyLevel.Size = new Size(130, 23);
			_certifyLevel.Sorted = false;
			_certifyLevel.TabIndex = 14;
			_certifyLevel.TextEditorWidth = 70;

			// VisibleSignature CheckBox
			_visibleSignature.Checked = true;
			_visibleSignature.Id = "522dd97f-e4c5-40ff-a0fb-43b9856830e0";
			_visibleSignature.Location = new Point(133, 0);
			_visibleSignature.Name = "_visibleSignature";
			_visibleSignature.Size = new Size(61, 23);
			_visibleSignature.TabIndex = 15;
			_visibleSignature.Text = Resources.SignPage_MakeSignatureVisible;

			// SignatureName
			_signatureName.Id = "296AB6BB-DBB5-450A-B09E-79BDCEA58914";
			_signatureName.BannerText = Resources.SignatureName;
			_signatureName.ScreenTip.Text = Resources.SignatureName_ScreenTip;
			_signatureName.Location = new Point(217, 2);
			_signatureName.Name = "_signatureName";
			_signatureName.Size = new Size(176, 24);
			_signatureName.TabIndex = 17;
			_signatureName.TextEditorWidth = 200;

			// CustomAppearance
			_customAppearance.Checked = false;
			_customAppearance.Id = "15cf7aa6-7dce-4307-bf12-c155f0208aae";
			_customAppearance.Location = new Point(133, 0);
			_customAppearance.Name = "_useCustomImage";
			_customAppearance.Size = new Size(61, 23);
			_customAppearance.TabIndex = 17;
			_customAppearance.Text = "Custom appearance";
			
			// Browse Image Button
			_browseImage.Id = "cde51acf-18fc-461a-99c9-9aeff8c83690";
			_browseImage.Location = new Point(133, 0);
			_browseImage.SmallImages.Images.AddRange(new[] { new ControlImage("Normal", Resources.Image) });
			_browseImage.InformativenessMaximumLevel = "Elegant.Ui.RibbonGroupButtonInformativenessLevel:SmallImageWithText";
			_browseImage.InformativenessMinimumLevel = "Elegant.Ui.RibbonGroupButtonInformativenessLevel:SmallImageWithText";
			_browseImage.Name = "_browseImage";
			_browseImage.Size = new Size(61, 23);
			_browseImage.TabIndex = 18;
			_browseImage.Text = "Browse images ...";

			// ImageFile
			_imageFile.Id = "e6f011df-f91a-46f8-9d85-5dba38ee7bd9";
			_imageFile.Location = new Point(133, 0);
			_imageFile.Name = "_imageFile";
			_imageFile.Size = new Size(61, 23);
			_imageFile.TabIndex = 19;
			_imageFile.ReadOnly = true;
			_imageFile.BannerText = "None";
			_imageFile.TextEditorWidth = 120;
			
			// SignatureText
			_signatureText.BannerText = "Signature Text";
			_signatureText.Enabled = false;
			_signatureText.Id = "ca6aa8f5-9d4a-42b2-aa65-3dcb7a4a6c31";
			_signatureText.Location = new Point(4, 2);
			_signatureText.Name = "WaterString";
			_signatureText.Size = new Size(80, 80);
			_signatureText.TextEditorWidth = 110;

			// FontSize ComboBox
			_fontSize.BackColor = SystemColors.Window;
			_fontSize.DrawMode = DrawMode.Normal;
			_fontSize.DroppedDown = false;
			_fontSize.FormattingEnabled = false;
			_fontSize.Id = "2c09a133-4b45-4189-a9d2-19a24c8a58f7";
			_fontSize.Location = new Point(1, 0);
			_fontSize.Name = "FontSize";
			_fontSize.ScreenTip.Caption = "Font Size";
			_fontSize.ScreenTip.Text = "Font Size of The Signature Text";
			_fontSize.Size = new Size(85, 23);
			_fontSize.Sorted = false;
			_fontSize.Text = "12";
			_fontSize.TextEditorWidth = 93;
			
			// ImageLayoutGallery
			_layoutGallery.Id = "de13e596-bc39-40b7-9490-373aa7c77c49";
			_layoutGallery.Location = new Point(12, 5);
			_layoutGallery.Name = "LayoutGallery";
			_layoutGallery.Popup.PlacementMode = PopupPlacementMode.BottomLeft;
			_layoutGallery.Popup.Size = new Size(100, 100);
			_layoutGallery.Size = new Size(19, 0);

			// XPosition
			_xPosition.Name = "_xPosition";
			_xPosition.TextEditorWidth = 30;
			_xPosition.Increment = new decimal(new[] { 1, 0, 0, 65536 });
			_xPosition.DecimalPlaces = 1;
			_xPosition.Maximum = new decimal(new[] { 65536, 0, 0, 0 });
			_xPosition.Minimum = new decimal(new[] { 65536, 0, 0, System.Int32.MinValue });
			_xPosition.Value = decimal.Zero;
			_xPosition.LabelText = "X";
			_xPosition.ScreenTip.Caption = "X Position";
			_xPosition.ScreenTip.Text = "Horizontal position relative to the left of the page";
			_xPosition.TextEditorWidth = 36;

			// YPosition
			_yPosition.Name = "_yPosition";
			_yPosition.TextEditorWidth = 30;
			_yPosition.Increment = new decimal(new[] { 1, 0, 0, 65536 });
			_yPosition.DecimalPlaces = 1;
			_yPosition.Maximum = new decimal(new[] { 65536, 0, 0, 0 });
			_yPosition.Minimum = new decimal(new[] { 65536, 0, 0, System.Int32.MinValue });
			_yPosition.Value = decimal.Zero;
			_yPosition.LabelText = "Y";
			_yPosition.ScreenTip.Caption = "Y Position";
			_yPosition.ScreenTip.Text = "Vertical position relative to the bottom of the page";
			_yPosition.TextEditorWidth = 36;

			// PositionUnitCombo
			_positionUnitCombo.BackColor = SystemColors.Window;
			_positionUnitCombo.DrawMode = DrawMode.Normal;
			_positionUnitCombo.DroppedDown = false;
			_positionUnitCombo.Editable = false;
			_positionUnitCombo.FormatInfo = null;
			_positionUnitCombo.FormatString = string.Empty;
			_positionUnitCombo.FormattingEnabled = true;
			_positionUnitCombo.Id = "797c0063-a8b2-4580-8895-0038ad608f68";
			_positionUnitCombo.LabelText = string.Empty;
			_positionUnitCombo.Location = new Point(160, 2);
			_positionUnitCombo.InformativenessMinimumLevel = "Elegant.Ui.ComboBoxInformativenessLevel:ComboBoxWithLabel";
			_positionUnitCombo.Name = "PositionUnitCombo";
			_positionUnitCombo.Size = new Size(158, 38);
			_positionUnitCombo.Sorted = false;
			_positionUnitCombo.Text = Resources.EncryptPage_NotAllowed;
			_positionUnitCombo.TextEditorWidth = 36;
			_positionUnitCombo.Items.AddRange(PositionUnitValue.Values);
			_positionUnitCombo.SelectedIndex = 0;

			// VerticalPositionDescription
			_verticalPositionDescription.Id = "9d1bbf56-6126-41f4-9c44-b4494ca0f226";
			_verticalPositionDescription.Location = new Point(132, 42);
			_verticalPositionDescription.Name = "_horizontalPositionDescription";
			_verticalPositionDescription.Size = new Size(10, 24);
			_verticalPositionDescription.Text = Resources.WatermarkPage_Inch;
			_verticalPositionDescription.TextAlignment = ContentAlignment.MiddleCenter;

			// WatermarkPreview
			_preview.Id = BatchPDFPro.Utilities.Helper.GenerateGuid();
			_preview.LargeImages.Images.AddRange(new[] { new ControlImage("Normal", Resources.Preview) });
			_preview.Location = new Point(0, 0);
			_preview.Name = "WatermarkPreview";
			_preview.ScreenTip.Caption = Resources.WatermarkPage_Preview;
			_preview.ScreenTip.Text = Resources.WatermarkPage_PreviewTip;
			_preview.Size = new Size(48, 48);
			_preview.SmallImages.Images.AddRange(new[] { new ControlImage("Normal", Resources.Preview) });
			_preview.TabIndex = 0;
			_preview.Text = "Preview Signature";
			
			// _separator
			_separator.Id = "5ec14005-e555-4103-8305-32adb1cf1927";
			_separator.Location = new Point(219, 7);
			_separator.Name = "_separator";
			_separator.Size = new Size(2, 60);
			_separator.TabIndex = 20;
			
			// Reason
			_reason.Id = "34791a82-056a-4c78-b3b8-16333834bf20";
			_reason.BannerText = Resources.SignPage_Reason;
			_reason.Location = new Point(217, 2);
			_reason.Name = "_reason";
			_reason.Size = new Size(MetadataTextBoxWidth, 24);
			_reason.TabIndex = 21;
			_reason.TextEditorWidth = MetadataTextBoxEditorWidth;

			// Contact
			_contact.Id = "eeba8fd6-2a22-4379-9453-2f6130eeb355";
			_contact.BannerText = Resources.SignPage_Contact;
			_contact.Location = new Point(217, 26);
			_contact.Name = "_contact";
			_contact.Size = new Size(MetadataTextBoxWidth, 24);
			_contact.TabIndex = 22;
			_contact.TextEditorWidth = MetadataTextBoxEditorWidth;

			// Location
			_location.Id = "f5c62ad9-f08a-43b2-ab22-c0d8c4902534";
			_location.BannerText = Resources.SignPage_Location;
			_location.Location = new Point(217, 50);
			_location.Name = "_location";
			_location.Size = new Size(MetadataTextBoxWidth, 24);
			_location.TabIndex = 23;
			_location.TextEditorWidth = MetadataTextBoxEditorWidth;

			// RibbonGroup 
			Controls.Add(_metadataGroup);
			_metadataGroup.Controls.Add(_author);
			_metadataGroup.Controls.Add(_title);
			_metadataGroup.Controls.Add(_subject);
			_metadataGroup.Controls.Add(_keywords);
			_metadataGroup.Controls.Add(_creator);
			_metadataGroup.Controls.Add(_producer);
			_metadataGroup.DialogLauncherButtonVisible = false;
			_metadataGroup.Id = "95292097-6216-4d5a-a9cd-7451fa5872f9";
			_metadataGroup.Location = new Point(404, 3);
			_metadataGroup.Name = "_metadataGroup";
			_metadataGroup.Size = new Size(363, 94);
			_metadataGroup.TabIndex = 20;
			_metadataGroup.Text = Resources.SignPage_Metadata;

			// Author
			_author.Id = "71af2a87-ae24-4355-a163-99cfda721416";
			_author.BannerText = Resources.SignPage_Author;
			_author.Location = new Point(4, 2);
			_author.Name = "_author";
			_author.Size = new Size(MetadataTextBoxWidth, 24);
			_author.TabIndex = 21;
			_author.TextEditorWidth = MetadataTextBoxEditorWidth;

			// Title
			_title.Id = "fa524ea8-bfb1-47f6-8548-55b3869ed7e7";
			_title.BannerText = Resources.SignPage_Title;
			_title.Location = new Point(4, 26);
			_title.Name = "_title";
			_title.Size = new Size(MetadataTextBoxWidth, 24);
			_title.TabIndex = 22;
			_title.TextEditorWidth = MetadataTextBoxEditorWidth;

			// Subject
			_subject.Id = "2130adca-8c36-4e5c-b9a7-9a01a3b17ce2";
			_subject.BannerText = Resources.SignPage_Subject;
			_subject.Location = new Point(4, 50);
			_subject.Name = "_subject";
			_subject.Size = new Size(MetadataTextBoxWidth, 24);
			_subject.TabIndex = 23;
			_subject.TextEditorWidth = MetadataTextBoxEditorWidth;

			// Keywords
			_keywords.Id = "56662e7a-c368-4d3d-8882-1dcbdd7633b0";
			_keywords.BannerText = Resources.SignPage_Keywords;
			_keywords.Location = new Point(182, 2);
			_keywords.Name = "_keywords";
			_keywords.Size = new Size(MetadataTextBoxWidth, 24);
			_keywords.TabIndex = 24;
			_keywords.TextEditorWidth = MetadataTextBoxEditorWidth;

			// Creator
			_creator.Id = "728de84e-551b-4907-9a28-372ffff576a9";
			_creator.BannerText = Resources.SignPage_Creator;
			_creator.Location = new Point(182, 26);
			_creator.Name = "_creator";
			_creator.Size = new Size(MetadataTextBoxWidth, 24);
			_creator.TabIndex = 25;
			_creator.TextEditorWidth = MetadataTextBoxEditorWidth;

			// Producer
			_producer.Id = "8a53b14d-82b9-4921-882b-885e62adafb7";
			_producer.BannerText = Resources.SignPage_Producer;
			_producer.Location = new Point(182, 50);
			_producer.Name = "_producer";
			_producer.Size = new Size(MetadataTextBoxWidth, 24);
			_producer.TabIndex = 26;
			_producer.TextEditorWidth = MetadataTextBoxEditorWidth;
			
			((ISupportInitialize)(_signatureGroup)).EndInit();
			_signatureGroup.ResumeLayout(false);
			_signatureGroup.PerformLayout();
			((ISupportInitialize)(_layoutGallery.Popup)).EndInit();
			((ISupportInitialize)(_layoutGallery)).EndInit();
			((ISupportInitialize)(_metadataGroup)).EndInit();
			_metadataGroup.ResumeLayout(false);
			_metadataGroup.PerformLayout();
			ResumeLayout(false);
		}

		protected override void InstallEventHandlers()
		{
			_visibleSignature.CheckedChanged += (b, e) => UpdateSignatureControls();
			// Custom appearance also calls UpdatePage, because ReadyToAct depends on it.
			_customAppearance.CheckedChanged += (b, e) =>
			{
				UpdateSignatureControls();
				UpdatePage();
			};

			_browseImage.Click += (b, e) =>
			{
				FilesSelectorWrapper.GetFiles(FileFormat.Images.SimpleFilterString, false, items =>
				{
					// Only the first returned path is used.
					string file = items[0];
					_customImageFile = file;
					_imageFile.Text = ZlpPathHelper.GetFileNameFromFilePath(file);
					// UpdatePage runs first, so the gallery and preview enablement reflect the new
					// image before the redraw.
					UpdatePage();
					UpdatePreviewer();

				});
			};
			_layoutGallery.SelectedItemChanged += (sender, e) =>
			{
				UpdatePage();
				UpdatePreviewer();
			};
			// Hovering only redraws; SignatureLayout prefers the hovered item, so the preview
			// shows a layout before it is selected.
			_layoutGallery.HoveredItemChanged += (sender, e) =>
			{
				UpdatePreviewer();
			};
			_xPosition.ValueChanged += (b, e) => UpdatePreviewer();
			_yPosition.ValueChanged += (b, e) => UpdatePreviewer();
			// Only the step, decimal places and label change; the numbers stay as they are, so 1.0
			// in one unit is read as 1.0 in the new unit.
			_positionUnitCombo.SelectedIndexChanged += (b, e) =>
			{
				PositionUnitValue item = (PositionUnitValue)_positionUnitCombo.SelectedItem;
				_positionUnit = item.PositionUnit;
				_verticalPositionDescription.Text = " " + item.PositionUnitString;
				
				_xPosition.Increment = _yPosition.Increment = item.Increment;
				_xPosition.DecimalPlaces = _yPosition.DecimalPlaces = item.DecimalPlaces;

				UpdatePreviewer();
			};
			_preview.PressedChanged += PreviewPressedChanged;
			_signatureName.TextChanged += (b, e) => UpdatePreviewer();
			_signatureText.TextChanged += (b, e) => UpdatePreviewer();
			_fontSize.TextEditor.TextChanged += (b, e) => UpdatePreviewer();
			_fontSize.HoveredItemChanged += (b, e) => UpdatePreviewer();
			// The toggle follows the previewer's visibility, so hiding the previewer elsewhere
			// also unpresses the toggle.
			Global.MainWindow.Previewer.VisibleChanged += (sender, e) => _preview.Pressed = Global.MainWindow.Previewer.Visible;
		}

		private PdfSharpCore.Drawing.XImage SignatureImage
		{
			get
			{
				// The image is null when no file has been chosen, so the appearance then carries
				// text only.
				return string.IsNullOrEmpty(_customImageFile) ? null : PdfSharpCore.Drawing.XImage.FromFile(_customImageFile);
			}
		}
		
		public SellanexPosition SignaturePosition
		{
			get
			{
				SellanexPosition position;
				// The decimal values are narrowed to float, and rotation is always 0.
				position.X = (float)_xPosition.Value;
				position.Y = (float)_yPosition.Value;
				position.Unit = _positionUnit;
				position.Rotation = 0;
				return position;
			}
		}

		public PositionUnit PositionUnit
		{
			get
			{
				return _positionUnit;
			}
			set
			{
				_positionUnit = value;
				// First throws InvalidOperationException if no PositionUnitValue matches. Setting
				// the item also refreshes the step and label through the combo's handler when the
				// index changes.
				_positionUnitCombo.SelectedItem = PositionUnitValue.Values.First(x => x.PositionUnit == value);
			}
		}

		private SellanexLayout SignatureLayout
		{
			get
			{
				// The current X/Y values are pushed into the gallery's custom layout before it is
				// read, so that layout reflects the spin boxes.
				_layoutGallery.SetupCustomLayout(SignaturePosition);
				SellanexLayout textLayout;
				GalleryItem hoveredItem = _layoutGallery.HoveredItem as GalleryItem;
				if (hoveredItem != null)
				{
					textLayout = hoveredItem.Data as SellanexLayout;
				}
				else
				{
					textLayout = _layoutGallery.SelectedLayout;
				}
				// Whichever layout is chosen, it is set to overlay on the first page only.
				textLayout.EmbeddingLayer = MarkEmbeddingLayer.Overlay;
				textLayout.MarkOnPage = MarkOnPage.FirstPage;
				return textLayout;
			}
		}

		private void PreviewPressedChanged(object sender, EventArgs e)
		{
			// The previewer is shared, so toggles are ignored unless this page is the current one.
			if (Global.CurrentPage != this)
			{
				return;
			}

			if (_preview.Pressed)
			{
				ShowPreviewer();
			}
			else
			{
				HidePreviewer();
			}
		}

		private void ShowPreviewer()
		{
			string filePath = Global.Grid.OperateItem;
			Previewer.Previewer previewer = Global.MainWindow.Previewer;

			// An informer is reused when it already shows the same path; otherwise one is taken
			// from the cache or created, and a new one is not added to the cache here.
			if (previewer.PageInformer == null || previewer.PageInformer.Path != filePath)
			{
				var newInformer = PdfPageInformer.PdfPageInformerCache.ContainsKey(filePath) ?
					PdfPageInformer.PdfPageInformerCache[filePath] :
					new PdfPageInformer(filePath);
				// For a file that cannot be read, the error names the file by replacing "{file}",
				// and the toggle is released.
				if (!newInformer.IsValid)
				{
					var text = Resources.UnableToOpenFile;
					string fileName = ZlpPathHelper.GetFileNameFromFilePath(filePath);
					text = text.Replace("{file}", fileName);
					Global.MainWindow.ShowError(text);
					_preview.Pressed = false;
					return;
				}
				
				previewer.PageInformer = newInformer;
			}
			// The page number is locked, and RenderEvent makes the previewer call RenderPage to
			// draw the signature.
			previewer.AllowChangePageNo = false;

			previewer.Show();
			previewer.BringToFront();
			previewer.RenderEvent = RenderPage;

			Global.MainWindow.UpdateRibbon();
		}

		private void RenderPage(PdfSharpCore.Drawing.XGraphics gfx)
		{
			// Each call reads the current Appearance and SignatureLayout, so the preview follows
			// every control change.
			SharpHelper.AddTextAndImageToXGraphics(gfx, Appearance, SignatureLayout);
		}
		private void UpdatePreviewer()
		{
			if (_preview.Pressed && Global.MainWindow.Previewer.Visible)
			{
				Global.MainWindow.Previewer.UpdatePreviewer();
			}
		}

		private static void HidePreviewer()
		{
			Global.MainWindow.Previewer.Hide();
			Global.MainWindow.UpdateRibbon();
		}

		private bool CustomAppearance
		{
			get
			{
				return _customAppearance.Checked;
			}
		}

		private string CustomImageFile
		{
			// Returns null while custom appearance is off, even if an image was chosen earlier.
			get { return CustomAppearance ? _customImageFile : null; }
		}

		private int XPosition
		{
			// The value is truncated to int, for example 2.7 gives 2, and it is 0 when custom
			// appearance is off.
			get { return CustomAppearance ? (int)_xPosition.Value : 0; }
		}

		private int YPosition
		{
			get { return CustomAppearance ? (int)_yPosition.Value : 0; }
		}
	}
}
