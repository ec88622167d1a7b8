using System.Drawing;
using BatchPDFPro.Utilities;
using Elegant.Ui;
using CheckBox = Elegant.Ui.CheckBox;
using ContentAlignment = System.Drawing.ContentAlignment;
using Control = System.Windows.Forms.Control;
using DialogBase = Elegant.Ui.DialogBase;
using DialogResult = Elegant.Ui.DialogResult;
using Label = Elegant.Ui.Label;
using TextBox = Elegant.Ui.TextBox;


namespace BatchPDFPro.SellanexRibbonPages
{
    partial class SecurityPage
    {
        protected RibbonGroup SecurityGroup;
        protected Elegant.Ui.RadioButton PasswordSecurity;
        protected Elegant.Ui.RadioButton CertificateSecurity;
        protected TextBox OwnerPassword;


        protected override void NewUpObjects()
        {
            base.NewUpObjects();
            this.SecurityGroup = new Elegant.Ui.RibbonGroup();

            this.PasswordSecurity = new Elegant.Ui.RadioButton();
            this.CertificateSecurity = new Elegant.Ui.RadioButton();
            this.OwnerPassword = new Elegant.Ui.TextBox();
        }

        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SecurityGroup)).BeginInit();
            this.SecurityGroup.SuspendLayout();

            this.Controls.Add(this.SecurityGroup);
            this.SecurityGroup.Controls.Add(this.PasswordSecurity);
            this.SecurityGroup.Controls.Add(this.CertificateSecurity);
            this.SecurityGroup.Controls.Add(this.OwnerPassword);

            this.SecurityGroup.DialogLauncherButtonVisible = false;
            this.SecurityGroup.Id = Helper.GenerateGuid();
            this.SecurityGroup.Location = new Point(4, 3);
            this.SecurityGroup.Name = "SecurityGroup";
            this.SecurityGroup.Size = new Size(434, 94);
            this.SecurityGroup.TabIndex = 0;
            this.SecurityGroup.Text = Properties.Resources.SecurityPage_Security;
            // 
            // PasswordSecurity
            // 
            this.PasswordSecurity.Checked = true;
            this.PasswordSecurity.Id = Helper.GenerateGuid();
            this.PasswordSecurity.ImageAlign = ContentAlignment.MiddleLeft;
            this.PasswordSecurity.InformativenessFixedLevel = "Elegant.Ui.ButtonInformativenessLevel:SmallImage";
            this.PasswordSecurity.Location = new System.Drawing.Point(480, 235);
            this.PasswordSecurity.Name = "PasswordSecurity";
            this.PasswordSecurity.RadioGroupName = "SecurityLevel";
            this.PasswordSecurity.ScreenTip.Text = Properties.Resources.SecurityPage_PasswordSecurity;
            this.PasswordSecurity.Size = new System.Drawing.Size(143, 37);
            this.PasswordSecurity.TabIndex = 1;
            this.PasswordSecurity.Text = Properties.Resources.SecurityPage_PasswordSecurity;
            this.PasswordSecurity.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            // 
            // CertificateSecurity
            // 
            this.CertificateSecurity.Id = Helper.GenerateGuid();
            this.CertificateSecurity.ImageAlign = ContentAlignment.MiddleLeft;
            this.CertificateSecurity.InformativenessFixedLevel = "Elegant.Ui.ButtonInformativenessLevel:SmallImage";
            this.CertificateSecurity.Location = new Point(480, 273);
            this.CertificateSecurity.Name = "CertificateSecurity";
            this.CertificateSecurity.RadioGroupName = "SecurityLevel";
            this.CertificateSecurity.ScreenTip.Text = Properties.Resources.SecurityPage_CertificateSecurity;
            this.CertificateSecurity.Size = new System.Drawing.Size(143, 37);
            this.CertificateSecurity.TabIndex = 2;
            this.CertificateSecurity.Text = Properties.Resources.SecurityPage_CertificateSecurity;
            this.CertificateSecurity.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            // 
            // OwnerPassword
            // 
            this.OwnerPassword.BannerText = Properties.Resources.SecurityPage_OwnerPassword;
            this.OwnerPassword.Id = Helper.GenerateGuid();
            this.OwnerPassword.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.OwnerPassword.Location = new System.Drawing.Point(4, 26);
            this.OwnerPassword.Name = "OwnerPassword";
            this.OwnerPassword.Size = new System.Drawing.Size(211, 24);
            this.OwnerPassword.TabIndex = 3;
            this.OwnerPassword.TextEditorWidth = 200;
            this.OwnerPassword.UseSystemPasswordChar = true;
            this.SecurityGroup.SetVerticallyDistributed(this.OwnerPassword, true);
            // 
            // SecurityPage
            // 
            ((System.ComponentModel.ISupportInitialize)(this.SecurityGroup)).EndInit();
            this.SecurityGroup.ResumeLayout(false);
            this.SecurityGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
