/*
 * Runs a security options page where the user chooses password or certificate protection.
 * UpdatePage turns on the owner password box or the shared Global.Certificate control to match the
 * checked radio button. ReadyToAct then requires the chosen one to hold text or a valid
 * certificate.
 */
using System;
using System.Windows.Forms;

namespace BatchPDFPro
{
    partial class SecurityPage: CertificatePage<SecurityOption>
	{
        protected static bool HelpTipShown { get; set; }
        protected override string HelpTip 
		{
            // Because the flag is static, the tip is returned on the first read across all
            // instances; every later read returns null.
            get { string s = HelpTipShown ? null : Properties.Resources.SecurityTypeTip; HelpTipShown = true; return s; }
        }

        protected bool IsPasswordSecurity { get { return PasswordSecurity.Checked; } }
        protected SecurityLevelId SecurityLevel { get { return IsPasswordSecurity ? SecurityLevelId.PasswordSecurity : SecurityLevelId.CertificateSecurity; } }

        /// <summary>
        /// Since &amp;&amp; binds tighter than ||, this is ready when the enabled password box has
        /// text, or the enabled certificate is valid.
        /// </summary>
        protected virtual bool Ready { get { return OwnerPassword.Enabled && !string.IsNullOrEmpty(OwnerPassword.Text) || Global.Certificate.Enabled && Global.Certificate.IsValid; } }

        public override bool ReadyToAct { get { return base.ReadyToAct && Ready; } }

		public SecurityPage()
		{
		}
		
		protected void EncryptMethodSelectedIndexChanged(object sender, EventArgs e)
		{
			this.UpdatePage();
		}

		public override void UpdatePage()
		{
			if (!this.ComponentsInitialized) return;
			// While the main window is busy, the whole group is disabled and the rest of the
			// update is skipped.
			if (Global.MainWindow.IsBusy) { SecurityGroup.Enabled = false; return; }
			Helper.EnableControl(SecurityGroup, true);
			OwnerPassword.Enabled = IsPasswordSecurity;
			Global.Certificate.Enabled = !IsPasswordSecurity;
			base.UpdatePage();
		}

		protected override void LoadCertificateSubgroup()
		{
			// Places the shared certificate control inside this page's group.
			SecurityGroup.Controls.Add(Global.Certificate);
		}

        protected override void InstallEventHandlers()
        {
            PasswordSecurity.Click += DefaultHandler;
            CertificateSecurity.Click += DefaultHandler;
            OwnerPassword.TextChanged += DefaultHandler;
        }
    }
}
