/*
 * Emails an exception report from a background task, and does nothing when the network is
 * unavailable. The text holds the user name, OS version and product version, then each exception
 * in the InnerException chain, indented one more tab per level. Send failures are logged through
 * NLog and not rethrown, and the caller never waits for the send.
 */
using System;
using System.Threading.Tasks;
using NLog;
using QiHe.CodeLib.Net;

namespace BatchPDFPro {
	public static class ErrorLogSender {
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		public static void SendLog(Exception ex) {
			if (!NetworkStatus.IsAvailable)
				return;

			Task.Run(() => {
				string userInfo = "User: " + Environment.UserName + "\r\n";
				string SOInfo = "OS: " + Environment.OSVersion.VersionString + "\r\n";
				string productInfo = "Product: Batch PDF Pro " + Global.CurrentLocalVersion.ToString(3) + "\r\n";
				string exceptionInfo = string.Empty;

				string indent = string.Empty;

				while (ex != null) {
					exceptionInfo += indent + "Message: " + ex.Message + "\r\n" +
									 indent + "StackTrace: " + ex.StackTrace + "\r\n" +
									 indent + "TargetSite: " + ex.TargetSite + "\r\n" +
									 indent + "Source: " + ex.Source + indent +
									 "Data: " + ex.Data;
					indent += "\t";
					ex = ex.InnerException;
				}

				string content = userInfo + SOInfo + productInfo + exceptionInfo;
				try {
					EmailSender.Send("reports@mailer.example", "support@vendor.example", "Batch PDF Pro Error Report", content);
				} catch (Exception e) {
					logger.ErrorException("Unable to send email", e);
				}
			});
		}
	}
}
