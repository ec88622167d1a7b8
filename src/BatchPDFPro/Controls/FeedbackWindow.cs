/*
 * Collects a name, an email address and a message from the user and mails them to a fixed support
 * address, with one zip file attached if chosen. Each edit of the name, email or message box
 * revalidates the form and copies the three values into Global. The send button stays disabled
 * until all three pass. Sending runs on a background task while the window is hidden at once; the
 * task builds the MailMessage, reports success or failure through the main window, then marshals
 * Close back to the form's thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net.Mail;
using System.Windows.Forms;
using System.Threading.Tasks;
using Elegant.Ui;
using BatchPDFPro.Utilities;
using Label = Elegant.Ui.Label;
using TextBox = Elegant.Ui.TextBox;
using QiHe.CodeLib.Net;
using TeltaDex;

namespace BatchPDFPro.Controls
{
    public class FeedbackWindow: Form
    {
        /// <summary>
        /// Length floors checked in UpdateSendButton: a name of "Al" (2 characters) passes, while a
        /// message of "Hi!" (3 characters) does not.
        /// </summary>
        private const int MinimumNameLength = 2;
        private const int MinimumMessageLength = 5;

        private IContainer components;
        private Elegant.Ui.Button sendFeedback;
        private Elegant.Ui.Button attachFile;
        private TextBox toBox;
        private TextBox nameBox;
        private TextBox emailBox;
        private TextBox messageBox;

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
        /// Set only by the file picker in AttachFileClick; while it stays null, no attachment is
        /// added.
        /// </summary>
        private string AttachedFilePath
        {
            get;
            set;
        }

        /// <summary>
        /// Runs on each text change of the three input boxes, so Global tracks the latest typed
        /// values even if the window is closed without sending; the email format check is left to
        /// Helper.
        /// </summary>
        private void UpdateSendButton()
        {
            Global.LastUsedUserName = UserName;
            Global.LastUsedEmailAddress = Email;
            Global.LastUsedMessage = Message;

            sendFeedback.Enabled = (UserName.Length >= MinimumNameLength) &&
                                   (Message.Length >= MinimumMessageLength) &&
                                   Helper.IsValidEmailAddress(Email);
        }

        private void LocalizeStrings()
        {
            attachFile.Text = Properties.Resources.FeedbackWindow_AttachFile;
            sendFeedback.Text = Properties.Resources.FeedbackWindow_Send;

            toBox.LabelAreaWidthTemplate = Properties.Resources.FeedbackWindow_LabelAreaTemplateText;
            toBox.LabelText = Properties.Resources.FeedbackWindow_To;
            // Placeholders in the resource string are filled here, so the recipient shown matches
            // the address SendFeedbackClick mails to.
            toBox.Text = Properties.Resources.FeedbackWindow_SupportTeam
                .Replace("{Email}", "support@batchpdfpro.example")
                .Replace("{AppName}", "Batch PDF Pro");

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

        void FromBoxTextChanged(object sender, EventArgs e)
        {
            UpdateSendButton();
        }

        void EmailBoxTextChanged(object sender, EventArgs e)
        {
            UpdateSendButton();
        }

        void MessageBoxTextChanged(object sender, EventArgs e)
        {
            UpdateSendButton();
        }

        /// <summary>
        /// The task is started and the form hidden on the UI thread, so the user regains the main
        /// window while the mail is sent; the form itself stays alive until the task invokes Close.
        /// </summary>
        void SendFeedbackClick(object sender, EventArgs e)
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {

                var message = new MailMessage("feedback@batchpdfpro.example", "support@batchpdfpro.example")
                {
                    Subject = Properties.Resources.FeedbackWindow_SubjectTemplate
                                        .Replace("{UserName}", UserName)
                                        .Replace("{Email}", Email),
                    Body = Message
                };

                // A path chosen earlier but deleted since is skipped rather than failing the send.
                if (!string.IsNullOrEmpty(AttachedFilePath) && IoUtils.FileExists(AttachedFilePath))
                {
                    message.Attachments.Add(new Attachment(AttachedFilePath));
                }

                // The Boolean result of EmailSender.Send picks the text; on failure the support
                // address is filled in so the user can write in directly.
                string sendMsg = EmailSender.Send(message) ?
                                Properties.Resources.FeedbackSuccessfullySent :
                                Properties.Resources.ErrorSendingFeedback.Replace("{SupportEmail}", "support@batchpdfpro.example");

                Global.MainWindow.ShowInformation(sendMsg);

                // The window closes only once the outcome has been reported, on its own thread.
                this.Invoke(new MethodInvoker(Close));
            });

            // Setting visible = false will hide the Window at once, so the email will 
            // be sent in background and the main window will still remain interactive.
            // Hide the feedback window. 
            this.Hide();
        }

        void AttachFileClick(object sender, EventArgs e)
        {
            FilesSelectorWrapper.GetFiles(FileFormat.ZipFiles.SimpleFilterString,
                                          false, files =>
                                          {
                                              // Only the first selected path is kept, and a later
                                              // pick replaces an earlier one.
                                              AttachedFilePath = files[0];
                                          });
        }

        void FeedbackWindowShown(object sender, EventArgs e)
        {
            // Stretches the message box to end level with the send button: with the designer
            // layout, a bottom of 225 + 100 = 325 minus a top of 192 gives 133.
            messageBox.Height = sendFeedback.Bottom - messageBox.Top;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            sendFeedback = new Elegant.Ui.Button();
            attachFile = new Elegant.Ui.Button();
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
            sendFeedback.LargeImages.Images.AddRange(new ControlImage[]
            {
                new ControlImage("Default", Properties.Resources.SendFeedback),
                new ControlImage("Normal", Properties.Resources.SendFeedback)
            });
            sendFeedback.Location = new Point(621, 225);
            sendFeedback.Name = "sendFeedback";
            sendFeedback.Size = new Size(100, 100);
            sendFeedback.SmallImages.Images.AddRange(new ControlImage[]
            {
                new ControlImage("Default", Properties.Resources.SendFeedback),
                new ControlImage("Normal", Properties.Resources.SendFeedback)
            });
            sendFeedback.TabIndex = 5;
            sendFeedback.Text = "Send";
            sendFeedback.TextAlign = ContentAlignment.BottomCenter;
            sendFeedback.TextImageRelation = TextImageRelation.ImageAboveText;
            sendFeedback.Click += new EventHandler(SendFeedbackClick);
            // 
            // attachFile
            // 
            attachFile.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            attachFile.Id = "8dbdcba2-44e0-4a92-a367-d309edbbecff";
            attachFile.LargeImages.Images.AddRange(new ControlImage[]
            {
                new ControlImage("Default", Properties.Resources.Attach),
                new ControlImage("Normal", Properties.Resources.Attach)
            });
            attachFile.Location = new Point(621, 105);
            attachFile.Name = "attachFile";
            attachFile.Size = new Size(100, 100);
            attachFile.SmallImages.Images.AddRange(new ControlImage[]
            {
                new ControlImage("Default", Properties.Resources.Attach),
                new ControlImage("Normal", Properties.Resources.Attach)
            });
            attachFile.TabIndex = 4;
            attachFile.Text = "Attach";
            attachFile.TextAlign = ContentAlignment.BottomCenter;
            attachFile.TextImageRelation = TextImageRelation.ImageAboveText;
            attachFile.Click += new EventHandler(AttachFileClick);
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
            toBox.Text = "support@batchpdfpro.example - Batch PDF Pro Support";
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
            nameBox.TextChanged += new EventHandler(FromBoxTextChanged);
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
            emailBox.TextChanged += new EventHandler(EmailBoxTextChanged);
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
            messageBox.TextChanged += new EventHandler(MessageBoxTextChanged);
            // 
            // FeedbackWindow
            // 
            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(731, 333);
            this.Controls.Add(messageBox);
            this.Controls.Add(emailBox);
            this.Controls.Add(nameBox);
            this.Controls.Add(toBox);
            this.Controls.Add(sendFeedback);
            this.Controls.Add(attachFile);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Name = "FeedbackWindow";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Tell us what you think";
            Shown += new EventHandler(FeedbackWindowShown);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
