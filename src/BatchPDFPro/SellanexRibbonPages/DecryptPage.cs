/*
 * Ribbon page that collects the decryption credential and passes it, through PageOption, to the
 * PdfDecryptor actor that InitializeActor creates. UpdatePage refreshes the password box only
 * after the base refresh. It leaves the box untouched until components exist or while the main
 * window is busy.
 */
using Elegant.Ui;
using BatchPDFPro.Utilities;
using TeltaDex;

namespace BatchPDFPro.SellanexRibbonPages
{
	internal class DecryptPage : SecurityPage
	{
		#region Properties

		public override string ActionName
		{
			get { return Properties.Resources.DecryptPage_ActionName; }
		}

		protected override SecurityOption PageOption
		{
			get
			{
				var option = new SecurityOption
				{
					SecurityLevel = SecurityLevel,
					CanBeParallel = false
				};

				if (SecurityLevel == SecurityLevelId.CertificateSecurity)
				{
					// The same text box holds the certificate password, and each read of this
					// getter writes it into the shared default certificate.
					Global.Certificate.DefaultCertificate.Password = OwnerPassword.Text;
					option.Certificate = Global.Certificate.DefaultCertificate;
				}
				else
				{
					option.OwnerPassword = OwnerPassword.Text;
				}

				return option;
			}
		}

		#endregion Properties

		#region Methods (protected)

		protected override void InitializeActor()
		{
			Actor = new Actors.PdfDecryptor();
		}

		public override void UpdatePage()
		{
			if (!ComponentsInitialized)

				return;

			base.UpdatePage();

			if (Global.MainWindow.IsBusy)

				return;

			OwnerPassword.Enabled = true;

			OwnerPassword.BannerText = IsPasswordSecurity
				? Properties.Resources.DecryptPage_PasswordBanner
				: Properties.Resources.SecurityPage_CertificatePassword;
		}
		#endregion Methods
	}
}
