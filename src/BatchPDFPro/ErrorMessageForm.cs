/*
 * Shows an error text in a stretchable rich text box with Copy and Close buttons along the bottom
 * edge. Copy puts the box's text on the clipboard and confirms it with a notice, and Close or
 * Enter shuts the form.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BatchPDFPro.Properties;
using Elegant.Ui;
using TeltaDex;
using BatchPDFPro.Utilities;

namespace BatchPDFPro
{
    public class ErrorMessageForm : System.Windows.Forms.Form
    {
        private Elegant.Ui.Button closeButton;
        private IContainer components;
        private RichTextBox errorMessageBox;
        private Elegant.Ui.Button copyButton;

        public ErrorMessageForm(string errorMessage)
        {
            InitializeComponent();

            // This runs after InitializeComponent, which creates the box and sets its text to
            // empty.
            errorMessageBox.Text = errorMessage;
        }

        private void CloseButtonClick(object sender, EventArgs e)
        {
            Close();
        }

        private void CopyButtonClick(object sender, EventArgs e)
        {
            // Copies the box's current text, so any edits made in the box are copied too.
            Clipboard.SetText(errorMessageBox.Text);
            Helper.ShowInformation("The error info has been copied");
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it can be null here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
            errorMessageBox = new RichTextBox();
            closeButton = new Elegant.Ui.Button();
            copyButton = new Elegant.Ui.Button();
            SuspendLayout();
            errorMessageBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right;
            errorMessageBox.Font = new System.Drawing.Font("Arial Narrow", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            errorMessageBox.Location = new System.Drawing.Point(1, 0);
            errorMessageBox.Margin = new System.Windows.Forms.Padding(4);
            errorMessageBox.Name = "errorMessageBox";
            errorMessageBox.Size = new System.Drawing.Size(877, 356);
            errorMessageBox.TabIndex = 1;
            errorMessageBox.Text = "";
            closeButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            closeButton.Id = "f0ff9ee2-cba6-4d2f-82d3-8b98d42d115a";
            closeButton.Location = new System.Drawing.Point(756, 364);
            closeButton.Name = "closeButton";
            closeButton.Size = new System.Drawing.Size(121, 30);
            closeButton.TabIndex = 2;
            closeButton.Text = "Close";
            closeButton.Click += new EventHandler(CloseButtonClick);
            copyButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            copyButton.Id = System.Guid.NewGuid().ToString();
            copyButton.Location = new System.Drawing.Point(630, 364);
            copyButton.Name = "copyButton";
            copyButton.Size = new System.Drawing.Size(121, 30);
            copyButton.TabIndex = 2;
            copyButton.Text = "Copy";
            copyButton.Click += new EventHandler(CopyButtonClick);
            AcceptButton = closeButton;
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(881, 400);
            Controls.Add(closeButton);
            Controls.Add(copyButton);
            Controls.Add(errorMessageBox);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            Icon = (((System.Drawing.Icon)(resources.GetObject("BatchPDFPro"))));
            Margin = new System.Windows.Forms.Padding(4);
            Name = "ErrorMessageForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            Text = "Error";
            ResumeLayout(false);
        }
    }
}
