/*
 * Builds the ribbon page that collects PDF signing settings and turns them into a SignOption for a
 * PdfSigner actor. NewUpObjects creates the controls, InitializeComponent configures them, and
 * LoadCertificateSubgroup rebuilds the signature group around the shared Global.Certificate
 * control. InstallEventHandlers ties the checkboxes and the image browse button to
 * UpdateSignatureControls and UpdatePage, so the enabled states and ReadyToAct follow user input.
 * PageOption reads the controls each time it is accessed. ExportActionClip and ImportActionClip
 * store and restore the signature and metadata fields as attributes of a "Sign" element.
 */
namespace TeltaDex
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Xml;

    using Elegant.Ui;

    using TeltaDex.Properties;

    using ZetaLongPaths;

    /// <summary>
    /// A CertificatePage specialised for signing, whose page option type is SignOption.
    /// </summary>
    internal class SignPage : CertificatePage<SignOption>
    {
        #region Constructors

        public SignPage()
        {
        }

        #endregion

        #region Public Properties

        protected override string HelpTip
        {
            get
            {
                return Resources.CertificateTip;
            }
        }

        public override string ActionName
        {
            get
            {
                return Resources.SignPage_ActionName;
            }
        }

        public override bool ReadyToAct
        {
            get
            {
                // Beyond the base checks, a valid signature is required, and ticking custom
                // appearance also requires a chosen image. For example, if custom appearance is
                // ticked before any image is browsed, CustomImageFile returns null and the page is
                // not ready.
                return base.ReadyToAct && IsSignatureValid && (!CustomAppearance || (!String.IsNullOrEmpty(CustomImageFile)));
            }
        }

        #endregion

        #region Protected Properties

        protected override SignOption PageOption
        {
            get
            {
                // Reading PageOption has a side effect: it writes the trimmed password into the
                // shared default certificate. ExportActionClip reads PageOption, so it does this
                // as well.
                Global.Certificate.DefaultCertificate.Password = _certificatePassword.Text.Trim();

                // Only the signature name and password are trimmed; reason, contact, location and
                // metadata are passed as typed. CustomImageFile, XPosition and YPosition already
                // fall back to null and 50 when custom appearance is off.
                var result = new SignOption
                             {
                                 Certificate = Global.Certificate.DefaultCertificate,
                                 SignatureName = _signatureName.Text.Trim(),
                                 VisibleSignature = _visibleSignature.Checked,
                                 Reason = _reason.Text,
                                 Contact = _contact.Text,
                                 Location = _location.Text,
                                 CertifyLevel = (CertifyLevel)_certifyLevel.SelectedItem,
                                 Metadata = new PdfMetadata
                                            {
                                                Author = _author.Text,
                                                Title = _title.Text,
                                                Subject = _subject.Text,
                                                Keywords = _keywords.Text,
                                                Creator = _creator.Text,
                                                Producer = _producer.Text
                                            },
                                 CustomAppearance = CustomAppearance,
                                 CustomImageFile = CustomImageFile,
                                 XPosition = XPosition,
                                 YPosition = YPosition,
                                 CanBeParallel = false
                             };

                return result;
            }
        }

        /// <summary>
        /// Lets this page take part in action clip export and import, handled by the overrides
        /// below.
        /// </summary>
        public override bool ActionClipEnabled
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Protected Methods

        protected override void InitializeActor()
        {
            // Signing is carried out by a PdfSigner.
            Actor = new PdfSigner();
        }

        protected override void LoadCertificateSubgroup()
        {
            // The group is cleared and refilled in a fixed order, because insertion order decides
            // the layout. Flow breaks after the certify level and the signature name start new
            // columns. Global.Certificate is a shared control, and adding it here moves it into
            // this group.
            _signatureGroup.SuspendLayout();

            _signatureGroup.Controls.Clear();
            ControlCollection controls = _signatureGroup.Controls;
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
            controls.Add(_xPosition);
            controls.Add(_yPosition);
            _signatureGroup.SetVerticallyDistributed(_xPosition, true);
            _signatureGroup.SetVerticallyDistributed(_yPosition, true);
            controls.Add(_separator);
            controls.Add(_reason);
            controls.Add(_contact);
            controls.Add(_location);

            // Layout is suspended for the whole rebuild and resumed with a layout pass, so it is
            // computed once rather than after every add.
            _signatureGroup.ResumeLayout(true);
        }

        public override void UpdatePage()
        {
            // Called before the controls exist, this does nothing.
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
            // Signing details and metadata are editable only once IsSignatureValid holds.
            _certifyLevel.Enabled = IsSignatureValid;
            _visibleSignature.Enabled = IsSignatureValid;
            _reason.Enabled = IsSignatureValid;
            _contact.Enabled = IsSignatureValid;
            _location.Enabled = IsSignatureValid;
            Helper.EnableControl(_metadataGroup, IsSignatureValid);

            // Applied after the checks above, this overrides the enabled state of the appearance
            // controls according to the two checkboxes.
            UpdateSignatureControls();

            base.UpdatePage();
        }

        /// <summary>
        /// Enforces a chain of dependencies: the custom appearance box and the signature name need
        /// a visible signature, and the image button and X/Y positions need both a visible
        /// signature and custom appearance.
        /// </summary>
        private void UpdateSignatureControls()
        {
            _customAppearance.Enabled = _visibleSignature.Checked;
            _signatureName.Enabled = _visibleSignature.Checked;
            _browseImage.Enabled = _visibleSignature.Checked && CustomAppearance;
            _xPosition.Enabled = _visibleSignature.Checked && CustomAppearance;
            _yPosition.Enabled = _visibleSignature.Checked && CustomAppearance;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Must run before InitializeComponent, which configures these instances; the base objects
        /// are created first.
        /// </summary>
        protected override void NewUpObjects()
        {
            base.NewUpObjects();

            _signatureGroup = new RibbonGroup();
            _certificatePassword = new TextBox();
            _certifyLevel = new ComboBox();
            _signatureName = new TextBox();
            _visibleSignature = new CheckBox();
            _customAppearance = new CheckBox();
            _imageFile = new TextBox();
            _browseImage = new Button();
            _xPosition = new NumericUpDown();
            _yPosition = new NumericUpDown();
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

        // accessory members
        private Separator _separator2 = new Separator();

        /// <summary>
        /// Sets up the controls designer-style. The position spinners default to 50, matching the
        /// fallback in XPosition and YPosition. The positions and _separator2 are placed only by
        /// LoadCertificateSubgroup.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();

            // 
            // signatureGroup
            // 
            ((ISupportInitialize)(_signatureGroup)).BeginInit();
            _signatureGroup.SuspendLayout();
            ((ISupportInitialize)(_metadataGroup)).BeginInit();
            _metadataGroup.SuspendLayout();

            SuspendLayout();

            Controls.Add(_signatureGroup);
            _signatureGroup.Controls.Add(_certificatePassword);
            _signatureGroup.Controls.Add(_certifyLevel);
            _signatureGroup.Controls.Add(_visibleSignature);
            _signatureGroup.Controls.Add(_signatureName);
            _signatureGroup.Controls.Add(_separator);
            _signatureGroup.Controls.Add(_reason);
            _signatureGroup.Controls.Add(_contact);
            _signatureGroup.Controls.Add(_location);
            _signatureGroup.Controls.Add(_customAppearance);
            _signatureGroup.Controls.Add(_browseImage);
            _signatureGroup.Controls.Add(_imageFile);
            _signatureGroup.DialogLauncherButtonVisible = false;
            _signatureGroup.Id = "dcb4639f-70bd-4c4c-869d-35de9e9bffa7";
            _signatureGroup.Location = new Point(4, 3);
            _signatureGroup.Name = "_signatureGroup";
            _signatureGroup.Size = new Size(398, 94);
            _signatureGroup.TabIndex = 13;
            _signatureGroup.Text = Resources.SignPage_Signature;
            // 
            // certificatePassword
            // 
            _certificatePassword.Id = "06715b60-84e9-496c-aef1-3b325b018237";
            _certificatePassword.BannerText = Resources.SecurityPage_CertificatePassword;
            _certificatePassword.Location = new Point(217, 2);
            _certificatePassword.Name = "_certificatePassword";
            _certificatePassword.Size = new Size(176, 24);
            _certificatePassword.TabIndex = 17;
            _certificatePassword.TextEditorWidth = 170;
            _certificatePassword.UseSystemPasswordChar = true;
            // 
            // certifyLevel
            // 
            _certifyLevel.BackColor = SystemColors.Window;
            _certifyLevel.DrawMode = System.Windows.Forms.DrawMode.Normal;
            _certifyLevel.DroppedDown = false;
            _certifyLevel.Editable = false;
            _certifyLevel.Id = "7aafab1e-3510-4795-989c-ce418b89612a";
            _certifyLevel.InformativenessMaximumLevel =
                "Elegant.Ui.ComboBoxInformativenessLevel:ComboBoxWithLabel";
            _certifyLevel.InformativenessMinimumLevel =
                "Elegant.Ui.ComboBoxInformativenessLevel:ComboBoxWithLabel";
            _certifyLevel.Items.AddRange(_certifyLevels);
            _certifyLevel.SelectedIndex = 0;
            _certifyLevel.LabelText = Resources.SignPage_CertifyLevel;
            _certifyLevel.Location = new Point(1, 0);
            _certifyLevel.Name = "_certifyLevel";
            _certifyLevel.Size = new Size(130, 23);
            _certifyLevel.Sorted = false;
            _certifyLevel.TabIndex = 14;
            _certifyLevel.TextEditorWidth = 70;
            // 
            // visibleSignature
            // 
            _visibleSignature.Checked = true;
            _visibleSignature.Id = "522dd97f-e4c5-40ff-a0fb-43b9856830e0";
            _visibleSignature.Location = new Point(133, 0);
            _visibleSignature.Name = "_visibleSignature";
            _visibleSignature.Size = new Size(61, 23);
            _visibleSignature.TabIndex = 15;
            _visibleSignature.Text = Resources.SignPage_MakeSignatureVisible;
            // 
            // signatureName
            // 
            _signatureName.Id = "296AB6BB-DBB5-450A-B09E-79BDCEA58914";
            _signatureName.BannerText = Resources.SignatureFieldName;
            _signatureName.ScreenTip.Text = Resources.SignatureName_ScreenTip;
            _signatureName.Location = new Point(217, 2);
            _signatureName.Name = "_signatureName";
            _signatureName.Size = new Size(176, 24);
            _signatureName.TabIndex = 17;
            _signatureName.TextEditorWidth = 170;
            // 
            // useCustomImage
            // 
            _customAppearance.Checked = false;
            _customAppearance.Id = "15cf7aa6-7dce-4307-bf12-c155f0208aae";
            _customAppearance.Location = new Point(133, 0);
            _customAppearance.Name = "_useCustomImage";
            _customAppearance.Size = new Size(61, 23);
            _customAppearance.TabIndex = 17;
            _customAppearance.Text = @"Custom appearance";
            // 
            // browseImage
            // 
            _browseImage.Id = "cde51acf-18fc-461a-99c9-9aeff8c83690";
            _browseImage.Location = new Point(133, 0);
            _browseImage.SmallImages.Images.AddRange(new[] { new ControlImage("Normal", Resources.Image) });
            _browseImage.InformativenessMaximumLevel = "Elegant.Ui.RibbonGroupButtonInformativenessLevel:SmallImageWithText";
            _browseImage.InformativenessMinimumLevel = "Elegant.Ui.RibbonGroupButtonInformativenessLevel:SmallImageWithText";
            _browseImage.Name = "_browseImage";
            _browseImage.Size = new Size(61, 23);
            _browseImage.TabIndex = 18;
            _browseImage.Text = @"Browse images ...";
            // 
            // imageFile
            // 
            _imageFile.Id = "e6f011df-f91a-46f8-9d85-5dba38ee7bd9";
            _imageFile.Location = new Point(133, 0);
            _imageFile.Name = "_imageFile";
            _imageFile.Size = new Size(61, 23);
            _imageFile.TabIndex = 19;
            _imageFile.ReadOnly = true;
            _imageFile.BannerText = @"None";
            _imageFile.TextEditorWidth = 120;
            // 
            // xPosition
            // 
            _xPosition.Name = "_xPosition";
            _xPosition.TextEditorWidth = 30;
            _xPosition.Increment = 10;
            _xPosition.DecimalPlaces = 0;
            _xPosition.Value = 50;
            _xPosition.LabelText = @"X Position (pt)";
            _xPosition.ScreenTip.Caption = @"X Position";
            _xPosition.ScreenTip.Text = @"Horizontal position relative to the left of the page";
            // 
            // yPosition
            // 
            _yPosition.Name = "_yPosition";
            _yPosition.TextEditorWidth = 30;
            _yPosition.Increment = 10;
            _yPosition.DecimalPlaces = 0;
            _yPosition.Value = 50;
            _yPosition.LabelText = @"Y Position (pt)";
            _yPosition.ScreenTip.Caption = @"Y Position";
            _yPosition.ScreenTip.Text = @"Vertical position relative to the bottom of the page";
            // 
            // separator
            // 
            _separator.Id = "5ec14005-e555-4103-8305-32adb1cf1927";
            _separator.Location = new Point(219, 7);
            _separator.Name = "_separator";
            _separator.Size = new Size(2, 60);
            _separator.TabIndex = 20;
            // 
            // reason
            // 
            _reason.Id = "34791a82-056a-4c78-b3b8-16333834bf20";
            _reason.BannerText = Resources.SignPage_Reason;
            _reason.Location = new Point(217, 2);
            _reason.Name = "_reason";
            _reason.Size = new Size(176, 24);
            _reason.TabIndex = 21;
            _reason.TextEditorWidth = 150;
            // 
            // contact
            // 
            _contact.Id = "eeba8fd6-2a22-4379-9453-2f6130eeb355";
            _contact.BannerText = Resources.SignPage_Contact;
            _contact.Location = new Point(217, 26);
            _contact.Name = "_contact";
            _contact.Size = new Size(176, 24);
            _contact.TabIndex = 22;
            _contact.TextEditorWidth = 150;
            // 
            // location
            // 
            _location.Id = "f5c62ad9-f08a-43b2-ab22-c0d8c4902534";
            _location.BannerText = Resources.SignPage_Location;
            _location.Location = new Point(217, 50);
            _location.Name = "_location";
            _location.Size = new Size(176, 24);
            _location.TabIndex = 23;
            _location.TextEditorWidth = 150;

            // 
            // metadataGroup
            // 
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
            // 
            // author
            // 
            _author.Id = "71af2a87-ae24-4355-a163-99cfda721416";
            _author.BannerText = Resources.SignPage_Author;
            _author.Location = new Point(4, 2);
            _author.Name = "_author";
            _author.Size = new Size(176, 24);
            _author.TabIndex = 21;
            _author.TextEditorWidth = 150;
            // 
            // title
            // 
            _title.Id = "fa524ea8-bfb1-47f6-8548-55b3869ed7e7";
            _title.BannerText = Resources.SignPage_Title;
            _title.Location = new Point(4, 26);
            _title.Name = "_title";
            _title.Size = new Size(176, 24);
            _title.TabIndex = 22;
            _title.TextEditorWidth = 150;
            // 
            // subject
            // 
            _subject.Id = "2130adca-8c36-4e5c-b9a7-9a01a3b17ce2";
            _subject.BannerText = Resources.SignPage_Subject;
            _subject.Location = new Point(4, 50);
            _subject.Name = "_subject";
            _subject.Size = new Size(176, 24);
            _subject.TabIndex = 23;
            _subject.TextEditorWidth = 150;
            // 
            // keywords
            // 
            _keywords.Id = "56662e7a-c368-4d3d-8882-1dcbdd7633b0";
            _keywords.BannerText = Resources.SignPage_Keywords;
            _keywords.Location = new Point(182, 2);
            _keywords.Name = "_keywords";
            _keywords.Size = new Size(176, 24);
            _keywords.TabIndex = 24;
            _keywords.TextEditorWidth = 150;
            // 
            // creator
            // 
            _creator.Id = "728de84e-551b-4907-9a28-372ffff576a9";
            _creator.BannerText = Resources.SignPage_Creator;
            _creator.Location = new Point(182, 26);
            _creator.Name = "_creator";
            _creator.Size = new Size(176, 24);
            _creator.TabIndex = 25;
            _creator.TextEditorWidth = 150;
            // 
            // producer
            // 
            _producer.Id = "8a53b14d-82b9-4921-882b-885e62adafb7";
            _producer.BannerText = Resources.SignPage_Producer;
            _producer.Location = new Point(182, 50);
            _producer.Name = "_producer";
            _producer.Size = new Size(176, 24);
            _producer.TabIndex = 26;
            _producer.TextEditorWidth = 150;

            ((ISupportInitialize)(_signatureGroup)).EndInit();
            _signatureGroup.ResumeLayout(false);
            _signatureGroup.PerformLayout();
            ((ISupportInitialize)(_metadataGroup)).EndInit();
            _metadataGroup.ResumeLayout(false);
            _metadataGroup.PerformLayout();

            ResumeLayout(false);
        }

        /// <summary>
        /// Restores the page from the first "Sign" element under the clip node, after the base
        /// restores its own part. SignName is optional and becomes empty when absent. Visible and
        /// CertifyLevel must parse, or Boolean.Parse and int.Parse throw. Absent text attributes
        /// read as empty strings, since XmlElement.GetAttribute returns empty for them.
        /// </summary>
        public override void ImportActionClip(XmlElement actionClipNode)
        {
            base.ImportActionClip(actionClipNode);

            var signNode = (XmlElement)actionClipNode.GetElementsByTagName(signTag)[0];
            _signatureName.Text = signNode.HasAttribute(signNameAttr) ? signNode.GetAttribute(signNameAttr) : String.Empty;
            _visibleSignature.Checked = Boolean.Parse(signNode.GetAttribute(visibleAttr));
            var certifyLevelId = int.Parse(signNode.GetAttribute(certifyLevelAttr));
            // Matches the stored integer against each level's Id; the Ids are written by
            // ExportActionClip.
            _certifyLevel.SelectedItem = _certifyLevels.SingleOrDefault(level => (int)level.Id == certifyLevelId);
            _reason.Text = signNode.GetAttribute(reasonAttr);
            _contact.Text = signNode.GetAttribute(contactAttr);
            _location.Text = signNode.GetAttribute(locationAttr);
            _author.Text = signNode.GetAttribute(authorAttr);
            _title.Text = signNode.GetAttribute(titleAttr);
            _subject.Text = signNode.GetAttribute(subjectAttr);
            _keywords.Text = signNode.GetAttribute(keywordsAttr);
            _creator.Text = signNode.GetAttribute(creatorAttr);
            _producer.Text = signNode.GetAttribute(producerAttr);
        }

        /// <summary>
        /// Appends one "Sign" element holding the signature and metadata fields. Appearance image
        /// and positions are not written here.
        /// </summary>
        public override void ExportActionClip(XmlElement actionClipNode)
        {
            base.ExportActionClip(actionClipNode);
            var signElement = actionClipNode.OwnerDocument.CreateElement(signTag);
            var signOption = PageOption;
            var metadata = signOption.Metadata;
            
            // Written untrimmed from the text box, unlike SignOption.SignatureName, which is
            // trimmed.
            signElement.SetAttribute(signNameAttr, _signatureName.Text);
            // Boolean.ToString yields "True" or "False", which Boolean.Parse in ImportActionClip
            // reads back.
            signElement.SetAttribute(visibleAttr, signOption.VisibleSignature.ToString());
            signElement.SetAttribute(certifyLevelAttr, ((int)signOption.CertifyLevel.Id).ToString());
            signElement.SetAttribute(reasonAttr, signOption.Reason);
            signElement.SetAttribute(contactAttr, signOption.Contact);
            signElement.SetAttribute(locationAttr, signOption.Location);
            signElement.SetAttribute(authorAttr, metadata.Author);
            signElement.SetAttribute(titleAttr, metadata.Title);
            signElement.SetAttribute(subjectAttr, metadata.Subject);
            signElement.SetAttribute(keywordsAttr, metadata.Keywords);
            signElement.SetAttribute(creatorAttr, metadata.Creator);
            signElement.SetAttribute(producerAttr, metadata.Producer);
            actionClipNode.AppendChild(signElement);
        }

        /// <summary>
        /// Toggling the visible signature only refreshes the dependent controls. Toggling custom
        /// appearance also calls UpdatePage, because ReadyToAct depends on it.
        /// </summary>
        protected override void InstallEventHandlers()
        {
            // events handler for visibleSignature
            _visibleSignature.CheckedChanged += delegate
                                                {
                                                    UpdateSignatureControls();
                                                };
            _customAppearance.CheckedChanged += delegate
                                                        {
                                                            UpdateSignatureControls();
                                                            UpdatePage();
                                                        };

            // events handler for browseImage
            _browseImage.Click += delegate
                                           {
                                               // Opens an image file selector. The callback keeps
                                               // the first selected path as the custom image and
                                               // shows only its name without extension in the
                                               // read-only box. It then calls UpdatePage so
                                               // ReadyToAct is re-evaluated.
                                               FilesSelectorWrapper.GetFiles(FileFormat.Images.SimpleFilterString, false, delegate(string[] items)
                                               {
                                                   string file = items[0];

                                                   _customImageFile = file;
                                                   _imageFile.Text = ZlpPathHelper.GetFileNameWithoutExtension(file);

                                                   UpdatePage();
                                               });
                                           };
        }

        /// <summary>
        /// The custom appearance box's state. CustomImageFile, XPosition, YPosition, ReadyToAct and
        /// the enabled states all depend on it.
        /// </summary>
        private bool CustomAppearance
        {
            get
            {
                return _customAppearance.Checked;
            }
        }

        /// <summary>
        /// Holds the full path of the browsed image. It is kept when custom appearance is unticked,
        /// so ticking it again restores the earlier choice.
        /// </summary>
        private string _customImageFile;
        
        /// <summary>
        /// Hides the stored path while custom appearance is off, so SignOption and ReadyToAct see
        /// null.
        /// </summary>
        private string CustomImageFile
        {
            get
            {
                if (!CustomAppearance)
                {
                    return null;
                }

                return _customImageFile;
            }
            set
            {
                _customImageFile = value;
            }
        }

        /// <summary>
        /// Returns the default 50 unless custom appearance is on. The decimal spinner value is cast
        /// to int, which drops any fraction, though DecimalPlaces is 0.
        /// </summary>
        private int XPosition
        {
            get
            {
                if (!CustomAppearance)
                {
                    return 50;
                }

                return (int)_xPosition.Value;
            }
        }

        /// <summary>
        /// Like XPosition; the value is measured from the bottom of the page, as the spinner's
        /// screen tip states.
        /// </summary>
        private int YPosition
        {
            get
            {
                if (!CustomAppearance)
                {
                    return 50;
                }

                return (int)_yPosition.Value;
            }
        }

        /// <summary>
        /// Element and attribute names in the action clip XML. Renaming any of them stops existing
        /// clips from importing.
        /// </summary>
        private const string signTag = "Sign";
        private const string signNameAttr = "SignName";
        private const string visibleAttr = "Visible";
        private const string certifyLevelAttr = "CertifyLevel";
        private const string reasonAttr = "Reason";
        private const string contactAttr = "Contact";
        private const string locationAttr = "Location";
        private const string authorAttr = "Author";
        private const string subjectAttr = "Subject";
        private const string titleAttr = "Title";
        private const string keywordsAttr = "Keywords";
        private const string creatorAttr = "Creator";
        private const string producerAttr = "Producer";

        #endregion

        #region Fields

        /// <summary>
        /// Listed in combo box order; SelectedIndex 0 makes "None" the initial choice. Import looks
        /// up levels here by Id.
        /// </summary>
        private readonly CertifyLevel[] _certifyLevels = 
                                            new[]
                                            {
                                                new CertifyLevel("None"),
                                                new CertifyLevel("No Changes Allowed"),
                                                new CertifyLevel("Form Filling"),
                                                new CertifyLevel("Form Filling and Annotations")
                                            };

        /// <summary>
        /// Signature group controls, created in NewUpObjects and placed by LoadCertificateSubgroup.
        /// </summary>
        private RibbonGroup _signatureGroup;
        private TextBox _certificatePassword;
        private ComboBox _certifyLevel;
        private CheckBox _visibleSignature;
        private TextBox _signatureName;
        private Separator _separator;
        private TextBox _reason;
        private TextBox _contact;
        private TextBox _location;

        // metadata page
        private RibbonGroup _metadataGroup;
        /// <summary>
        /// Metadata inputs, copied into PdfMetadata by PageOption and saved as attributes of the
        /// same "Sign" element.
        /// </summary>
        private TextBox _author;
        private TextBox _title;
        private TextBox _subject;
        private TextBox _keywords;
        private TextBox _creator;
        private TextBox _producer;
        
        /// <summary>
        /// Custom appearance controls, enabled by UpdateSignatureControls only when the signature
        /// is visible.
        /// </summary>
        private CheckBox _customAppearance;
        private Button _browseImage;
        private TextBox _imageFile;
        private NumericUpDown _xPosition;
        private NumericUpDown _yPosition;

        #endregion
    }
}
