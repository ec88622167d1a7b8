/*
 * Configures a security page for decrypting PDFs: it supplies a PdfDecryptor as the actor and
 * builds a non-parallel SecurityOption from the chosen security level and the single password box.
 * With certificate security, the typed text becomes the password of the shared default
 * certificate; otherwise it becomes the owner password. UpdatePage changes the banner on that same
 * box to match the level.
 */
using System.Windows.Forms;
using BatchPDFPro.Properties;

namespace BatchPDFPro
{
    internal class DecryptPage : SecurityPage
    {
        #region Properties

        /// <summary>
        /// Gets the name of this action 
        /// </summary>
        public override string ActionName
        {
            get { return Resources.DecryptPage_ActionName; }
        }

        /// <summary>
        /// Gets the current decryption option
        /// </summary>
        protected override SecurityOption PageOption
        {
            get
            {
                var secOpt = new SecurityOption
                             {
                                 SecurityLevel = SecurityLevel,
                                 CanBeParallel = false
                             };
                if (SecurityLevel == SecurityLevelId.CertificateSecurity)
                {
                    // Writes into the shared Global default certificate, so the password stays set
                    // after this option is built.
                    Global.Certificate.DefaultCertificate.Password = OwnerPassword.Text;
                    secOpt.Certificate = Global.Certificate.DefaultCertificate;
                }
                else
                {
                    secOpt.OwnerPassword = OwnerPassword.Text;
                }
                return secOpt;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes the <see cref="IPdfActor"/>
        /// </summary>
        protected override void InitializeActor()
        {
            Actor = new PdfDecryptor();
        }

        /// <summary>
        /// Performs the needed update to the page
        /// </summary>
        public override void UpdatePage()
        {
            // Returns before the controls exist, skipping both the base update and the changes
            // below.
            if (!this.ComponentsInitialized)
                return;
            base.UpdatePage();
            // While the main window is busy, the password box is not re-enabled or relabelled.
            if (Global.MainWindow.IsBusy)
                return;
            OwnerPassword.Enabled = true;

            if (IsPasswordSecurity)
            {
                OwnerPassword.BannerText = Resources.DecryptPage_PasswordBanner;
                return;
            }
            OwnerPassword.BannerText = Resources.SecurityPage_CertificatePassword;
        }
        #endregion
    }
}
