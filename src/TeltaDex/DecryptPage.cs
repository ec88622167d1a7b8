using System.Windows.Forms;
using TeltaDex.Properties;

namespace TeltaDex
{
	internal class DecryptPage : SecurityPage
	{
		public override string ActionName
		{
			get
			{
				return Resources.DecryptPage_ActionName;
			}
		}

		protected override SecurityOption PageOption
		{
			get
			{
				Global.Certificate.DefaultCertificate.Password = this.OwnerPassword.Text;
				var so = new SecurityOption { SecurityLevel = SecurityLevel };

				if (SecurityLevel == SecurityLevelId.CertificateSecurity)
				{
					so.Certificate = Global.Certificate.DefaultCertificate;
					so.CanBeParallel = false;
				}
				else
				{
					so.OwnerPassword = this.OwnerPassword.Text;
					so.CanBeParallel = true;
				}
				return so;
			}
		}

		protected override void InitializeActor()
		{
			Actor = new PdfDecryptor();
		}

		public override void UpdatePage()
		{
			if (!ComponentsInitialized)
			{
				return;
			}

			base.UpdatePage();

			if (Global.MainWindow.IsBusy)
			{
				return;
			}

			this.OwnerPassword.Enabled = true;
			if (base.IsPasswordSecurity)
			{
				this.OwnerPassword.BannerText = Resources.DecryptPage_PasswordBanner;
			}
			else
			{
				this.OwnerPassword.BannerText = Resources.SecurityPage_CertificatePassword;
			}
		}
	}
}
