using System;
using System.Collections.Generic;
using System.Drawing;
using Elegant.Ui;
using System.ComponentModel;
using BatchPDFPro.Utilities;
using BatchPDFPro.Actors;
using BatchPDFPro.Properties;
using TeltaDex;

namespace BatchPDFPro.SellanexRibbonPages
{
	partial class EncryptPage
	{
#pragma warning disable 649
		private TextBox _confirmOwnerPassword;
		private TextBox _openPassword;
		private RibbonGroup _permissionsGroup;
		private CheckBox _copyContentPermission;
		private CheckBox _screenReaderPermission;
		private ComboBox _editingPermission;
		private ComboBox _printingPermission;
		private ComboBox _encryptionType;
		private Separator _separator;
		private Button _denyAnyAccess;
		private Button _enableFullAccess;
#pragma warning restore 649

		private readonly EditingPermission[] _editingPermissions =
		{	new EditingPermission(Resources.EncryptPage_None),
			new EditingPermission(Resources.EncryptPage_ManipulatePages),
			new EditingPermission(Resources.EncryptPage_FillingFormAndSigning),
			new EditingPermission(Resources.EncryptPage_CommentingFillingFormAndSigning),
			new EditingPermission(Resources.EncryptPage_AllExceptExtraction),
		}; // This is specially for selected item might be "none"

		#region Properties (private)

		private Permission Permission
		{
			get
			{
				return new Permission
				{
					AllowCopyContent = _copyContentPermission.Checked,
					AllowScreenReader = _screenReaderPermission.Checked,
					PrintingPermission = ((PrintingPermission)_printingPermission.SelectedItem).Id,
					EditingPermission = ((EditingPermission)_editingPermission.SelectedItem).Id,
				};
			}
		}

		#endregion Properties

		#region Methods (protected)

		protected void EnableAllAccess_Click(object sender, EventArgs e)
		{
			EnablePermissions(true);
		}

		protected void DenyAnyAccess_Click(object sender, EventArgs e)
		{
			EnablePermissions(false);
		}

		protected void CopyContentPermission_CheckedChanged(object sender, EventArgs e)
		{
			var source = (CheckBox)sender;

			_screenReaderPermission.Enabled = !source.Checked;

			_screenReaderPermission.Checked = source.Checked || _screenReaderPermission.Checked;
		}

		protected override void LoadCertificateSubgroup()
		{
			base.LoadCertificateSubgroup();

			SecurityGroup.SetVerticallyDistributed(PasswordSecurity, true);

			SecurityGroup.SetVerticallyDistributed(CertificateSecurity, true);

			SecurityGroup.SetFlowBreak(CertificateSecurity, true);
		}

		#endregion Methods

		#region Methods (private)

		private void EnablePermissions(bool enable)
		{
			_copyContentPermission.Checked = enable;
			_screenReaderPermission.Checked = enable;

			if (enable)
			{
				_printingPermission.SelectedIndex = _printingPermission.Items.Count - 1;
				_editingPermission.SelectedIndex = _editingPermission.Items.Count - 1;
			}
			else
			{
				_printingPermission.SelectedIndex = 0;
				_editingPermission.SelectedIndex = 0;
			}
		}

		#endregion Methods

		protected override void NewUpObjects()
		{
			base.NewUpObjects();
			this._confirmOwnerPassword = new TextBox();
			this._openPassword = new TextBox();
			this._encryptionType = new ComboBox();
			this._permissionsGroup = new RibbonGroup();
			this._copyContentPermission = new CheckBox();
			this._screenReaderPermission = new CheckBox();
			this._printingPermission = new ComboBox();
			this._separator = new Separator();
			this._editingPermission = new ComboBox();
			this._denyAnyAccess = new Button();
			this._enableFullAccess = new Button();
		}

		protected override void InstallEventHandlers()
		{
			base.InstallEventHandlers();

			_confirmOwnerPassword.TextChanged += DefaultHandler;
			_openPassword.TextChanged += DefaultHandler;
			_copyContentPermission.CheckedChanged += (CopyContentPermission_CheckedChanged);
		}

		#region Methods (public)

		public override void UpdatePage()
		{
			if (!ComponentsInitialized)

				return;

			base.UpdatePage();

			if (Global.MainWindow.IsBusy)
			{
				_permissionsGroup.Enabled = false;

				return;
			}

			_confirmOwnerPassword.Enabled = IsPasswordSecurity;

			_openPassword.Enabled = true; //Cert and Pwd, and batch certificate

			_openPassword.BannerText = IsPasswordSecurity ? Resources.EncryptPage_OpenPassword : Resources.SecurityPage_CertificatePassword;

			BatchPDFPro.Utilities.Helper.EnableControl(_permissionsGroup, Ready);

			_screenReaderPermission.Enabled = !_copyContentPermission.Checked;
		}
		#endregion Methods

		protected override void InitializeComponent()
		{
			base.InitializeComponent();
			((System.ComponentModel.ISupportInitialize)(this._permissionsGroup)).BeginInit();
			this._permissionsGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// SecurityGroup
			// 
			this.SecurityGroup.Controls.Add(this._confirmOwnerPassword);
			this.SecurityGroup.Controls.Add(this._openPassword);
			this.SecurityGroup.Controls.Add(this._encryptionType);
			// 
			// _confirmOwnerPassword
			// 
			this._confirmOwnerPassword.BannerText = Resources.EncryptPage_ConfirmPassword;
			this._confirmOwnerPassword.Id = "ed95d828-eddc-4f91-8eeb-37d4da419573";
			this._confirmOwnerPassword.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._confirmOwnerPassword.Location = new System.Drawing.Point(4, 50);
			this._confirmOwnerPassword.Name = Resources.EncryptPage_ConfirmPassword;
			this._confirmOwnerPassword.Size = new System.Drawing.Size(211, 24);
			this._confirmOwnerPassword.TabIndex = 4;
			this._confirmOwnerPassword.TextEditorWidth = 200;
			this._confirmOwnerPassword.UseSystemPasswordChar = true;
			SecurityGroup.SetVerticallyDistributed(_confirmOwnerPassword, true);
			SecurityGroup.SetFlowBreak(_confirmOwnerPassword, true);
			// 
			// _openPassword
			// 
			this._openPassword.BannerText = Resources.EncryptPage_OpenPassword;
			this._openPassword.Id = "ba5837b0-98a7-4070-aadb-c09053b24fba";
			this._openPassword.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._openPassword.Location = new System.Drawing.Point(217, 2);
			this._openPassword.Name = "_openPassword";
			this._openPassword.Size = new System.Drawing.Size(211, 24);
			this._openPassword.TabIndex = 5;
			this._openPassword.TextEditorWidth = 200;
			this._openPassword.UseSystemPasswordChar = true;
			SecurityGroup.SetVerticallyDistributed(_openPassword, true);
			// 
			// _encryptionType
			// 
			this._encryptionType.BackColor = System.Drawing.SystemColors.Window;
			this._encryptionType.DrawMode = System.Windows.Forms.DrawMode.Normal;
			this._encryptionType.DroppedDown = false;
			this._encryptionType.Editable = false;
			this._encryptionType.FormatInfo = null;
			this._encryptionType.FormatString = "";
			this._encryptionType.FormattingEnabled = true;
			this._encryptionType.Id = Helper.GenerateGuid();
			this._encryptionType.LabelText = "Type: ";
			this._encryptionType.Location = new System.Drawing.Point(4, 50);
			this._encryptionType.InformativenessMinimumLevel = "Elegant.Ui.ComboBoxInformativenessLevel:ComboBoxWithImageAndLabel";
			this._encryptionType.Name = "EncryptionType";
			this._encryptionType.Size = new System.Drawing.Size(154, 24);
			this._encryptionType.Sorted = false;
			this._encryptionType.TabIndex = 9;
			this._encryptionType.TextEditorWidth = 92;
			this._encryptionType.Items.AddRange(EncryptionTypes);
			this._encryptionType.SelectedIndex = 2;
			this.SecurityGroup.SetVerticallyDistributed(this._encryptionType, true);
			this.SecurityGroup.SetFlowBreak(this._encryptionType, true);
			// 
			// _permissionsGroup
			// 
			this.Controls.Add(this._permissionsGroup);
			this._permissionsGroup.Controls.Add(this._copyContentPermission);
			this._permissionsGroup.Controls.Add(this._screenReaderPermission);
			this._permissionsGroup.Controls.Add(this._printingPermission);
			this._permissionsGroup.Controls.Add(this._separator);
			this._permissionsGroup.Controls.Add(this._editingPermission);
			this._permissionsGroup.Controls.Add(this._denyAnyAccess);
			this._permissionsGroup.Controls.Add(this._enableFullAccess);
			this._permissionsGroup.DialogLauncherButtonVisible = false;
			this._permissionsGroup.Id = "3dc5276d-63f0-44b4-8d1b-e19bd53e96e8";
			this._permissionsGroup.Location = new System.Drawing.Point(240, 3);
			this._permissionsGroup.Name = "PermissionGroup";
			this._permissionsGroup.Size = new System.Drawing.Size(323, 94);
			this._permissionsGroup.TabIndex = 6;
			this._permissionsGroup.Text = Resources.EncryptPage_Permissions;
			// 
			// _copyContentPermission
			// 
			this._copyContentPermission.Id = "70377df1-f7ce-4294-9ce6-aa5b614b5f3b";
			this._copyContentPermission.Location = new System.Drawing.Point(4, 26);
			this._copyContentPermission.Name = "_copyContentPermission";
			this._copyContentPermission.Size = new System.Drawing.Size(138, 24);
			this._copyContentPermission.TabIndex = 7;
			this._copyContentPermission.Text = Resources.EncryptPage_AllowCopy;
			// 
			// _screenReaderPermission
			// 
			this._screenReaderPermission.Id = "ef3ccd3a-de11-45ee-abb4-ea27c457182a";
			this._screenReaderPermission.Location = new System.Drawing.Point(4, 2);
			this._screenReaderPermission.Name = "_screenReaderPermission";
			this._screenReaderPermission.Size = new System.Drawing.Size(120, 24);
			this._screenReaderPermission.TabIndex = 8;
			this._screenReaderPermission.Text = Resources.EncryptPage_AllowScreenReader;
			// 
			// _printingPermission
			// 
			this._printingPermission.BackColor = System.Drawing.SystemColors.Window;
			this._printingPermission.DrawMode = System.Windows.Forms.DrawMode.Normal;
			this._printingPermission.DroppedDown = false;
			this._printingPermission.Editable = false;
			this._printingPermission.FormatInfo = null;
			this._printingPermission.FormatString = "";
			this._printingPermission.FormattingEnabled = true;
			this._printingPermission.Id = "6d8daa9d-7680-4a62-96eb-502f82f69116";
			this._printingPermission.LabelText = Resources.EncryptPage_Print;
			this._printingPermission.Location = new System.Drawing.Point(4, 50);
			this._printingPermission.InformativenessMinimumLevel = "Elegant.Ui.ComboBoxInformativenessLevel:ComboBoxWithImageAndLabel";
			this._printingPermission.Name = "PrintingPermission";
			this._printingPermission.Size = new System.Drawing.Size(154, 24);
			this._printingPermission.Sorted = false;
			this._printingPermission.TabIndex = 9;
			this._printingPermission.Text = Resources.EncryptPage_NotAllowed;
			this._printingPermission.TextEditorWidth = 92;
			this._printingPermission.Items.AddRange(PrintingPermissions);
			this._printingPermission.SelectedIndex = 0;

			//
			// _editingPermission
			//
			this._editingPermission.BackColor = System.Drawing.SystemColors.Window;
			this._editingPermission.DrawMode = System.Windows.Forms.DrawMode.Normal;
			this._editingPermission.DroppedDown = false;
			this._editingPermission.Editable = false;
			this._editingPermission.FormatInfo = null;
			this._editingPermission.FormatString = "";
			this._editingPermission.FormattingEnabled = true;
			this._editingPermission.Id = "2a4ee48c-62ec-419e-9a87-6a350d7454d9";
			this._editingPermission.LabelText = Resources.EncryptPage_Edit;
			this._editingPermission.Location = new System.Drawing.Point(160, 2);
			this._editingPermission.InformativenessMinimumLevel = "Elegant.Ui.ComboBoxInformativenessLevel:ComboBoxWithImageAndLabel";
			this._editingPermission.Name = "EditingPermission";
			this._editingPermission.Size = new System.Drawing.Size(158, 24);
			this._editingPermission.Sorted = false;
			this._editingPermission.TabIndex = 10;
			this._editingPermission.Text = Resources.EncryptPage_NotAllowed;
			this._editingPermission.TextEditorWidth = 99;
			this._editingPermission.Items.AddRange(_editingPermissions);
			this._editingPermission.SelectedIndex = 0;

			// 
			// _denyAnyAccess
			// 
			this._denyAnyAccess.Id = "7125b609-700d-448c-9299-82166da91142";
			this._denyAnyAccess.Click += new System.EventHandler(this.DenyAnyAccess_Click);
			this._denyAnyAccess.InformativenessMaximumLevel = "Elegant.Ui.RibbonGroupButtonInformativenessLevel:SmallImageWithText";
			this._denyAnyAccess.InformativenessMinimumLevel = "Elegant.Ui.RibbonGroupButtonInformativenessLevel:SmallImageWithText";
			this._denyAnyAccess.Location = new System.Drawing.Point(145, 2);
			this._denyAnyAccess.Name = "_denyAnyAccess";
			this._denyAnyAccess.Size = new System.Drawing.Size(146, 24);
			this._denyAnyAccess.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
            new Elegant.Ui.ControlImage("Normal", Resources.DisableAllPermissions16)});
			this._denyAnyAccess.TabIndex = 11;
			this._denyAnyAccess.Text = Resources.EncryptPage_DenyAnyAccess;
			// 
			// _enableFullAccess
			// 
			this._enableFullAccess.Id = "e516fa47-8f94-45c0-b906-d9854d060e8f";
			this._enableFullAccess.Click += new System.EventHandler(this.EnableAllAccess_Click);
			this._enableFullAccess.InformativenessMaximumLevel = "Elegant.Ui.RibbonGroupButtonInformativenessLevel:SmallImageWithText";
			this._enableFullAccess.InformativenessMinimumLevel = "Elegant.Ui.RibbonGroupButtonInformativenessLevel:SmallImageWithText";
			this._enableFullAccess.Location = new System.Drawing.Point(145, 26);
			this._enableFullAccess.Name = "_enableFullAccess";
			this._enableFullAccess.Size = new System.Drawing.Size(143, 24);
			this._enableFullAccess.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
            new Elegant.Ui.ControlImage("Normal", Resources.EnableAllPermissions16)});
			this._enableFullAccess.TabIndex = 12;
			this._enableFullAccess.Text = Resources.EncryptPage_EnableFullAccess;
			((System.ComponentModel.ISupportInitialize)(this._permissionsGroup)).EndInit();
			this._permissionsGroup.ResumeLayout(false);
			this._permissionsGroup.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
