using System;
using Elegant.Ui;
using Common.Table;
using Common;

#if PDF
using Syncfusion.Pdf;
#endif

namespace BatchPDFPro
{
    internal class EncryptPage: SecurityPage
    {
        private static readonly EncryptionType[] encryptionTypes = new EncryptionType[]
        {
            new EncryptionType("RC 40"),
            new EncryptionType("RC 128"),
            new EncryptionType("AES 128"),
            new EncryptionType("AES 256"),
        };

        private static readonly PrintingPermission[] printingPermissions = new PrintingPermission[]
        {
            new PrintingPermission(BatchPDFPro.Properties.Resources.EncryptPage_None),
            new PrintingPermission(BatchPDFPro.Properties.Resources.EncryptPage_LowResolution),
            new PrintingPermission(BatchPDFPro.Properties.Resources.EncryptPage_HighResolution),
        };

        private readonly EditingPermission[] editingPermissions = new EditingPermission[]
        {
            new EditingPermission(BatchPDFPro.Properties.Resources.EncryptPage_None),
            new EditingPermission(BatchPDFPro.Properties.Resources.EncryptPage_ManipulatePages),
            new EditingPermission(BatchPDFPro.Properties.Resources.EncryptPage_FillingFormAndSigning),
            new EditingPermission(BatchPDFPro.Properties.Resources.EncryptPage_CommentingFillingFormAndSigning),
            new EditingPermission(BatchPDFPro.Properties.Resources.EncryptPage_AllExceptExtraction),
        };

        private TextBox ConfirmOwnerPassword;
        private TextBox OpenPassword;
        private RibbonGroup PermissionsGroup;
        private CheckBox CopyContentPermission;
        private CheckBox ScreenReaderPermission;
        private ComboBox EditingPermission;
        private ComboBox PrintingPermission;
        private Separator Separator;
        private Button DenyAnyAccess;
        private Button EnableFullAccess;

        private ComboBox EncryptionType;


        private Permission Permission
        {
            get
            {
                var result = new Permission
                {
                    AllowCopyContent = CopyContentPermission.Checked,
                    AllowScreenReader = ScreenReaderPermission.Checked,
                    PrintingPermission = ((PrintingPermission)PrintingPermission.SelectedItem).Id,
                    EditingPermission = ((EditingPermission)EditingPermission.SelectedItem).Id
                };
                return result;
            }
        }

        public override string ActionName
        {
            get { return BatchPDFPro.Properties.Resources.EncryptPage_ActionName; }
        }

        protected override bool Ready
        {
            get
            {
                var certificate = Global.Certificate;
                var ready = IsPasswordSecurity && (!string.IsNullOrEmpty(OwnerPassword.Text.Trim()) || !string.IsNullOrEmpty(OpenPassword.Text.Trim())) ||
                    certificate != null && certificate.Enabled && certificate.IsValid && certificate.DefaultCertificate != null;

                if (ready && IsPasswordSecurity && !string.IsNullOrEmpty(OwnerPassword.Text.Trim()))
                    ready = OwnerPassword.Text == ConfirmOwnerPassword.Text;

                return ready;
            }
        }

        protected override SecurityOption PageOption
        {
            get
            {
                var opt = new EncryptOption
                {
                    SecurityLevel = base.SecurityLevel
                };

                if (base.SecurityLevel == SecurityLevelId.CertificateSecurity)
                {
                    Global.Certificate.DefaultCertificate.Password = OpenPassword.Text.Trim();
                    opt.Certificate = Global.Certificate.DefaultCertificate;
                    opt.CanBeParallel = false;
                }
                else
                {
                    var openPassword = OpenPassword.Text.Trim();
                    var ownerPassword = OwnerPassword.Text.Trim();
                    if (!string.IsNullOrEmpty(ownerPassword))
                        opt.OwnerPassword = ownerPassword;
                    else
                        opt.OwnerPassword = openPassword;
                    opt.OpenPassword = openPassword;
                    opt.CanBeParallel = true;
                }

                opt.Permission = this.Permission;
                opt.EncryptionType = EncryptionType.SelectedIndex;

                return opt;
            }
        }

        // Methods
        protected override void InitializeActor()
        {
            Actor = new PdfEncryptor();
        }

        protected override void InstallEventHandlers()
        {
            base.InstallEventHandlers();
            ConfirmOwnerPassword.TextChanged += DefaultHandler;
            OpenPassword.TextChanged += DefaultHandler;

            // Event handlers
            CopyContentPermission.CheckedChanged += new EventHandler(CopyContentPermission_CheckedChanged);
        }

        /// <summary>
        /// 更新本Page
        /// </summary>
        public override void UpdatePage()
        {
            if (!ComponentsInitialized)
                return;

            base.UpdatePage();

            if (Global.MainWindow.IsBusy)
            {
                PermissionsGroup.Enabled = false;
                return;
            }

            ConfirmOwnerPassword.Enabled = IsPasswordSecurity;
            OpenPassword.Enabled = true;
            var tipText = this.IsPasswordSecurity ? BatchPDFPro.Properties.Resources.EncryptPage_OpenPassword : BatchPDFPro.Properties.Resources.SecurityPage_CertificatePassword;
            OpenPassword.BannerText = tipText;

            Helper.EnableControl(PermissionsGroup, Ready);
            ScreenReaderPermission.Enabled = !CopyContentPermission.Checked;
        }

        private void EnablePermissions(bool enable)
        {
            CopyContentPermission.Checked = enable;
            ScreenReaderPermission.Checked = enable;

            if (enable)
            {
                PrintingPermission.SelectedIndex = PrintingPermission.Items.Count -1;
                EditingPermission.SelectedIndex = EditingPermission.Items.Count - 1;
            }
            else
            {
                PrintingPermission.SelectedIndex = 0;
                EditingPermission.SelectedIndex = 0;
            }
        }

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
            var cb = (CheckBox)sender;
            ScreenReaderPermission.Enabled = !cb.Checked;
            ScreenReaderPermission.Checked = cb.Checked || ScreenReaderPermission.Checked;
        }

        protected override void LoadCertificateSubgroup()
        {
            base.LoadCertificateSubgroup();

            SecurityGroup.SetVerticallyDistributed(this.PasswordSecurity, true);
            SecurityGroup.SetVerticallyDistributed(this.CertificateSecurity, true);
            SecurityGroup.SetFlowBreak(this.CertificateSecurity, true);
        }
        protected override void NewUpObjects()
        {
            base.NewUpObjects();
            ConfirmOwnerPassword = new TextBox();
            OpenPassword = new TextBox();
            EncryptionType = new ComboBox();
            PermissionsGroup = new RibbonGroup();
            CopyContentPermission = new CheckBox();
            ScreenReaderPermission = new CheckBox();
            PrintingPermission = new ComboBox();
            Separator = new Separator();
            EditingPermission = new ComboBox();
            DenyAnyAccess = new Button();
            EnableFullAccess = new Button();
        }
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            PermissionsGroup.BeginInit();
            PermissionsGroup.SuspendLayout();
            this.BeginInit();
            this.SuspendLayout();
            // 
            // SecurityGroup
            // 
            this.SecurityGroup.Controls.Add(this.ConfirmOwnerPassword);
            this.SecurityGroup.Controls.Add(this.OpenPassword);
            this.SecurityGroup.Controls.Add(this.EncryptionType);
            // 
            // ConfirmOwnerPassword
            // 
            this.ConfirmOwnerPassword.BannerText = BatchPDFPro.Properties.Resources.EncryptPage_ConfirmPassword;
            this.ConfirmOwnerPassword.Id = "ed95d828-eddc-4f91-8eeb-37d4da419573";
            this.ConfirmOwnerPassword.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.ConfirmOwnerPassword.Location = new System.Drawing.Point(4, 50);
            this.ConfirmOwnerPassword.Name = BatchPDFPro.Properties.Resources.EncryptPage_ConfirmPassword;
            this.ConfirmOwnerPassword.Size = new System.Drawing.Size(211, 24);
            this.ConfirmOwnerPassword.TabIndex = 4;
            this.ConfirmOwnerPassword.TextEditorWidth = 150;
            ConfirmOwnerPassword.UseSystemPasswordChar = true;
            this.SecurityGroup.SetVerticallyDistributed(ConfirmOwnerPassword, true);
            this.SecurityGroup.SetFlowBreak(this.ConfirmOwnerPassword, true);
            // 
            // OpenPassword
            // 
            this.OpenPassword.BannerText = BatchPDFPro.Properties.Resources.EncryptPage_OpenPassword;
            this.OpenPassword.Id = "ba5837b0-98a7-4070-aadb-c09053b24fba";
            this.OpenPassword.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.OpenPassword.Location = new System.Drawing.Point(217, 2);
            this.OpenPassword.Name = "OpenPassword";
            this.OpenPassword.Size = new System.Drawing.Size(211, 24);
            this.OpenPassword.TabIndex = 5;
            this.OpenPassword.TextEditorWidth = 150;
            OpenPassword.UseSystemPasswordChar = true;
            this.SecurityGroup.SetVerticallyDistributed(this.OpenPassword, true);
            // 
            // EncryptionType
            // 
            this.EncryptionType.BackColor = System.Drawing.SystemColors.Window;
            this.EncryptionType.DrawMode = System.Windows.Forms.DrawMode.Normal;
            this.EncryptionType.DroppedDown = false;
            this.EncryptionType.Editable = false;
            this.EncryptionType.FormatInfo = null;
            this.EncryptionType.FormatString = "";
            this.EncryptionType.FormattingEnabled = true;
            this.EncryptionType.Id = Helper.GenerateGuid();
            this.EncryptionType.LabelText = "Type: ";
            this.EncryptionType.Location = new System.Drawing.Point(4, 50);
            this.EncryptionType.InformativenessMinimumLevel = "Elegant.Ui.ComboBoxInformativenessLevel:ComboBoxWithImageAndLabel";
            this.EncryptionType.Name = "EncryptionType";
            this.EncryptionType.Size = new System.Drawing.Size(154, 24);
            this.EncryptionType.Sorted = false;
            this.EncryptionType.TabIndex = 9;
            this.EncryptionType.TextEditorWidth = 92;
            EncryptionType.Items.AddRange(encryptionTypes);
            EncryptionType.SelectedIndex = 2;
            this.SecurityGroup.SetVerticallyDistributed(this.EncryptionType, true);
            this.SecurityGroup.SetFlowBreak(this.EncryptionType, true);
            // 
            // PermissionsGroup
            // 
            this.Controls.Add(this.PermissionsGroup);
            this.PermissionsGroup.Controls.Add(this.CopyContentPermission);
            this.PermissionsGroup.Controls.Add(this.ScreenReaderPermission);
            this.PermissionsGroup.Controls.Add(this.PrintingPermission);
            this.PermissionsGroup.Controls.Add(this.Separator);
            this.PermissionsGroup.Controls.Add(this.EditingPermission);
            this.PermissionsGroup.Controls.Add(this.DenyAnyAccess);
            this.PermissionsGroup.Controls.Add(this.EnableFullAccess);
            this.PermissionsGroup.DialogLauncherButtonVisible = false;
            this.PermissionsGroup.Id = "3dc5276d-63f0-44b4-8d1b-e19bd53e96e8";
            this.PermissionsGroup.Location = new System.Drawing.Point(240, 3);
            this.PermissionsGroup.Name = "PermissionGroup";
            this.PermissionsGroup.Size = new System.Drawing.Size(323, 94);
            this.PermissionsGroup.TabIndex = 6;
            this.PermissionsGroup.Text = BatchPDFPro.Properties.Resources.EncryptPage_Permissions;
            // 
            // CopyContentPermission
            // 
            this.CopyContentPermission.Id = "70377df1-f7ce-4294-9ce6-aa5b614b5f3b";
            this.CopyContentPermission.Location = new System.Drawing.Point(4, 26);
            this.CopyContentPermission.Name = "CopyContentPermission";
            this.CopyContentPermission.Size = new System.Drawing.Size(138, 24);
            this.CopyContentPermission.TabIndex = 7;
            this.CopyContentPermission.Text = BatchPDFPro.Properties.Resources.EncryptPage_AllowCopy;
            // 
            // ScreenReaderPermission
            // 
            this.ScreenReaderPermission.Id = "ef3ccd3a-de11-45ee-abb4-ea27c457182a";
            this.ScreenReaderPermission.Location = new System.Drawing.Point(4, 2);
            this.ScreenReaderPermission.Name = "ScreenReaderPermission";
            this.ScreenReaderPermission.Size = new System.Drawing.Size(120, 24);
            this.ScreenReaderPermission.TabIndex = 8;
            this.ScreenReaderPermission.Text = BatchPDFPro.Properties.Resources.EncryptPage_AllowScreenReader;
            // 
            // PrintingPermission
            // 
            this.PrintingPermission.BackColor = System.Drawing.SystemColors.Window;
            this.PrintingPermission.DrawMode = System.Windows.Forms.DrawMode.Normal;
            this.PrintingPermission.DroppedDown = false;
            this.PrintingPermission.Editable = false;
            this.PrintingPermission.FormatInfo = null;
            this.PrintingPermission.FormatString = "";
            this.PrintingPermission.FormattingEnabled = true;
            this.PrintingPermission.Id = "6d8daa9d-7680-4a62-96eb-502f82f69116";
            this.PrintingPermission.LabelText = BatchPDFPro.Properties.Resources.EncryptPage_Print;
            this.PrintingPermission.Location = new System.Drawing.Point(4, 50);
            this.PrintingPermission.InformativenessMinimumLevel = "Elegant.Ui.ComboBoxInformativenessLevel:ComboBoxWithImageAndLabel";
            this.PrintingPermission.Name = "PrintingPermission";
            this.PrintingPermission.Size = new System.Drawing.Size(154, 24);
            this.PrintingPermission.Sorted = false;
            this.PrintingPermission.TabIndex = 9;
            this.PrintingPermission.Text = BatchPDFPro.Properties.Resources.EncryptPage_NotAllowed;
            this.PrintingPermission.TextEditorWidth = 92;
            PrintingPermission.Items.AddRange(printingPermissions);
            PrintingPermission.SelectedIndex = 0;
            // 
            // EditingPermission
            // 
            this.EditingPermission.BackColor = System.Drawing.SystemColors.Window;
            this.EditingPermission.DrawMode = System.Windows.Forms.DrawMode.Normal;
            this.EditingPermission.DroppedDown = false;
            this.EditingPermission.Editable = false;
            this.EditingPermission.FormatInfo = null;
            this.EditingPermission.FormatString = "";
            this.EditingPermission.FormattingEnabled = true;
            this.EditingPermission.Id = "2a4ee48c-62ec-419e-9a87-6a350d7454d9";
            this.EditingPermission.LabelText = BatchPDFPro.Properties.Resources.EncryptPage_Edit;
            this.EditingPermission.Location = new System.Drawing.Point(160, 2);
            this.EditingPermission.InformativenessMinimumLevel = "Elegant.Ui.ComboBoxInformativenessLevel:ComboBoxWithImageAndLabel";
            this.EditingPermission.Name = "EditingPermission";
            this.EditingPermission.Size = new System.Drawing.Size(158, 24);
            this.EditingPermission.Sorted = false;
            this.EditingPermission.TabIndex = 10;
            this.EditingPermission.Text = BatchPDFPro.Properties.Resources.EncryptPage_NotAllowed;
            this.EditingPermission.TextEditorWidth = 99;
            EditingPermission.Items.AddRange(editingPermissions);
            EditingPermission.SelectedIndex = 0;
            // 
            // DenyAnyAccess
            // 
            this.DenyAnyAccess.Id = "7125b609-700d-448c-9299-82166da91142";
            this.DenyAnyAccess.Click += new System.EventHandler(this.DenyAnyAccess_Click);
            this.DenyAnyAccess.InformativenessMaximumLevel = "Elegant.Ui.RibbonGroupButtonInformativenessLevel:SmallImageWithText";
            this.DenyAnyAccess.InformativenessMinimumLevel = "Elegant.Ui.RibbonGroupButtonInformativenessLevel:SmallImageWithText";
            this.DenyAnyAccess.Location = new System.Drawing.Point(145, 2);
            this.DenyAnyAccess.Name = "DenyAnyAccess";
            this.DenyAnyAccess.Size = new System.Drawing.Size(146, 24);
            this.DenyAnyAccess.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                    new Elegant.Ui.ControlImage("Normal", BatchPDFPro.Properties.Resources.DisableAllPermissions16)});
            this.DenyAnyAccess.TabIndex = 11;
            this.DenyAnyAccess.Text = BatchPDFPro.Properties.Resources.EncryptPage_DenyAnyAccess;
            // 
            // EnableFullAccess
            // 
            this.EnableFullAccess.Id = "e516fa47-8f94-45c0-b906-d9854d060e8f";
            this.EnableFullAccess.Click += new System.EventHandler(this.EnableAllAccess_Click);
            this.EnableFullAccess.InformativenessMaximumLevel = "Elegant.Ui.RibbonGroupButtonInformativenessLevel:SmallImageWithText";
            this.EnableFullAccess.InformativenessMinimumLevel = "Elegant.Ui.RibbonGroupButtonInformativenessLevel:SmallImageWithText";
            this.EnableFullAccess.Location = new System.Drawing.Point(145, 26);
            this.EnableFullAccess.Name = "EnableFullAccess";
            this.EnableFullAccess.Size = new System.Drawing.Size(143, 24);
            this.EnableFullAccess.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                    new Elegant.Ui.ControlImage("Normal", BatchPDFPro.Properties.Resources.EnableAllPermissions16)});
            this.EnableFullAccess.TabIndex = 12;
            this.EnableFullAccess.Text = BatchPDFPro.Properties.Resources.EncryptPage_EnableFullAccess;
            // 
            // EncryptPage
            // 
            this.PermissionsGroup.EndInit();
            this.PermissionsGroup.ResumeLayout(false);
            this.PermissionsGroup.PerformLayout();
            this.EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
