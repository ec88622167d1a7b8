/*
 * Offers a choice between password and certificate security on a ribbon page. UpdatePage enables
 * either the owner password box or the shared certificate control, following the radio selection.
 * Readiness needs the base check plus either a non-empty enabled password or an enabled, valid
 * certificate.
 */
using System;
using System.Windows.Forms;
using BatchPDFPro.Properties;
using BatchPDFPro.Utilities;
using Elegant.Ui;
using DialogResult = Elegant.Ui.DialogResult;
using TeltaDex;

namespace BatchPDFPro.SellanexRibbonPages
{
    internal partial class SecurityPage : CertificatePage<SecurityOption>
    {
        #region Variables

        protected static bool HelpTipShown { get; set; }
        protected override string HelpTip
        {
            get
            {
                // The flag is static, so the tip is returned only on the first read across all
                // instances and null after that.
                var tip = HelpTipShown ? null : Resources.SecurityTypeTip;
                HelpTipShown = true;
                return tip;
            }
        }
        #endregion Variables

        #region Characteristics
        protected bool IsPasswordSecurity => PasswordSecurity.Checked;

        protected Utilities.SecurityLevelId SecurityLevel =>
            IsPasswordSecurity ? SecurityLevelId.PasswordSecurity : SecurityLevelId.CertificateSecurity;

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this reads as (password enabled and non-empty) or
        /// (certificate enabled and valid).
        /// </summary>
        protected virtual bool Ready =>
            OwnerPassword.Enabled && !string.IsNullOrEmpty(OwnerPassword.Text) || Global.Certificate.Enabled && Global.Certificate.IsValid;


        public override bool ReadyToAct => base.ReadyToAct && Ready;
        #endregion Characteristics

        #region Event Handlers

        protected void EncryptMethodSelectedIndexChanged(object sender, EventArgs e)
        {
            UpdatePage();
        }

        public override void UpdatePage()
        {
            if (!ComponentsInitialized) return;
          
            // While the main window is busy the group is disabled, and the method returns before
            // the toggles and before base.UpdatePage.
            if (Global.MainWindow.IsBusy) { SecurityGroup.Enabled = false; return; }
            Helper.EnableControl(SecurityGroup, true);

            OwnerPassword.Enabled = IsPasswordSecurity;
            // Global.Certificate is a shared control; this keeps it enabled exactly when the
            // password box is disabled.
            Global.Certificate.Enabled = !IsPasswordSecurity;

            base.UpdatePage();

        }
        #endregion Event Handlers

        #region Building Blocks
        protected override void LoadCertificateSubgroup()
        {
            // The shared certificate control is placed inside SecurityGroup beside the radio
            // buttons.
            SecurityGroup.Controls.Add(Global.Certificate);
        }
        #endregion Building Blocks

        #region Install EventHandlers
        protected override void InstallEventHandlers()
        {

            PasswordSecurity.Click += DefaultHandler;
            CertificateSecurity.Click += DefaultHandler;
            OwnerPassword.TextChanged += DefaultHandler;
        }
        #endregion Install EventHandlers
    }
}
