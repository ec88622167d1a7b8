namespace BatchPDFPro
{
    internal partial class SecurityPage
	{
		#region Component Designer declarations

		protected Elegant.Ui.RibbonGroup SecurityGroup;
		protected Elegant.Ui.RadioButton PasswordSecurity;
		protected Elegant.Ui.RadioButton CertificateSecurity;
		protected Elegant.Ui.TextBox OwnerPassword;

		#endregion

		#region Component Designer generated code
		
		protected override void NewUpObjects()
		{
			base.NewUpObjects();
			SecurityGroup = new Elegant.Ui.RibbonGroup();
			PasswordSecurity = new Elegant.Ui.RadioButton();
			CertificateSecurity = new Elegant.Ui.RadioButton();
			OwnerPassword = new Elegant.Ui.TextBox();
		}
		
		protected override void InitializeComponent()
		{
			base.InitializeComponent();
			
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(SecurityGroup)).BeginInit();
			SecurityGroup.SuspendLayout();
			
			// Add controls.
			this.Controls.Add(SecurityGroup);
			SecurityGroup.Controls.Add(PasswordSecurity);
			SecurityGroup.Controls.Add(CertificateSecurity);
			SecurityGroup.Controls.Add(OwnerPassword);
			
			// SecurityGroup
			SecurityGroup.DialogLauncherButtonVisible = false;
			((Elegant.Ui.ControlStrip)(SecurityGroup)).Id = Helper.GenerateGuid();
			SecurityGroup.Location = new System.Drawing.Point(4, 3);
			SecurityGroup.Name = "SecurityGroup";
			SecurityGroup.Size = new System.Drawing.Size(434, 94);
			SecurityGroup.TabIndex = 0;
			SecurityGroup.Text = BatchPDFPro.Properties.Resources.SecurityPage_Security;
			
			// PasswordSecurity
			PasswordSecurity.Checked = true;
			((Elegant.Ui.Control)(PasswordSecurity)).Id = Helper.GenerateGuid();
			((Elegant.Ui.ButtonBase)(PasswordSecurity)).ImageAlign = (System.Drawing.ContentAlignment)System.Drawing.ContentAlignment.MiddleLeft;
			((Elegant.Ui.Control)(PasswordSecurity)).InformativenessFixedLevel = "Elegant.Ui.ButtonInformativenessLevel:SmallImage";
			PasswordSecurity.Location = new System.Drawing.Point(480, 235);
			PasswordSecurity.Name = "PasswordSecurity";
			((Elegant.Ui.ToggleButtonBase)(PasswordSecurity)).RadioGroupName = "SecurityLevel";
			((Elegant.Ui.Control)(PasswordSecurity)).ScreenTip.Text = BatchPDFPro.Properties.Resources.SecurityPage_PasswordSecurity;
			PasswordSecurity.Size = new System.Drawing.Size(143, 37);
			PasswordSecurity.TabIndex = 1;
			PasswordSecurity.Text = BatchPDFPro.Properties.Resources.SecurityPage_PasswordSecurity;
			((Elegant.Ui.ButtonBase)(PasswordSecurity)).TextImageRelation = (System.Windows.Forms.TextImageRelation)System.Windows.Forms.TextImageRelation.ImageBeforeText;
			
			// CertificateSecurity
			((Elegant.Ui.Control)(CertificateSecurity)).Id = Helper.GenerateGuid();
			((Elegant.Ui.ButtonBase)(CertificateSecurity)).ImageAlign = (System.Drawing.ContentAlignment)System.Drawing.ContentAlignment.MiddleLeft;
			((Elegant.Ui.Control)(CertificateSecurity)).InformativenessFixedLevel = "Elegant.Ui.ButtonInformativenessLevel:SmallImage";
			CertificateSecurity.Location = new System.Drawing.Point(480, 273);
			CertificateSecurity.Name = "CertificateSecurity";
			((Elegant.Ui.ToggleButtonBase)(CertificateSecurity)).RadioGroupName = "SecurityLevel";
			((Elegant.Ui.Control)(CertificateSecurity)).ScreenTip.Text = BatchPDFPro.Properties.Resources.SecurityPage_CertificateSecurity;
			CertificateSecurity.Size = new System.Drawing.Size(143, 37);
			CertificateSecurity.TabIndex = 2;
			CertificateSecurity.Text = BatchPDFPro.Properties.Resources.SecurityPage_CertificateSecurity;
			((Elegant.Ui.ButtonBase)(CertificateSecurity)).TextImageRelation = (System.Windows.Forms.TextImageRelation)System.Windows.Forms.TextImageRelation.ImageBeforeText;
			
			// OwnerPassword
			((Elegant.Ui.InputControlWithLabel)(OwnerPassword)).BannerText = BatchPDFPro.Properties.Resources.SecurityPage_OwnerPassword;
			((Elegant.Ui.Control)(OwnerPassword)).Id = Helper.GenerateGuid();
			OwnerPassword.ImeMode = (System.Windows.Forms.ImeMode)System.Windows.Forms.ImeMode.Disable;
			OwnerPassword.Location = new System.Drawing.Point(4, 26);
			OwnerPassword.Name = "OwnerPassword";
			OwnerPassword.Size = new System.Drawing.Size(211, 24);
			OwnerPassword.TabIndex = 3;
			((Elegant.Ui.InputControlWithLabel)(OwnerPassword)).TextEditorWidth = 150;
			OwnerPassword.UseSystemPasswordChar = true;
			SecurityGroup.SetVerticallyDistributed(OwnerPassword, true);

			((System.ComponentModel.ISupportInitialize)(SecurityGroup)).EndInit();
			SecurityGroup.ResumeLayout(false);
			SecurityGroup.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
