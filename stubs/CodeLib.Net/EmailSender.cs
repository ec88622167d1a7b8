// Stands in for QiHe.CodeLib.Net's EmailSender: sends mail with System.Net.Mail through the SMTP server named by the
// SmtpHost and SmtpPort appSettings of the program's .config.
using System;
using System.Configuration;
using System.Net.Mail;

namespace QiHe.CodeLib.Net
{
    public static class EmailSender
    {
        /// <summary>
        /// Throws when the mail cannot be delivered.
        /// </summary>
        public static void Send(string from, string to, string subject, string body)
        {
            using (var message = new MailMessage(from, to, subject, body))
            using (var client = CreateClient())
            {
                client.Send(message);
            }
        }

        /// <summary>
        /// Returns false instead of throwing when the mail cannot be delivered.
        /// </summary>
        public static bool Send(MailMessage message)
        {
            try
            {
                using (var client = CreateClient())
                {
                    client.Send(message);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static SmtpClient CreateClient()
        {
            string host = ConfigurationManager.AppSettings["SmtpHost"] ?? "localhost";
            string port = ConfigurationManager.AppSettings["SmtpPort"];
            return new SmtpClient(host, string.IsNullOrEmpty(port) ? 25 : int.Parse(port));
        }
    }
}
