/*
 * Builds a ribbon page that turns the user's certificate, signature, appearance and metadata
 * settings into a SignOption for a PdfSigner actor. NewUpObjects creates the controls,
 * InitializeComponent configures them, and LoadCertificateSubgroup arranges the signature group.
 * InstallEventHandlers links control changes to UpdateSignatureControls, UpdatePage and
 * UpdatePreviewer. Enabling cascades from visible signature to custom appearance, then to a chosen
 * image, then to a custom layout or preview. The chosen image path lives in _customImageFile, and
 * the preview redraws Appearance at SignatureLayout through RenderPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Forms.PagePreview;
using Elegant.Ui;
using Label = Elegant.Ui.Label;
using TextBox = Elegant.Ui.TextBox;
using ZetaLongPaths;
using BatchPDFPro.Properties;

namespace BatchPDFPro
{
	internal class SignPage : CertificatePage<SignOption>
	{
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
			// Adds two conditions to the base readiness: the certificate must be valid, and when
			// custom appearance is checked an image must have been chosen. CustomImageFile returns
			// null while the box is unchecked, so the image test applies only when it is checked.
			get { return base.ReadyToAct && IsSignatureValid && (!CustomAppearance || !String.IsNullOrEmpty(CustomImageFile)); }
		}

		private string Date
		{
			// Uses today's local date with the time dropped, in day, month, four-digit year order;
			// the "/" in a custom format string is replaced by the current culture's date
			// separator.
			get { return DateTime.Today.ToString("dd/MM/yyyy"); }
		}

		private string SignatureName
		{
			get { return _signatureName.Text.Trim(); }
		}
		
		private float FontSize
		{
			get
			{
				const float defaultSize = 14;
				float size;
				// While the user hovers a size in the dropdown, the hovered item is used so the
				// preview follows the hover; otherwise the typed text is used. Text that does not
				// parse, such as "abc", gives 14 even though the box starts at "12".
				if (!float.TryParse(_fontSize.HoveredItem != null ? _fontSize.HoveredItem.ToString() : _fontSize.Text, out size))
				{
					return defaultSize;
				}
				return size;
			}
		}

		private TextAndImage Appearance
		{
			get
			{
				// A new appearance is built on every read: black regular Arial text holding the
				// signature text and the date on separate lines. SignatureImage reloads the image
				// file each time.
				return new TextAndImage
			    {
			        Text = new Text
			        {
			            Font = new XFont("Arial", FontSize, XFontStyle.Regular),
			            FontColor = XColor.FromKnownColor(XKnownColor.Black),
			            String = _signatureText.Text.Trim() + Environment.NewLine + Date,
			        },
			        Interval = 10,
			        Image = SignatureImage,
			    };
			}
		}

		protected override SignOption PageOption
		{
			get
			{
				// The password is written onto the shared default certificate object, so every
				// read of PageOption changes global state before the option is built.
				Global.Certificate.DefaultCertificate.Password = _certificatePassword.Text.Trim();
				var signOption = new SignOption
				{
					Certificate = Global.Certificate.DefaultCertificate,
					SignatureName = SignatureName,
					VisibleSignature = _visibleSignature.Checked,
					Reason = _reason.Text,
					Contact = _contact.Text,
					Location = _location.Text,
					CertifyLevel = (CertifyLevel)_certifyLevel.SelectedItem,
					Metadata = new PdfMetadata()
					{
						Author = _author.Text,
						Title = _title.Text,
						Subject = _subject.Text,
						Keywords = _keywords.Text,
						Creator = _creator.Text,
						Producer = _producer.Text,
					},
					CustomAppearance = CustomAppearance,
					Apperance = Appearance,
					CanBeParallel = false,
					Layout = SignatureLayout,
				};

				return signOption;
			}
		}

		public override bool SelectionSensitive
		{
			get { return true; }
		}

        /// <summary>
        /// Defaults to inch and is kept in step with the unit combo by its SelectedIndexChanged
        /// handler and by the PositionUnit setter.
        /// </summary>
        private PositionUnit _positionUnit = PositionUnit.Inch;

		/// <summary>
		/// Full path of the chosen image, set only by the browse handler and kept even after custom
		/// appearance is unchecked.
		/// </summary>
		private string _customImageFile;

		/// <summary>
		/// Shown in this order, and index 0 ("None") is selected by default in InitializeComponent.
		/// </summary>
		private readonly CertifyLevel[] _certifyLevels = new[]
        {
            new CertifyLevel("None"),
            new CertifyLevel("No Changes Allowed"),
            new CertifyLevel("Form Filling"),
            new CertifyLevel("Form Filling and Annotations"),
        };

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

		private bool CustomAppearance
		{
			get { return _customAppearance.Checked; }
		}

		private string CustomImageFile
		{
			get { return CustomAppearance ? _customImageFile : null; }
			set { _customImageFile = value; }
		}

		private int XPosition
		{
			// The cast truncates the decimal value, so 1.7 becomes 1; the result is 0 whenever
			// custom appearance is off.
			get { return CustomAppearance ? (int) _xPosition.Value : 0; }
		}

		private int YPosition
		{
			get { return CustomAppearance ? (int)_yPosition.Value : 0; }
		}

		private PdfSharp.Drawing.XImage SignatureImage
		{
			// Reads the raw field rather than CustomImageFile, so an image chosen earlier is still
			// returned after custom appearance is unchecked. The file is reopened on each read.
			get { return String.IsNullOrEmpty(_customImageFile) ? null : PdfSharp.Drawing.XImage.FromFile(_customImageFile); }
		}

		public SellanexPosition SignaturePosition
		{
			get
			{
				SellanexPosition position;
				// Unlike XPosition, this keeps the fractional part and ignores the custom
				// appearance box, so 1.5 stays 1.5; the unit is the current _positionUnit.
				position.X = (float)_xPosition.Value;
				position.Y = (float)_yPosition.Value;
				position.Unit = _positionUnit;
				position.Rotation = 0;
				return position;
			}
		}

	    public PositionUnit PositionUnit
	    {
	        get { return _positionUnit; }
	        set
	        {
	            _positionUnit = value;
	            // First throws if no PositionUnitValue entry has this unit.
	            _positionUnitCombo.SelectedItem = PositionUnitValue.Values.First(x => x.PositionUnit == value);
	        }
	    }

		private SellanexLayout SignatureLayout
		{
			get
			{
				// The custom layout is refreshed with the current X/Y first, so choosing it
				// reflects the spin boxes. A hovered gallery item takes priority over the
				// selection so the preview follows the hover. Layer and page are then forced to
				// overlay on the first page.
				_layoutGallery.SetupCustomLayout(SignaturePosition);
				SellanexLayout layout;
				GalleryItem galleryItem = _layoutGallery.HoveredItem as GalleryItem;
				if (galleryItem != null)
				{
					layout = galleryItem.Data as SellanexLayout;
				}
				else
				{
					layout = _layoutGallery.SelectedLayout;
				}
				layout.EmbeddingLayer = MarkEmbeddingLayer.Overlay;
				layout.MarkOnPage = MarkOnPage.FirstPage;
				return layout;
			}
		}

		protected override void InitializeActor()
		{
			Actor = new PdfSigner();
		}

		protected override void LoadCertificateSubgroup()
		{
			// Rebuilds the group from scratch on each call; the add order defines the visual
			// order, and each SetFlowBreak ends a column. Layout is suspended so the many adds
			// trigger a single relayout at the end.
			_signatureGroup.SuspendLayout();
			_signatureGroup.Controls.Clear();
			var controls = _signatureGroup.Controls;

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
			// Controls may not exist yet; touching them before initialization would fail.
			if (!ComponentsInitialized)
			{
				return;
			}

			// While the main window is busy, both groups are disabled and the method returns
			// before base.UpdatePage.
			if (Global.MainWindow.IsBusy)
			{
				_signatureGroup.Enabled = false;
				_metadataGroup.Enabled = false;
				return;
			}
			else
			{
				_signatureGroup.Enabled = true;
				Global.Certificate.Enabled = true;
				// Settings that only make sense with a usable certificate follow IsSignatureValid.
				_certifyLevel.Enabled = IsSignatureValid;
				_visibleSignature.Enabled = IsSignatureValid;
                _reason.Enabled = IsSignatureValid;
				_contact.Enabled = IsSignatureValid;
				_location.Enabled = IsSignatureValid;
				Helper.EnableControl(_metadataGroup, IsSignatureValid);
				UpdateSignatureControls();
			}
			base.UpdatePage();
		}

		private void UpdateSignatureControls()
		{
		    // Each flag narrows the previous one: v means the signature is visible, c adds custom
		    // appearance, i adds a chosen image, p adds a selected custom layout, and s adds a
		    // file selected in the grid. For example, with visible and custom checked but no image
		    // yet, browse, font size and text are enabled, while the gallery, position boxes and
		    // preview stay disabled.
		    bool v = _visibleSignature.Checked;
            _customAppearance.Enabled = v;
		    
		    _signatureName.Enabled = v;

		    bool c = v && CustomAppearance;
            _browseImage.Enabled = c;
            _fontSize.Enabled = c;
            _signatureText.Enabled = c;

            bool i = (c && !String.IsNullOrEmpty(_customImageFile));
			_layoutGallery.Enabled = i;

            bool p = i && _layoutGallery.IsCustomLayoutSelected;
			_xPosition.Enabled = _yPosition.Enabled = _positionUnitCombo.Enabled = p;

            bool s = i && !String.IsNullOrEmpty(Global.Grid.OperateItem);
            _preview.Enabled = s;
		}

		protected override void NewUpObjects()
		{
			// Base objects are created first; InitializeComponent dereferences every field created
			// here, so this must run before it.
			base.NewUpObjects();
			_signatureGroup = new RibbonGroup();
			_certificatePassword = new TextBox();
			_certifyLevel = new ComboBox();
			_signatureName = new TextBox();
			_visibleSignature = new CheckBox();
            _separator2 = new Elegant.Ui.Separator();
			_customAppearance = new CheckBox();
			_imageFile = new TextBox();
			_browseImage = new Button();
			_signatureText = new Elegant.Ui.TextBox();
			_fontSize = new FontSizeComboBox();
			_layoutGallery = new ImageLayoutGallery();
		    _xPosition = new Elegant.Ui.NumericUpDown();
            _yPosition = new Elegant.Ui.NumericUpDown();
			_positionUnitCombo = new ComboBox();
            _verticalPositionDescription = new Label();
            _preview = new Elegant.Ui.ToggleButton();
            _separator = new Elegant.Ui.Separator();
            _reason = new Elegant.Ui.TextBox();
            _contact = new Elegant.Ui.TextBox();
            _location = new Elegant.Ui.TextBox();
            _metadataGroup = new RibbonGroup();
            _author = new Elegant.Ui.TextBox();
            _title = new Elegant.Ui.TextBox();
            _subject = new Elegant.Ui.TextBox();
            _keywords = new Elegant.Ui.TextBox();
            _creator = new Elegant.Ui.TextBox();
            _producer = new Elegant.Ui.TextBox();
        }

        /// <summary>
        /// Configures the controls created by NewUpObjects. The BeginInit and SuspendLayout calls
        /// at the top are paired with EndInit and ResumeLayout at the end. The metadata boxes are
        /// added to their group here, while the signature group's children are added by
        /// LoadCertificateSubgroup. The X/Y decimal bit arrays give an increment of 0.1 (scale 1)
        /// and a range of -65536 to 65536.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            
            ((System.ComponentModel.ISupportInitialize)(this._signatureGroup)).BeginInit();
			this._signatureGroup.SuspendLayout();
			this._metadataGroup.BeginInit();
			this._layoutGallery.BeginInit();
			this._layoutGallery.Popup.BeginInit();
			this._metadataGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // _signatureGroup
            // 
            this.Controls.Add(this._signatureGroup);
            this._signatureGroup.DialogLauncherButtonVisible = false;
            this._signatureGroup.Id = "dcb4639f-70bd-4c4c-869d-35de9e9bffa7";
            this._signatureGroup.Location = new System.Drawing.Point(4, 3);
            this._signatureGroup.Name = "_signatureGroup";
            this._signatureGroup.Size = new System.Drawing.Size(398, 94);
            this._signatureGroup.TabIndex = 13;
            this._signatureGroup.Text = Resources.SignPage_Signature;
            // 
            // _certificatePassword
            // 
            this._certificatePassword.Id = "06715b60-84e9-496c-aef1-3b325b018237";
            this._certificatePassword.BannerText = Resources.SecurityPage_CertificatePassword;
            this._certificatePassword.Location = new System.Drawing.Point(217, 2);
            this._certificatePassword.Name = "_certificatePassword";
            this._certificatePassword.Size = new System.Drawing.Size(176, 24);
            this._certificatePassword.TabIndex = 17;
            this._certificatePassword.TextEditorWidth = 170;
            this._certificatePassword.UseSystemPasswordChar = true;
            // 
            // _certifyLevel
            // 
            this._certifyLevel.BackColor = System.Drawing.SystemColors.Window;
            this._certifyLevel.DrawMode = System.Windows.Forms.DrawMode.Normal;
            this._certifyLevel.DroppedDown = false;
            this._certifyLevel.Editable = false;
            this._certifyLevel.Id = "7aafab1e-3510-4795-989c-ce418b89612a";
            this._certifyLevel.InformativenessMaximumLevel = "Elegant.Ui.ComboBoxInformativenessLevel:ComboBoxWithLabel";
            this._certifyLevel.InformativenessMinimumLevel = "Elegant.Ui.ComboBoxInformativenessLevel:ComboBoxWithLabel";
            this._certifyLevel.Items.AddRange(this._certifyLevels);
            this._certifyLevel.SelectedIndex = 0;
            this._certifyLevel.LabelText = Resources.SignPage_CertifyLevel;
            this._certifyLevel.Location = new System.Drawing.Point(1, 0);
            this._certifyLevel.Name = "_certifyLevel";
            this._certifyLevel.Size = new System.Drawing.Size(130, 23);
            this._certifyLevel.Sorted = false;
            this._certifyLevel.TabIndex = 14;
            this._certifyLevel.TextEditorWidth = 70;
            // 
            // _visibleSignature
            // 
            this._visibleSignature.Checked = true;
            this._visibleSignature.Id = "522dd97f-e4c5-40ff-a0fb-43b9856830e0";
            this._visibleSignature.Location = new System.Drawing.Point(133, 0);
            this._visibleSignature.Name = "_visibleSignature";
            this._visibleSignature.Size = new System.Drawing.Size(61, 23);
            this._visibleSignature.TabIndex = 15;
            this._visibleSignature.Text = Resources.SignPage_MakeSignatureVisible;
            // 
            // _signatureName
            // 
            this._signatureName.Id = "296AB6BB-DBB5-450A-B09E-79BDCEA58914";
            this._signatureName.BannerText = Resources.SignatureFieldName;
            this._signatureName.ScreenTip.Text = Resources.SignatureName_ScreenTip;
            this._signatureName.Location = new System.Drawing.Point(217, 2);
            this._signatureName.Name = "_signatureName";
            this._signatureName.Size = new System.Drawing.Size(176, 24);
            this._signatureName.TabIndex = 17;
            this._signatureName.TextEditorWidth = 170;
            // 
            // _separator
            // 
            this._separator.Id = "5ec14005-e555-4103-8305-32adb1cf1927";
            this._separator.Location = new System.Drawing.Point(219, 7);
            this._separator.Name = "_separator";
            this._separator.Size = new System.Drawing.Size(2, 60);
            this._separator.TabIndex = 20;
            // 
            // _reason
            // 
            this._reason.Id = "34791a82-056a-4c78-b3b8-16333834bf20";
            this._reason.BannerText = Resources.SignPage_Reason;
            this._reason.Location = new System.Drawing.Point(217, 2);
            this._reason.Name = "_reason";
            this._reason.Size = new System.Drawing.Size(176, 24);
            this._reason.TabIndex = 21;
            this._reason.TextEditorWidth = 150;
            // 
            // _contact
            // 
            this._contact.Id = "eeba8fd6-2a22-4379-9453-2f6130eeb355";
            this._contact.BannerText = Resources.SignPage_Contact;
            this._contact.Location = new System.Drawing.Point(217, 26);
            this._contact.Name = "_contact";
            this._contact.Size = new System.Drawing.Size(176, 24);
            this._contact.TabIndex = 22;
            this._contact.TextEditorWidth = 150;
            // 
            // _location
            // 
            this._location.Id = "f5c62ad9-f08a-43b2-ab22-c0d8c4902534";
            this._location.BannerText = Resources.SignPage_Location;
            this._location.Location = new System.Drawing.Point(217, 50);
            this._location.Name = "_location";
            this._location.Size = new System.Drawing.Size(176, 24);
            this._location.TabIndex = 23;
            this._location.TextEditorWidth = 150;
            // 
            // _metadataGroup
            // 
            this.Controls.Add(this._metadataGroup);
			this._metadataGroup.Controls.Add(this._author);
			this._metadataGroup.Controls.Add(this._title);
			this._metadataGroup.Controls.Add(this._subject);
			this._metadataGroup.Controls.Add(this._keywords);
			this._metadataGroup.Controls.Add(this._creator);
			this._metadataGroup.Controls.Add(this._producer);
            this._metadataGroup.DialogLauncherButtonVisible = false;
            this._metadataGroup.Id = "95292097-6216-4d5a-a9cd-7451fa5872f9";
            this._metadataGroup.Location = new System.Drawing.Point(404, 3);
            this._metadataGroup.Name = "_metadataGroup";
            this._metadataGroup.Size = new System.Drawing.Size(363, 94);
            this._metadataGroup.TabIndex = 20;
            this._metadataGroup.Text = Resources.SignPage_Metadata;
            // 
            // _author
            // 
            this._author.Id = "71af2a87-ae24-4355-a163-99cfda721416";
            this._author.BannerText = Resources.SignPage_Author;
            this._author.Location = new System.Drawing.Point(4, 2);
            this._author.Name = "_author";
            this._author.Size = new System.Drawing.Size(176, 24);
            this._author.TabIndex = 21;
            this._author.TextEditorWidth = 150;
            // 
            // _title
            // 
            this._title.Id = "fa524ea8-bfb1-47f6-8548-55b3869ed7e7";
            this._title.BannerText = Resources.SignPage_Title;
            this._title.Location = new System.Drawing.Point(4, 26);
            this._title.Name = "_title";
            this._title.Size = new System.Drawing.Size(176, 24);
            this._title.TabIndex = 22;
            this._title.TextEditorWidth = 150;
            // 
            // _subject
            // 
            this._subject.Id = "2130adca-8c36-4e5c-b9a7-9a01a3b17ce2";
            this._subject.BannerText = Resources.SignPage_Subject;
            this._subject.Location = new System.Drawing.Point(4, 50);
            this._subject.Name = "_subject";
            this._subject.Size = new System.Drawing.Size(176, 24);
            this._subject.TabIndex = 23;
            this._subject.TextEditorWidth = 150;
            // 
            // _keywords
            // 
            this._keywords.Id = "56662e7a-c368-4d3d-8882-1dcbdd7633b0";
            this._keywords.BannerText = Resources.SignPage_Keywords;
            this._keywords.Location = new System.Drawing.Point(182, 2);
            this._keywords.Name = "_keywords";
            this._keywords.Size = new System.Drawing.Size(176, 24);
            this._keywords.TabIndex = 24;
            this._keywords.TextEditorWidth = 150;
            // 
            // _creator
            // 
            this._creator.Id = "728de84e-551b-4907-9a28-372ffff576a9";
            this._creator.BannerText = Resources.SignPage_Creator;
            this._creator.Location = new System.Drawing.Point(182, 26);
            this._creator.Name = "_creator";
            this._creator.Size = new System.Drawing.Size(176, 24);
            this._creator.TabIndex = 25;
            this._creator.TextEditorWidth = 150;
            // 
            // _producer
            // 
            this._producer.Id = "8a53b14d-82b9-4921-882b-885e62adafb7";
            this._producer.BannerText = Resources.SignPage_Producer;
            this._producer.Location = new System.Drawing.Point(182, 50);
            this._producer.Name = "_producer";
            this._producer.Size = new System.Drawing.Size(176, 24);
            this._producer.TabIndex = 26;
            this._producer.TextEditorWidth = 150;
            // _customAppearance
            // 
            this._customAppearance.Checked = false;
            this._customAppearance.Id = "15cf7aa6-7dce-4307-bf12-c155f0208aae";
            this._customAppearance.Location = new System.Drawing.Point(133, 0);
            this._customAppearance.Name = "_useCustomImage";
            this._customAppearance.Size = new System.Drawing.Size(61, 23);
            this._customAppearance.TabIndex = 17;
            this._customAppearance.Text = "Custom appearance";
            //
            // _browseImage
            // 
            this._browseImage.Id = "cde51acf-18fc-461a-99c9-9aeff8c83690";
            this._browseImage.Location = new System.Drawing.Point(133, 0);
            this._browseImage.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] { new ControlImage("Normal", Resources.Image)});
            this._browseImage.InformativenessMaximumLevel = "Elegant.Ui.RibbonGroupButtonInformativenessLevel:SmallImageWithText";
            this._browseImage.InformativenessMinimumLevel = "Elegant.Ui.RibbonGroupButtonInformativenessLevel:SmallImageWithText";
            this._browseImage.Name = "_browseImage";
            this._browseImage.Size = new System.Drawing.Size(61, 23);
            this._browseImage.TabIndex = 18;
            this._browseImage.Text = "Browse images ...";
            //
            // _imageFile
            //
            this._imageFile.Id = "e6f011df-f91a-46f8-9d85-5dba38ee7bd9";
            this._imageFile.Location = new System.Drawing.Point(133, 0);
            this._imageFile.Name = "_imageFile";
            this._imageFile.Size = new System.Drawing.Size(61, 23);
            this._imageFile.TabIndex = 19;
            this._imageFile.ReadOnly = true;
            this._imageFile.BannerText = "None";
            this._imageFile.TextEditorWidth = 120;
            //
            // __signatureText
            //
            this._signatureText.BannerText = "Signature Text";
            this._signatureText.Enabled = false;
            this._signatureText.Id = "ca6aa8f5-9d4a-42b2-aa65-3dcb7a4a6c31";
            this._signatureText.Location = new System.Drawing.Point(4, 2);
            this._signatureText.Name = "WaterString";
            this._signatureText.Size = new System.Drawing.Size(80, 80);
            this._signatureText.TextEditorWidth = 110;
            // 
            // _fontSize
            // 
            this._fontSize.BackColor = System.Drawing.SystemColors.Window;
            this._fontSize.DrawMode = System.Windows.Forms.DrawMode.Normal;
            this._fontSize.DroppedDown = false;
            this._fontSize.FormattingEnabled = false;
            this._fontSize.Id = "2c09a133-4b45-4189-a9d2-19a24c8a58f7";
            this._fontSize.Location = new System.Drawing.Point(1, 0);
            this._fontSize.Name = "FontSize";
            this._fontSize.ScreenTip.Caption = "Font Size";
            this._fontSize.ScreenTip.Text = "Font Size of The Signature Text";
            this._fontSize.Size = new System.Drawing.Size(85, 23);
            this._fontSize.Sorted = false;
            this._fontSize.Text = "12";
            this._fontSize.TextEditorWidth = 93;
            //
            // _layoutGallery
            //
            this._layoutGallery.Id = "de13e596-bc39-40b7-9490-373aa7c77c49";
            this._layoutGallery.Location = new System.Drawing.Point(12, 5);
            this._layoutGallery.Name = "LayoutGallery";
            this._layoutGallery.Popup.PlacementMode = Elegant.Ui.PopupPlacementMode.Above;
            this._layoutGallery.Popup.Size = new System.Drawing.Size(100, 100);
            this._layoutGallery.Size = new System.Drawing.Size(19, 0);
            this._layoutGallery.TabIndex = 20;
            // 
            // _xPosition
            // 
            this._xPosition.Name = "_xPosition";
            this._xPosition.TextEditorWidth = 30;
            this._xPosition.Increment = new Decimal(new int[] { 1, 0, 0, 65536 });
            this._xPosition.DecimalPlaces = 1;
            this._xPosition.Maximum = new decimal(new int[] { 65536, 0, 0, 0 });
            this._xPosition.Minimum = new decimal(new int[] { 65536, 0, 0, -2147483648 });
            this._xPosition.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this._xPosition.LabelText = "X";
            this._xPosition.ScreenTip.Caption = "X Position";
            this._xPosition.ScreenTip.Text = "Horizontal position relative to the left of the page";
            // 
            // _yPosition
            // 
            this._yPosition.Name = "_yPosition";
            this._yPosition.TextEditorWidth = 30;
            this._yPosition.Increment = new Decimal(new int[] { 1, 0, 0, 65536 });
            this._yPosition.DecimalPlaces = 1;
            this._yPosition.Maximum = new decimal(new int[] { 65536, 0, 0, 0 });
            this._yPosition.Minimum = new decimal(new int[] { 65536, 0, 0, -2147483648 });
            this._yPosition.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this._yPosition.LabelText = "Y";
            this._yPosition.ScreenTip.Caption = "Y Position";
            this._yPosition.ScreenTip.Text = "Vertical position relative to the bottom of the page";
			// 
			// PositionUnitCombo
			// 
			this._positionUnitCombo.BackColor = System.Drawing.SystemColors.Window;
			this._positionUnitCombo.DrawMode = System.Windows.Forms.DrawMode.Normal;
			this._positionUnitCombo.DroppedDown = false;
			this._positionUnitCombo.Editable = false;
			this._positionUnitCombo.FormatInfo = null;
			this._positionUnitCombo.FormatString = "";
			this._positionUnitCombo.FormattingEnabled = true;
			this._positionUnitCombo.Id = "797c0063-a8b2-4580-8895-0038ad608f68";
			this._positionUnitCombo.LabelText = "";
			this._positionUnitCombo.Location = new System.Drawing.Point(160, 2);
			this._positionUnitCombo.InformativenessMinimumLevel = "Elegant.Ui.ComboBoxInformativenessLevel:ComboBoxWithLabel";
			this._positionUnitCombo.Name = "PositionUnitCombo";
			this._positionUnitCombo.Size = new System.Drawing.Size(158, 24);
			this._positionUnitCombo.Sorted = false;
			this._positionUnitCombo.Text = Resources.EncryptPage_NotAllowed;
			this._positionUnitCombo.TextEditorWidth = 10;
			this._positionUnitCombo.Items.AddRange(PositionUnitValue.Values);
			this._positionUnitCombo.SelectedIndex = 0;

            // 
            // _horizontalPositionDescription
            // 
            this._verticalPositionDescription.Id = "9d1bbf56-6126-41f4-9c44-b4494ca0f226";
            this._verticalPositionDescription.Location = new System.Drawing.Point(132, 42);
            this._verticalPositionDescription.Name = "_horizontalPositionDescription";
            this._verticalPositionDescription.Size = new System.Drawing.Size(10, 24);
            this._verticalPositionDescription.Text = Resources.WatermarkPage_Inch;
            this._verticalPositionDescription.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            
            // 
            // WatermarkPreview
            // 
            this._preview.Id = Helper.GenerateGuid();
            this._preview.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] { new ControlImage("Normal", Resources.Preview) });
            this._preview.Location = new System.Drawing.Point(0, 0);
            this._preview.Name = "WatermarkPreview";
            this._preview.ScreenTip.Caption = Resources.WatermarkPage_Preview;
            this._preview.ScreenTip.Text = Resources.WatermarkPage_PreviewTip;
            this._preview.Size = new System.Drawing.Size(48, 48);
            this._preview.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] { new ControlImage("Normal", Resources.Preview) });
            this._preview.TabIndex = 0;
            this._preview.Text = "Preview Signature";

            ((System.ComponentModel.ISupportInitialize)(this._signatureGroup)).EndInit();
            this._signatureGroup.ResumeLayout(false);
			this._signatureGroup.PerformLayout();
			this._layoutGallery.Popup.EndInit();
			this._layoutGallery.EndInit();
			this._metadataGroup.EndInit();
			this._metadataGroup.ResumeLayout(false);
			this._metadataGroup.PerformLayout();
            this.ResumeLayout(false);

        }

        protected override void InstallEventHandlers()
        {
            // Visibility only changes which controls are enabled.
            _visibleSignature.CheckedChanged += new EventHandler((object b, EventArgs e) =>
            {
                UpdateSignatureControls();
            });
            
            // UpdatePage also runs so that enabling that depends on ReadyToAct and certificate
            // validity is refreshed.
            _customAppearance.CheckedChanged += new EventHandler((object b, EventArgs e) =>
            {
                UpdateSignatureControls();
                UpdatePage();
            });
            
            _browseImage.Click += new EventHandler((object b, EventArgs e) =>
            {
                // Single selection; only the first returned path is used, so the callback needs at
                // least one item. The full path is stored and only the file name is shown.
                FilesSelectorWrapper.GetFiles(FileFormat.Images.SimpleFilterString, false, delegate(string[] items)
				{
                    string f = items[0];
                    _customImageFile = f;
                    _imageFile.Text = ZlpPathHelper.GetFileNameFromFilePath(f);
                    UpdatePage();
                    UpdatePreviewer();
                });
            });

            // The selection decides IsCustomLayoutSelected, which enables the X/Y boxes, so the
            // page is updated; a hover only redraws the preview.
            _layoutGallery.SelectedItemChanged += new EventHandler<GallerySelectedItemChangedEventArgs>((object sender, GallerySelectedItemChangedEventArgs e) =>
            {
                UpdatePage();
                UpdatePreviewer();
            });
            
            _layoutGallery.HoveredItemChanged += new EventHandler<GalleryHoveredItemChangedEventArgs>((object sender, GalleryHoveredItemChangedEventArgs e) =>
            {
                UpdatePreviewer();
            });
            
            _xPosition.ValueChanged += new EventHandler((object b, EventArgs e) =>
            {
                UpdatePreviewer();
            });
            
            _yPosition.ValueChanged += new EventHandler((object b, EventArgs e) =>
            {
                UpdatePreviewer();
            });
            
			_positionUnitCombo.SelectedIndexChanged += new EventHandler((object b, EventArgs e) =>
            {
				// Changing the unit updates the label, step and decimal places, but the X/Y
				// numbers are not converted, so the same number now means a different unit.
				PositionUnitValue p = (PositionUnitValue)_positionUnitCombo.SelectedItem;
				_positionUnit = p.PositionUnit;
				_verticalPositionDescription.Text = " " + p.PositionUnitString;
				_xPosition.Increment = _yPosition.Increment = p.Increment;
				_xPosition.DecimalPlaces = _yPosition.DecimalPlaces = p.DecimalPlaces;
				UpdatePreviewer();
            });

            _preview.PressedChanged += new EventHandler(PreviewPressedChanged);
            
            _signatureName.TextChanged += new EventHandler((object b, EventArgs e) =>
            {
                UpdatePreviewer();
            });
            
            _signatureText.TextChanged += new EventHandler((object b, EventArgs e) =>
            {
                UpdatePreviewer();
            });
            
            // Both typing a size and hovering one in the list redraw, matching how FontSize
            // chooses between them.
            _fontSize.TextEditor.TextChanged += new EventHandler((object b, EventArgs e) =>
            {
                UpdatePreviewer();
            });
            
            _fontSize.HoveredItemChanged += new EventHandler((object b, EventArgs e) =>
            {
                UpdatePreviewer();
            });
        }

        private void PreviewPressedChanged(object sender, EventArgs e)
		{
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
			// The previewer's current page informer is reused when it already shows the grid's
			// selected file; otherwise one is taken from the cache or created. An invalid file
			// shows an error with {file} replaced by the file name and releases the toggle.
			string file = Global.Grid.OperateItem;
            Previewer previewer = Global.MainWindow.Previewer;

            if (previewer.PageInformer == null || previewer.PageInformer.Path != file)
            {
                PdfPageInformer pageInformer = null;
                if (PdfPageInformer.PdfPageInformerCache.ContainsKey(file))
                {
                    pageInformer = PdfPageInformer.PdfPageInformerCache[file];
                }
                else
                {
                    pageInformer = new PdfPageInformer(file);
                }
                if (!pageInformer.IsValid)
                {
                    string msg = Resources.UnableToOpenFile;
                    string name = ZlpPathHelper.GetFileNameFromFilePath(file);
                    msg = msg.Replace("{file}", name);
                    Global.MainWindow.ShowError(msg);

                    _preview.Pressed = false;
                    return;
                }
                previewer.PageInformer = pageInformer;
            }

			// The page number is locked, and RenderEvent makes the previewer draw the signature
			// through RenderPage.
			previewer.AllowChangePageNo = false;
			previewer.Show();
			previewer.BringToFront();
			previewer.RenderEvent = RenderPage;
			Global.MainWindow.UpdateRibbon();
		}

		private void RenderPage(XGraphics gfx)
		{
            // Reads Appearance and SignatureLayout fresh on each render, so the drawing reflects
            // the current control values and any hovered item.
            SharpHelper.AddTextAndImageToXGraphics(gfx, Appearance, SignatureLayout);
		}

        private void UpdatePreviewer()
        {
            // Redraws only when the toggle is pressed and the previewer is showing.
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
    }
}
