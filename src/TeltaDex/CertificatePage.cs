/*
 * On each tab change, reloads the subclass's certificate subgroup, and refreshes the certificate
 * menu items only while this page is the current one.
 */
namespace TeltaDex
{
	internal abstract class CertificatePage<TOptionType> : DestinationPage<TOptionType> where TOptionType : BaseOption, new()
	{
		protected abstract void LoadCertificateSubgroup();
		protected bool IsSignatureValid
		{
			get
			{
				return Global.Certificate.Enabled
				       && Global.Certificate.IsValid;
			}
		}

		public override void OnTabPageChanged()
		{
			base.OnTabPageChanged();
			LoadCertificateSubgroup();

			if (Global.CurrentPage == this)
				Global.Certificate.RefreshMenuItems();
		}
	}
}
