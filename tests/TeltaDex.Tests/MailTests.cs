using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using BatchPDFPro.Controls;
using Xunit;
using Button = Elegant.Ui.Button;
using TextBox = Elegant.Ui.TextBox;

namespace TeltaDex.Tests
{
    public class MailTests
    {
        static string Resource(string name)
        {
            return new ResourceManager("TeltaDex.Properties.Resources", typeof(MainForm).Assembly).GetString(name);
        }

        static void Fill(FeedbackWindow window, string name, string email, string message)
        {
            App.Field<TextBox>(window, "nameBox").Text = name;
            App.Field<TextBox>(window, "emailBox").Text = email;
            App.Field<TextBox>(window, "messageBox").Text = message;
        }

        [Fact]
        public void FeedbackMailArrivesWithSubjectBodyAndZipAndTheResultIsShown()
        {
            var zip = Path.Combine(App.NewFolder(), "logs.zip");
            var bytes = Enumerable.Range(0, 300).Select(i => (byte) i).ToArray();
            File.WriteAllBytes(zip, bytes);
            var message = "Feedback " + Guid.NewGuid().ToString("N");
            // The window's controls are to be touched on its own thread only (Mono itself passes a Close from another).
            Control.CheckForIllegalCrossThreadCalls = true;
            var smtp = new SmtpListener();
            try
            {
                FeedbackWindow window = null;
                App.Run(() =>
                {
                    App.Field<Button>(App.Form, "FeedbackButton").PerformClick();
                    window = Application.OpenForms.OfType<FeedbackWindow>().Single();
                    Fill(window, "Al", "al@mail.test", message);
                    // Stands for the pick in the Attach button's file dialog.
                    typeof(FeedbackWindow).GetProperty("AttachedFilePath", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(window, zip);
                    App.Field<Button>(window, "sendFeedback").PerformClick();
                });

                var mail = smtp.WaitFor(message);
                Assert.Contains("Subject: Feedback from Al (al@mail.test)", mail);
                Assert.Contains("filename=logs.zip", mail);
                Assert.Contains(Convert.ToBase64String(bytes), mail.Replace("\r\n", ""));
                App.Run(() => App.WaitUntil(() => window.IsDisposed && Application.OpenForms.Cast<Form>()
                    .Any(f => f.Controls.Cast<Control>().Any(c => c.Text == Resource("FeedbackSuccessfullySent"))), 30));
            }
            finally
            {
                smtp.Dispose();
                Control.CheckForIllegalCrossThreadCalls = false;
            }
        }

        [Fact]
        public void AnInvalidEmailAddressKeepsSendDisabled()
        {
            App.Run(() =>
            {
                using (var window = new FeedbackWindow())
                {
                    var send = App.Field<Button>(window, "sendFeedback");
                    Fill(window, "Al", "al@mail", "Hello");
                    Assert.False(send.Enabled);
                    App.Field<TextBox>(window, "emailBox").Text = "al@mail.test";
                    Assert.True(send.Enabled);
                }
            });
        }

        [Fact]
        public void AFailedItemsErrorReportArrives()
        {
            var name = "vanished" + Guid.NewGuid().ToString("N");
            var file = Path.Combine(App.NewFolder(), name + ".txt");
            File.WriteAllText(file, "gone");
            using (var smtp = new SmtpListener())
            {
                Assert.Equal(new[] { "Error" }, App.RunPage("TextToPdfPage", new[] { file }, () => File.Delete(file)));
                var mail = smtp.WaitFor(name);
                Assert.Contains("Subject: Batch PDF Pro Error Report", mail);
            }
        }
    }
}
