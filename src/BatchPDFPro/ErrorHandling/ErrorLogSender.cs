/*
 * Builds a plain-text error report from an exception and mails it on a background task, skipping
 * everything when the network is reported unavailable. The report holds the user name, the OS
 * version string and the product version, then the message, stack trace, target site, source and
 * data of the exception and of each inner exception. Each deeper layer is indented one more tab. A
 * failed send is logged through NLog and not raised.
 */
using BatchPDFPro.Utilities;

using NLog;

using QiHe.CodeLib.Net;

using System;
using System.Threading.Tasks;
using TeltaDex;

namespace BatchPDFPro.ErrorHandling
{
    public static class ErrorLogSender
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Returns as soon as the task is queued, so callers never wait on the mail send or see its
        /// errors.
        /// </summary>
        public static void SendLog(Exception ex)
        {
            if (!NetworkStatus.IsAvailable)
            {
                // Cancel send log if the network isn't available
                return;
            }
            Task.Factory.StartNew(()=>
            {
                // Must re-calaulate user, os and program info everytime the exception occurs.
                string sender = "User: " + Environment.UserName + "\r\n";
                string system = "OS: " + Environment.OSVersion.VersionString + "\r\n";
                string product = "Product: Batch PDF Pro " + Global.CurrentLocalVersion.ToString(3) + "\r\n";
                string errorLogs = string.Empty;
                string indent = string.Empty; // Initially there should be no indent.
                // The loop reassigns the captured parameter ex. An exception with one inner
                // exception yields the outer fields with no indent, then the inner fields each
                // prefixed by one tab.
                while(ex != null){
                    errorLogs +=  indent + "Message: " + ex.Message + "\r\n" +
                                    indent + "StackTrace: " + ex.StackTrace + "\r\n" +
                                    indent + "TargetSite: " + ex.TargetSite + "\r\n" +
                                    indent + "Source: " + ex.Source + "\r\n" +
                                    indent + "Data: " + ex.Data;
                    indent += "\t"; // Indentation for every InnerException layer.
                    ex = ex.InnerException;
                }
                string finalContent = sender + system + product + errorLogs;
                try
                {
                    EmailSender.Send("reports@mail.example", "support@mail.example", "Batch PDF Pro Error Report", finalContent);
                }
                catch(Exception exception)
                {
                    logger.ErrorException("Unable to send email", exception);
                }
            });
        }

    }
}
