/*
 * Defines an application exception that carries a localized message plus a possible cause and
 * solution, and three specific errors that fill these from resource strings. Subclasses pass the
 * message to the base constructor and then set Cause and Solution, which hold the unknown text
 * until set. ToString joins message, cause, solution and a stack trace into one user-facing
 * report.
 */
using System;
using QiHe.CodeLib.Net;
using BatchPDFPro.Properties;

namespace BatchPDFPro.ErrorHandling
{
    public class SellanexException : ApplicationException
    {
        string _cause = Resources.SellanexException_Unknown;
        string _solution = Resources.SellanexException_Unknown;
        public SellanexException(string message)
            : base(message) {
        }

        /// <summary>
        /// Reuses the inner exception's message, so innerException must not be null.
        /// </summary>
        public SellanexException(Exception innerException)
            : base(innerException.Message, innerException) {
        }
        
        /// <summary>
        /// Subclasses may set these, but only this class can read them, so they surface only
        /// through ToString.
        /// </summary>
        protected string Cause { private get { return _cause; } set { _cause = value; } }
        protected string Solution { private get { return _solution; } set { _solution = value; } }

        public override string ToString() {
            // The detail part shows the inner exception's stack trace when there is one, otherwise
            // this exception's own.
            return Resources.SellanexException_ErrorMessage + this.Message + "\r\n" +
                Resources.SellanexException_PossibleCause + Cause + "\r\n" +
                Resources.SellanexException_PossibleSolution + Solution + "\r\n" +
                Resources.SellanexException_Detail + (this.InnerException != null ? this.InnerException.StackTrace : this.StackTrace);
        }
    }
    public class InvalidCertificateFile : SellanexException {
        public InvalidCertificateFile()
            : base(Resources.InvalidCertificateFile){
            Cause = Resources.InvalidCertificateFileCause;
            Solution = Resources.InvalidCertificateFileSolution;
        }
    }
    public class FileAccessFailed : SellanexException {
        /// <summary>
        /// Each {file} placeholder in the three resource texts is replaced by fileName. For
        /// example, a text like "Cannot open {file}" with "a.pdf" becomes "Cannot open a.pdf".
        /// </summary>
        public FileAccessFailed(string fileName)
            : base(Resources.FileAccessFailed.Replace("{file}", fileName)) {
            Cause = Resources.FileAccessFailedCause.Replace("{file}", fileName);
            Solution = Resources.FileAccessFailedSolution.Replace("{file}", fileName);
        }
    }
    public class UnableToReadImageFile : SellanexException
    {
        public UnableToReadImageFile(string fileName)
            : base(Resources.UnableToReadImageFile.Replace("{file}", fileName))
        {
            Cause = Resources.UnableToReadImageFileCause.Replace("{file}", fileName);
            Solution = Resources.UnableToReadImageFileSolution.Replace("{file}", fileName);
        }
    }
}
