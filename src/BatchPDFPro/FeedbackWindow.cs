/*
 * A feedback form where the user enters a name, an email address and a message, and may attach a
 * file. Every text change stores these values in Global and re-checks whether Send may be enabled.
 * Send copies the inputs, hides the form and sends the mail on a worker task. When the send
 * finishes, the result is shown through the main window on the UI thread, and the form closes.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net.Mail;
using System.Threading.Tasks;
using System.Windows.Forms;
using BatchPDFPro.Properties;
using Elegant.Ui;
using QiHe.CodeLib.Net;
using Control = System.Windows.Forms.Control;

namespace BatchPDFPro
{
    public class FeedbackWindow : System.Windows.Forms.Form
    {
        /// <summary>
        /// A name of 2 characters such as "Al" passes, and a single letter does not.
        /// </summary>
        private const int MinimumNameLength = 2;
        /// <summary>
        /// A message such as "Hi!!" has 4 characters and keeps Send disabled, while "Hello" has 5
        /// and passes.
        /// </summary>
        private const int MinimumMessageLength = 5;
        private IContainer components;
        private Elegant.Ui.Button sendFeedback;
        private Elegant.Ui.Button attachFile;
        private Elegant.Ui.TextBox toBox;
        private Elegant.Ui.TextBox nameBox;
        private Elegant.Ui.TextBox emailBox;
        private Elegant.Ui.TextBox messageBox;

        public FeedbackWindow()
        {
            InitializeComponent();
            LocalizeStrings();
        }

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
        /// Path to a file to attach
        /// </summary>
        private string AttachedFilePath {get; set;}

        private void UpdateSendButton()
        {
            // The current inputs are written to Global on every change, even while they are still
            // invalid.
            Global.LastUsedUserName = UserName;
            Global.LastUsedEmailAddress = Email;
            Global.LastUsedMessage = Message;
            // Send is enabled only when all three checks pass at once. The designer starts the
            // button disabled.
            sendFeedback.Enabled = UserName.Length >= MinimumNameLength &&
                Message.Length >= MinimumMessageLength &&
                Helper.IsValidEmailAddress(Email);
        }

        /// <summary>
        /// Runs after InitializeComponent, so these resource strings replace the text set in the
        /// designer.
        /// </summary>
        private void LocalizeStrings()
        {
            attachFile.Text = Resources.FeedbackWindow_AttachFile;
            sendFeedback.Text = Resources.FeedbackWindow_Send;

            toBox.LabelAreaWidthTemplate = Resources.FeedbackWindow_LabelAreaTemplateText;
            toBox.LabelText = Resources.FeedbackWindow_To;
            // Fills the {Email} and {AppName} placeholders in the resource text.
            toBox.Text = Resources.FeedbackWindow_SupportTeam.Replace("{Email}", "support@vendor.example").Replace("{AppName}", "Batch PDF Pro");

            nameBox.BannerText = Resources.FeedbackWindow_NameBoxBanner;
            nameBox.LabelText = Resources.FeedbackWindow_Name;
            nameBox.LabelAreaWidthTemplate = Resources.FeedbackWindow_LabelAreaTemplateText;

            emailBox.BannerText = Resources.FeedbackWindow_EmailBoxBanner;
            emailBox.LabelText = Resources.FeedbackWindow_Email;
            emailBox.LabelAreaWidthTemplate = Resources.FeedbackWindow_LabelAreaTemplateText;

            messageBox.BannerText = Resources.FeedbackWindow_MessageBoxBanner;
            messageBox.LabelText = Resources.FeedbackWindow_Message;
            messageBox.LabelAreaWidthTemplate = Resources.FeedbackWindow_LabelAreaTemplateText;

            Text = Resources.FeedbackWindow_Title;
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
            // The values are read here on the UI thread because the worker task must not touch the
            // controls.
            var userName = UserName;
            var email = Email;
            var message = Message;
            var attachedFilePath = AttachedFilePath;
            Task.Run(() =>
            {
                var mail = new MailMessage("sender@vendor.example", "support@vendor.example")
                {
                    Subject = Resources.FeedbackWindow_SubjectTemplate.Replace("{UserName}", userName).Replace("{Email}", email), 
                    Body = message
                };
                // An empty path or a file that no longer exists is skipped, and the mail goes out
                // without an attachment.
                if (!string.IsNullOrEmpty(attachedFilePath) && IoUtils.FileExists(attachedFilePath))
                {
                    mail.Attachments.Add(new Attachment(attachedFilePath));
                }

                var success = EmailSender.Send(mail);
                // The result is chosen here on the worker thread and only the finished string goes
                // back to the UI thread.
                var tips = success ? Resources.FeedbackSuccessfullySent : Resources.ErrorSendingFeedback.Replace("{SupportEmail}", "support@vendor.example");
                // BeginInvoke moves back to the UI thread, where the notice can be shown and the
                // form closed.
                BeginInvoke((Action)(() =>
                {
                    Global.MainWindow.ShowInformation(tips);
                    Close();
                }));
            });
            // Hide runs at once, so the form disappears before the send completes. Close later
            // ends it for good.
            Hide();
        }

        private void AttachFileClick(object sender, EventArgs e)
        {
            FilesSelectorWrapper.GetFiles(FileFormat.ZipFiles.SimpleFilterString, false, files =>
            {
                // Only the first selected path is kept, and a later selection replaces it.
                AttachedFilePath = files[0];
            });
        }

        private void FeedbackWindowShown(object sender, EventArgs e)
        {
            // With the designer sizes, the button's bottom is 225 + 100 = 325 and the box's top is
            // 192, so the height becomes 133, which lines up the two bottom edges.
            messageBox.Height = sendFeedback.Bottom - messageBox.Top;
        }

        protected override void Dispose(bool disposing)
        {
            // components is never assigned in this class, so the null check is what keeps this
            // call from running.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.sendFeedback = new Elegant.Ui.Button();
            this.attachFile = new Elegant.Ui.Button();
            this.toBox = new Elegant.Ui.TextBox();
            this.nameBox = new Elegant.Ui.TextBox();
            this.emailBox = new Elegant.Ui.TextBox();
            this.messageBox = new Elegant.Ui.TextBox();
            this.SuspendLayout();
            // 
            // sendFeedback
            // 
            this.sendFeedback.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.sendFeedback.Enabled = false;
            this.sendFeedback.Id = "e1e4c6a8-eddc-49d7-a9a3-a7998c9c27e2";
            this.sendFeedback.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
            new Elegant.Ui.ControlImage("Default", global::BatchPDFPro.Properties.Resources.SendFeedback),
            new Elegant.Ui.ControlImage("Normal", global::BatchPDFPro.Properties.Resources.SendFeedback)});
            this.sendFeedback.Location = new System.Drawing.Point(621, 225);
            this.sendFeedback.Name = "sendFeedback";
            this.sendFeedback.Size = new System.Drawing.Size(100, 100);
            this.sendFeedback.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
            new Elegant.Ui.ControlImage("Default", global::BatchPDFPro.Properties.Resources.SendFeedback),
            new Elegant.Ui.ControlImage("Normal", global::BatchPDFPro.Properties.Resources.SendFeedback)});
            this.sendFeedback.TabIndex = 5;
            this.sendFeedback.Text = "Send";
            this.sendFeedback.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.sendFeedback.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.sendFeedback.Click += new System.EventHandler(this.SendFeedbackClick);
            // 
            // attachFile
            // 
            this.attachFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.attachFile.Id = "8dbdcba2-44e0-4a92-a367-d309edbbecff";
            this.attachFile.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
            new Elegant.Ui.ControlImage("Default", global::BatchPDFPro.Properties.Resources.Attach),
            new Elegant.Ui.ControlImage("Normal", global::BatchPDFPro.Properties.Resources.Attach)});
            this.attachFile.Location = new System.Drawing.Point(621, 105);
            this.attachFile.Name = "attachFile";
            this.attachFile.Size = new System.Drawing.Size(100, 100);
            this.attachFile.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
            new Elegant.Ui.ControlImage("Default", global::BatchPDFPro.Properties.Resources.Attach),
            new Elegant.Ui.ControlImage("Normal", global::BatchPDFPro.Properties.Resources.Attach)});
            this.attachFile.TabIndex = 4;
            this.attachFile.Text = "Attach";
            this.attachFile.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.attachFile.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.attachFile.Click += new System.EventHandler(this.AttachFileClick);
            // 
            // toBox
            // 
            this.toBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.toBox.Id = "c68d8852-f1f6-4bbe-b591-f8a34e72c081";
            this.toBox.InformativenessMaximumLevel = "Elegant.Ui.TextBoxInformativenessLevel:TextBoxWithLabel";
            this.toBox.InformativenessMinimumLevel = "Elegant.Ui.TextBoxInformativenessLevel:TextBoxWithLabel";
            this.toBox.LabelAreaWidthTemplate = "Message: ";
            this.toBox.LabelText = "To: ";
            this.toBox.Location = new System.Drawing.Point(25, 21);
            this.toBox.Name = "toBox";
            this.toBox.ReadOnly = true;
            this.toBox.Size = new System.Drawing.Size(452, 24);
            this.toBox.TabIndex = 100;
            this.toBox.Text = "support@vendor.example - TeltaDex Support";
            this.toBox.TextEditorWidth = 276;
            // 
            // nameBox
            // 
            this.nameBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nameBox.BannerText = "Your name goes here";
            this.nameBox.Id = "0ed46471-ff79-4cb9-8be3-b2a349db007e";
            this.nameBox.InformativenessMaximumLevel = "Elegant.Ui.TextBoxInformativenessLevel:TextBoxWithLabel";
            this.nameBox.InformativenessMinimumLevel = "Elegant.Ui.TextBoxInformativenessLevel:TextBoxWithLabel";
            this.nameBox.LabelAreaWidthTemplate = "Message: ";
            this.nameBox.LabelText = "Name: ";
            this.nameBox.Location = new System.Drawing.Point(25, 77);
            this.nameBox.Name = "nameBox";
            this.nameBox.Size = new System.Drawing.Size(452, 24);
            this.nameBox.TabIndex = 1;
            this.nameBox.TextEditorWidth = 276;
            this.nameBox.TextChanged += new System.EventHandler(this.FromBoxTextChanged);
            // 
            // emailBox
            // 
            this.emailBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.emailBox.BannerText = "Your Email Address";
            this.emailBox.Id = "69e9face-bad7-4010-907c-3015f823c7ef";
            this.emailBox.InformativenessMaximumLevel = "Elegant.Ui.TextBoxInformativenessLevel:TextBoxWithLabel";
            this.emailBox.InformativenessMinimumLevel = "Elegant.Ui.TextBoxInformativenessLevel:TextBoxWithLabel";
            this.emailBox.LabelAreaWidthTemplate = "Message: ";
            this.emailBox.LabelText = "EMail: ";
            this.emailBox.Location = new System.Drawing.Point(25, 135);
            this.emailBox.Name = "emailBox";
            this.emailBox.Size = new System.Drawing.Size(452, 24);
            this.emailBox.TabIndex = 2;
            this.emailBox.TextEditorWidth = 276;
            this.emailBox.TextChanged += new System.EventHandler(this.EmailBoxTextChanged);
            // 
            // messageBox
            // 
            this.messageBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.messageBox.BannerText = "A thought or bug report";
            this.messageBox.Id = "c6c6dfde-cf2e-46f5-8f7e-ccd194bae0ab";
            this.messageBox.InformativenessMaximumLevel = "Elegant.Ui.TextBoxInformativenessLevel:TextBoxWithLabel";
            this.messageBox.InformativenessMinimumLevel = "Elegant.Ui.TextBoxInformativenessLevel:TextBoxWithLabel";
            this.messageBox.LabelAreaWidthTemplate = "Message: ";
            this.messageBox.LabelText = "Message: ";
            this.messageBox.Location = new System.Drawing.Point(25, 192);
            this.messageBox.Multiline = true;
            this.messageBox.Name = "messageBox";
            this.messageBox.Size = new System.Drawing.Size(581, 133);
            this.messageBox.TabIndex = 3;
            this.messageBox.TextEditorWidth = 510;
            this.messageBox.TextChanged += new System.EventHandler(this.MessageBoxTextChanged);
            // 
            // FeedbackWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(731, 333);
            this.Controls.Add(this.messageBox);
            this.Controls.Add(this.emailBox);
            this.Controls.Add(this.nameBox);
            this.Controls.Add(this.toBox);
            this.Controls.Add(this.sendFeedback);
            this.Controls.Add(this.attachFile);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FeedbackWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Tell us what you think";
            this.Shown += new System.EventHandler(this.FeedbackWindowShown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void bm()
        {
            var mail = new MailMessage("sender@vendor.example", "support@vendor.example")
            {
                Subject = Resources.FeedbackWindow_SubjectTemplate.Replace("{UserName}", UserName).Replace("{Email}", Email),
                Body = Message
            };
            if (!string.IsNullOrEmpty(AttachedFilePath) && IoUtils.FileExists(AttachedFilePath))
            {
                mail.Attachments.Add(new Attachment(AttachedFilePath));
            }

            var success = EmailSender.Send(mail);
            var tips = success ? Resources.FeedbackSuccessfullySent : Resources.ErrorSendingFeedback.Replace("{SupportEmail}", "support@vendor.example");
            Global.MainWindow.ShowInformation(tips);
            Close();
        }
    }

}
