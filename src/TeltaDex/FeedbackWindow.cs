/*
 * Shows a feedback form whose name, email and message boxes gate a send button, then mails the
 * entered text to a fixed support address. Each text change runs UpdateSendButton, which also
 * copies the three fields into Global. Clicking send hides the form and starts a worker thread
 * running SendFeedbackMail. That worker reads the fields and reports the result through the main
 * window, marshalling back to the UI thread with Invoke. The form is closed only at the end of
 * that worker, so the hidden form must stay alive until then.
 */
using System;
using System.Drawing;
using System.Net.Mail;
using System.Threading;
using System.Windows.Forms;
using Cyrovo.Utility;
using Elegant.Ui;
using Button = Elegant.Ui.Button;
using TextBox = Elegant.Ui.TextBox;

#pragma warning disable 1591

namespace TeltaDex
{
    public class FeedbackWindow : System.Windows.Forms.Form
    {
        public FeedbackWindow()
        {
            InitializeComponent();
            LocalizeStrings();
        }

        /// <summary>
        /// These getters read the controls directly, so they belong on the UI thread, which is why
        /// SendFeedbackMail fetches them through Invoke.
        /// </summary>
        private string UserName
        {
            get { return nameBox.Text; }
        }

        private string Email
        {
            get { return emailBox.Text; }
        }

        private string Message
        {
            get { return messageBox.Text; }
        }

        /// <summary>
        /// Stays null until a zip file is picked, and SendFeedbackMail attaches it only if it is
        /// non-empty and the file still exists.
        /// </summary>
        private string AttachedFilePath { get; set; }

        /// <summary>
        /// Runs on every keystroke in the three editable boxes. Name "Al" passes the two-character
        /// minimum, but message "Hi" keeps the button disabled until it reaches five characters.
        /// The email check is left to Helper.
        /// </summary>
        private void UpdateSendButton()
        {
            Global.LastUsedUserName = UserName;
            Global.LastUsedEmailAddress = Email;
            Global.LastUsedMessage = Message;
            sendFeedback.Enabled = (UserName.Length >= MinimumNameLength
                && Message.Length >= MinimumMessageLength
                && Helper.IsValidEmailAddress(Email));
        }

        /// <summary>
        /// Replaces the designer's fixed texts with resource strings and fills the {Email} and
        /// {AppName} placeholders of the To box text.
        /// </summary>
        private void LocalizeStrings()
        {
            attachFile.Text = Properties.Resources.FeedbackWindow_AttachFile;
            sendFeedback.Text = Properties.Resources.FeedbackWindow_Send;

            toBox.LabelAreaWidthTemplate = Properties.Resources.FeedbackWindow_LabelAreaTemplateText;
            toBox.LabelText = Properties.Resources.FeedbackWindow_To;
            toBox.Text = Properties.Resources.FeedbackWindow_SupportTeam
                .Replace("{Email}", "support@vendor.example")
                .Replace("{AppName}", "Batch Text to PDF");

            nameBox.BannerText = Properties.Resources.FeedbackWindow_NameBoxBanner;
            nameBox.LabelText = Properties.Resources.FeedbackWindow_Name;
            nameBox.LabelAreaWidthTemplate = Properties.Resources.FeedbackWindow_LabelAreaTemplateText;

            emailBox.BannerText = Properties.Resources.FeedbackWindow_EmailBoxBanner;
            emailBox.LabelText = Properties.Resources.FeedbackWindow_Email;
            emailBox.LabelAreaWidthTemplate = Properties.Resources.FeedbackWindow_LabelAreaTemplateText;

            messageBox.BannerText = Properties.Resources.FeedbackWindow_MessageBoxBanner;
            messageBox.LabelText = Properties.Resources.FeedbackWindow_Message;
            messageBox.LabelAreaWidthTemplate = Properties.Resources.FeedbackWindow_LabelAreaTemplateText;

            Text = Properties.Resources.FeedbackWindow_Title;
        }

        private void FromBoxTextChanged(object sender, EventArgs e)
        {
            UpdateSendButton();
        }

        private void EmailBoxTextChanged(object sender, EventArgs e)
        {
            UpdateSendButton();
        }

        private void MessageBoxTextChanged(object sender, EventArgs e)
        {
            UpdateSendButton();
        }

        private void SendFeedbackClick(object sender, EventArgs e)
        {
            // The mail is sent off the UI thread so the form stays responsive. Hide rather than
            // Close keeps the form's handle alive, because the worker later calls Invoke on this
            // form.
            var thread = new Thread(SendFeedbackMail);
            thread.Start();
            Hide();
        }

        private const int MinimumNameLength = 2;
        private const int MinimumMessageLength = 5;

        private void AttachFileClick(object sender, EventArgs e)
        {
            // Only the first selected file is kept, and picking again replaces the earlier choice.
            FilesSelectorWrapper.GetFiles(FileFormat.ZipFiles.SimpleFilterString, false, files => { AttachedFilePath = files[0]; });
        }

        private void FeedbackWindowShown(object sender, EventArgs e)
        {
            // Stretches the message box so its bottom lines up with the send button's: with the
            // designer layout that is 225 + 100 - 192 = 133.
            messageBox.Height = sendFeedback.Bottom - messageBox.Top;
        }

        #region Auto-generated

        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private Button sendFeedback;
        private Button attachFile;
        private TextBox toBox;
        private TextBox nameBox;
        private TextBox emailBox;
        private TextBox messageBox;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            sendFeedback = new Button();
            attachFile = new Button();
            toBox = new TextBox();
            nameBox = new TextBox();
            emailBox = new TextBox();
            messageBox = new TextBox();
            SuspendLayout();
            // 
            // sendFeedback
            // 
            sendFeedback.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            sendFeedback.Enabled = false;
            sendFeedback.Id = "e1e4c6a8-eddc-49d7-a9a3-a7998c9c27e2";
            sendFeedback.LargeImages.Images.AddRange(new[] {
                new ControlImage("Default", Properties.Resources.SendFeedback),
                new ControlImage("Normal", Properties.Resources.SendFeedback)});
            sendFeedback.Location = new Point(621, 225);
            sendFeedback.Name = "sendFeedback";
            sendFeedback.Size = new Size(100, 100);
            sendFeedback.SmallImages.Images.AddRange(new[] {
                new ControlImage("Default", Properties.Resources.SendFeedback),
                new ControlImage("Normal", Properties.Resources.SendFeedback)});
            sendFeedback.TabIndex = 5;
            sendFeedback.Text = "Send";
            sendFeedback.TextAlign = ContentAlignment.BottomCenter;
            sendFeedback.TextImageRelation = TextImageRelation.ImageAboveText;
            sendFeedback.Click += SendFeedbackClick;
            // 
            // attachFile
            // 
            attachFile.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            attachFile.Id = "8dbdcba2-44e0-4a92-a367-d309edbbecff";
            attachFile.LargeImages.Images.AddRange(new[] {
                new ControlImage("Default", Properties.Resources.Attach),
                new ControlImage("Normal", Properties.Resources.Attach)});
            attachFile.Location = new Point(621, 105);
            attachFile.Name = "attachFile";
            attachFile.Size = new Size(100, 100);
            attachFile.SmallImages.Images.AddRange(new[] {
                new ControlImage("Default", Properties.Resources.Attach),
                new ControlImage("Normal", Properties.Resources.Attach)});
            attachFile.TabIndex = 4;
            attachFile.Text = "Attach";
            attachFile.TextAlign = ContentAlignment.BottomCenter;
            attachFile.TextImageRelation = TextImageRelation.ImageAboveText;
            attachFile.Click += AttachFileClick;
            // 
            // toBox
            // 
            toBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            toBox.Id = "c68d8852-f1f6-4bbe-b591-f8a34e72c081";
            toBox.InformativenessMaximumLevel = "Elegant.Ui.TextBoxInformativenessLevel:TextBoxWithLabel";
            toBox.InformativenessMinimumLevel = "Elegant.Ui.TextBoxInformativenessLevel:TextBoxWithLabel";
            toBox.LabelAreaWidthTemplate = "Message: ";
            toBox.LabelText = "To: ";
            toBox.Location = new Point(25, 21);
            toBox.Name = "toBox";
            toBox.ReadOnly = true;
            toBox.Size = new Size(452, 24);
            toBox.TabIndex = 100;
            toBox.Text = "support@vendor.example - TeltaDex Support";
            toBox.TextEditorWidth = 276;
            // 
            // nameBox
            // 
            nameBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            nameBox.BannerText = "Your name goes here";
            nameBox.Id = "0ed46471-ff79-4cb9-8be3-b2a349db007e";
            nameBox.InformativenessMaximumLevel = "Elegant.Ui.TextBoxInformativenessLevel:TextBoxWithLabel";
            nameBox.InformativenessMinimumLevel = "Elegant.Ui.TextBoxInformativenessLevel:TextBoxWithLabel";
            nameBox.LabelAreaWidthTemplate = "Message: ";
            nameBox.LabelText = "Name: ";
            nameBox.Location = new Point(25, 77);
            nameBox.Name = "nameBox";
            nameBox.Size = new Size(452, 24);
            nameBox.TabIndex = 1;
            nameBox.TextEditorWidth = 276;
            nameBox.TextChanged += FromBoxTextChanged;
            // 
            // emailBox
            // 
            emailBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            emailBox.BannerText = "Your Email Address";
            emailBox.Id = "69e9face-bad7-4010-907c-3015f823c7ef";
            emailBox.InformativenessMaximumLevel = "Elegant.Ui.TextBoxInformativenessLevel:TextBoxWithLabel";
            emailBox.InformativenessMinimumLevel = "Elegant.Ui.TextBoxInformativenessLevel:TextBoxWithLabel";
            emailBox.LabelAreaWidthTemplate = "Message: ";
            emailBox.LabelText = "EMail: ";
            emailBox.Location = new Point(25, 135);
            emailBox.Name = "emailBox";
            emailBox.Size = new Size(452, 24);
            emailBox.TabIndex = 2;
            emailBox.TextEditorWidth = 276;
            emailBox.TextChanged += EmailBoxTextChanged;
            // 
            // messageBox
            // 
            messageBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            messageBox.BannerText = "A thought or bug report";
            messageBox.Id = "c6c6dfde-cf2e-46f5-8f7e-ccd194bae0ab";
            messageBox.InformativenessMaximumLevel = "Elegant.Ui.TextBoxInformativenessLevel:TextBoxWithLabel";
            messageBox.InformativenessMinimumLevel = "Elegant.Ui.TextBoxInformativenessLevel:TextBoxWithLabel";
            messageBox.LabelAreaWidthTemplate = "Message: ";
            messageBox.LabelText = "Message: ";
            messageBox.Location = new Point(25, 192);
            messageBox.Multiline = true;
            messageBox.Name = "messageBox";
            messageBox.Size = new Size(581, 133);
            messageBox.TabIndex = 3;
            messageBox.TextEditorWidth = 510;
            messageBox.TextChanged += MessageBoxTextChanged;
            // 
            // FeedbackWindow
            // 
            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(731, 333);
            Controls.Add(messageBox);
            Controls.Add(emailBox);
            Controls.Add(nameBox);
            Controls.Add(toBox);
            Controls.Add(sendFeedback);
            Controls.Add(attachFile);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Name = "FeedbackWindow";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Tell us what you think";
            Shown += FeedbackWindowShown;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #endregion

        private void SendFeedbackMail()
        {
            string userName = null, email = null, body = null;
            // Invoke blocks until the delegate has run on the UI thread, so the three locals are
            // filled before the message is built.
            Invoke((MethodInvoker)(() => { userName = UserName; email = Email; body = Message; }));
            var msg = new MailMessage("feedback@mail.example", "support@vendor.example")
            {
                Subject = Properties.Resources.FeedbackWindow_SubjectTemplate
                    .Replace("{UserName}", userName)
                    .Replace("{Email}", email),
                Body = body
            };
            if (!string.IsNullOrEmpty(AttachedFilePath) && System.IO.File.Exists(AttachedFilePath)) {
                msg.Attachments.Add(new Attachment(AttachedFilePath));
            }

            bool success = QiHe.CodeLib.Net.EmailSender.Send(msg);

            // On failure the support address is filled into the {SupportEmail} placeholder of the
            // error text.
            string message = success
                ? Properties.Resources.FeedbackSuccessfullySent
                : Properties.Resources.ErrorSendingFeedback.Replace("{SupportEmail}", "support@vendor.example");
            // Showing the result and closing both touch UI objects, so they run back on the UI
            // thread.
            Invoke((MethodInvoker)(() =>
            {
                Global.MainWindow.ShowInformation(message);

                Close();
            }));
        }
    }
}
