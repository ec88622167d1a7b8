/*
 * Defines an application exception whose ToString joins three localized parts: the message, a
 * possible cause and a possible solution. Each part is prefixed by a resource label and separated
 * by CRLF. Cause and Solution default to a resource text and can be set only by subclasses. The
 * three subclasses take all three texts from resources, putting the file name in for {file} where
 * one is given.
 */
using System;

namespace TeltaDex
{
    public class SellanexException : ApplicationException
    {
        private string _cause = Properties.Resources.SellanexException_Unknown;
        private string _solution = Properties.Resources.SellanexException_Unknown;
        /// <summary>
        /// The getters are private, so only ToString in this class reads these values; subclasses
        /// can only write them.
        /// </summary>
        protected string Cause { private get { return _cause; } set { _cause = value; } }
        protected string Solution { private get { return _solution; } set { _solution = value; } }

        public SellanexException(string message)
            : base(message)
        {
        }

        public override string ToString()
        {
            string msg = Properties.Resources.SellanexException_ErrorMessage + Message + "\r\n";
            msg += Properties.Resources.SellanexException_PossibleCause + Cause + "\r\n";
            msg += Properties.Resources.SellanexException_PossibleSolution + Solution;

            return msg;
        }
    }

    public class InvalidCertificateFile : SellanexException
    {
        public InvalidCertificateFile()
            : base(Properties.Resources.InvalidCertificateFile)
        {
            Cause = Properties.Resources.InvalidCertificateFileCause;
            Solution = Properties.Resources.InvalidCertificateFileSolution;
        }
    }

    public class FileAccessFailed : SellanexException
    {
        public FileAccessFailed(string fileName)
            : base(Properties.Resources.FileAccessFailed.Replace("{file}", fileName))
        {
            Cause = Properties.Resources.FileAccessFailedCause.Replace("{file}", fileName);
            Solution = Properties.Resources.FileAccessFailedSolution.Replace("{file}", fileName);
        }
    }

    public class UnableToReadImageFile : SellanexException
    {
        public UnableToReadImageFile(string fileName)
            : base(Properties.Resources.UnableToReadImageFile.Replace("{file}", fileName))
        {
            Cause = Properties.Resources.UnableToReadImageFileCause.Replace("{file}", fileName);
            Solution = Properties.Resources.UnableToReadImageFileSolution.Replace("{file}", fileName);
        }
    }
}
