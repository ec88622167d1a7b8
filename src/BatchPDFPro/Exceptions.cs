using System;
using System.Text;
using BatchPDFPro.Properties;

namespace BatchPDFPro {
	#region SellanexException

	/// <summary>
	/// SellanexException is the base class of all the exceptions that
	/// will be thrown by the BatchPDFPro.
	/// </summary>
	public class SellanexException : ApplicationException {
		/// <summary>
		/// Cause and Solution default to the unknown text; subclasses set them in their
		/// constructors.
		/// </summary>
		private string _cause = Resources.SellanexException_Unknown;
		private string _solution = Resources.SellanexException_Unknown;

		public SellanexException(string message) : base(message) {
		}

		/// <summary>
		/// innerException must not be null, because its Message is read before the base constructor
		/// runs.
		/// </summary>
		public SellanexException(Exception innerException) : base(innerException.Message, innerException) {
		}

		/// <summary>
		/// The error cause will be provided to the user in the MessageBox.
		/// </summary>
		protected string Cause {
			// Subclasses can only set Cause and Solution; only ToString reads them.
			private get { return _cause; }
			set { _cause = value; }
		}

		/// <summary>
		/// A feasible solution will be provided to the user in the MessageBox.
		/// </summary>
		protected string Solution {
			private get { return _solution; }
			set { _solution = value; }
		}

		/// <summary>
		/// Builds the text shown to the user: message, cause, solution, then the inner exception's
		/// stack trace if there is one, otherwise this exception's own, which is empty until it is
		/// thrown.
		/// </summary>
		public override string ToString() {
			var sb = new StringBuilder();

			// Show simple message
			sb.Append(Resources.SellanexException_ErrorMessage + Message + "\r\n");
			sb.Append(Resources.SellanexException_PossibleCause + Cause + "\r\n");
			sb.Append(Resources.SellanexException_PossibleSolution + Solution + "\r\n");

			// Show details
			sb.Append(Resources.SellanexException_Detail + (InnerException != null ? InnerException.StackTrace : StackTrace));

			return sb.ToString();
		}
	}

	#endregion SellanexException

	#region Certificate Exceptions

	public class InvalidCertificateFile : SellanexException {
		public InvalidCertificateFile()
			: base(Resources.InvalidCertificateFile) {
			Cause = Resources.InvalidCertificateFileCause;
			Solution = Resources.InvalidCertificateFileSolution;
		}
	}

	#endregion Certificate Exceptions

	#region File Exceptions

	public class FileAccessFailed : SellanexException {
		public FileAccessFailed(string fileName)
			: base(Resources.FileAccessFailed.Replace("{file}", fileName)) {
			Cause = Resources.FileAccessFailedCause.Replace("{file}", fileName);
			Solution = Resources.FileAccessFailedSolution.Replace("{file}", fileName);
		}
	}

	#endregion File Exceptions

	#region Image Exceptions

	public class UnableToReadImageFile : SellanexException {
		public UnableToReadImageFile(string fileName)
			: base(Resources.UnableToReadImageFile.Replace("{file}", fileName)) {
			Cause = Resources.UnableToReadImageFileCause.Replace("{file}", fileName);
			Solution = Resources.UnableToReadImageFileSolution.Replace("{file}", fileName);
		}
	}

	#endregion Image Exceptions
}
