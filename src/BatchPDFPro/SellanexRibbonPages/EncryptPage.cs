/*
 * Defines the option lists for the encryption page and the logic that turns its inputs into an
 * EncryptOption for a PdfEncryptor actor. Ready decides whether the inputs are enough to run.
 * PageOption reads the password or certificate fields, the permission choices and the chosen
 * cipher index. Each item class shows its description through ToString and takes its Id from a
 * counter kept per class.
 */
using Elegant.Ui;
using BatchPDFPro.Utilities;
using BatchPDFPro.Actors;
using System;
using System.Windows.Forms;
using TeltaDex;

namespace BatchPDFPro.SellanexRibbonPages
{
	#region Internal Classes

	internal enum PrintingPermissionId
	{
		None,
		DegradedPrinting,
		Printing
	}

	internal enum EditingPermissionId
	{
		None,
		Assembly,
		AnotationFormFillIn,
		FillInOnly,
		AnnotationOnly,
		Modify,
		AllPermission,
	}

	internal class PrintingPermission
	{
		public PrintingPermissionId Id;
		readonly string _description;
		/// <summary>
		/// Shared counter: each new instance takes the current value and then advances it, so ids
		/// follow the order of construction.
		/// </summary>
		static PrintingPermissionId _currentId;
		public PrintingPermission(string description) {
			Id = _currentId;
			_currentId++;
			_description = description;
		}
		public override string ToString() {
			return _description;
		}
	}

	internal class EditingPermission
	{
		public EditingPermissionId Id;
		readonly string _description;
		static EditingPermissionId _currentId;
		public EditingPermission(string description) {
			Id = _currentId;
			_currentId++;
			_description = description;
		}
		public override string ToString() {
			return _description;
		}
	}

	internal class EncryptionType
	{
		public int Id;
		readonly string _description;
		static int _currentId;
		public EncryptionType(string description) {
			Id = _currentId;
			_currentId++;
			_description = description;
		}
		public override string ToString() {
			return _description;
		}
	}

	#endregion

	partial class EncryptPage : SecurityPage
	{
		#region Properties

		public override string ActionName
		{
			get { return Properties.Resources.EncryptPage_ActionName; }
		}

		protected override bool Ready
		{
			get
			{
				var certPage = Global.Certificate;

				// Password mode needs a non-blank owner or open password. The certificate branch
				// needs an enabled, valid certificate page that has a default certificate.
				bool ready = (IsPasswordSecurity && !string.IsNullOrEmpty(OwnerPassword.Text.Trim()))
					|| (IsPasswordSecurity && !string.IsNullOrEmpty(_openPassword.Text.Trim()))
					|| (certPage != null && certPage.Enabled && certPage.IsValid && certPage.DefaultCertificate != null);

				// A non-blank owner password must also equal the confirmation exactly, without
				// trimming, so owner "abc" with confirmation "abc " leaves the page not ready.
				if (ready && IsPasswordSecurity && !String.IsNullOrEmpty(OwnerPassword.Text.Trim()))
					ready = OwnerPassword.Text == _confirmOwnerPassword.Text;

				return ready;
			}
		}

		/// <summary>
		/// Order matters because PageOption passes the combo's SelectedIndex, so 0 is RC 40 and 3
		/// is AES 256; the designer selects 2, which is AES 128.
		/// </summary>
		private static readonly EncryptionType[] EncryptionTypes = {
			new EncryptionType("RC 40"),
			new EncryptionType("RC 128"),
			new EncryptionType("AES 128"),
			new EncryptionType("AES 256"),
		};

		private static readonly PrintingPermission[] PrintingPermissions = {
			new PrintingPermission(Properties.Resources.EncryptPage_None),
			new PrintingPermission(Properties.Resources.EncryptPage_LowResolution),
			new PrintingPermission(Properties.Resources.EncryptPage_HighResolution)
		};

		#endregion Properties

		#region Methods (protected)

		protected override SecurityOption PageOption
		{
			get
			{
				var option = new EncryptOption
				{
					SecurityLevel = SecurityLevel
				};

				if (SecurityLevel == SecurityLevelId.CertificateSecurity)
				{
					// In certificate mode the open-password box supplies the certificate password,
					// which is written into the shared default certificate.
					Global.Certificate.DefaultCertificate.Password = _openPassword.Text.Trim();
					option.Certificate = Global.Certificate.DefaultCertificate;
					option.CanBeParallel = false;
				}
				else
				{
					var openPassword = _openPassword.Text.Trim();

					// An empty owner password falls back to the open password, so a blank owner
					// with open "x" gives "x" for both.
					option.OwnerPassword = !string.IsNullOrEmpty(OwnerPassword.Text.Trim()) ? OwnerPassword.Text.Trim(): openPassword;

					option.OpenPassword = openPassword;

					option.CanBeParallel = true;
				}

				option.Permission = Permission;

				option.EncryptionType = _encryptionType.SelectedIndex;

				return option;
			}
		}

		protected override void InitializeActor()
		{
			Actor = new Actors.PdfEncryptor();
		}
		#endregion Methods
	}
}
