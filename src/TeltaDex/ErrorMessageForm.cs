/*
 * Shows an error text in a resizable tool window with a Close button, which is also the accept
 * button, so pressing Enter closes it.
 */
using System;
using System.Windows.Forms;
using Elegant.Ui;

namespace TeltaDex
{
	public class ErrorMessageForm : Form
	{
		private System.ComponentModel.IContainer components;
		private RichTextBox errorMessageBox;
		private Elegant.Ui.Button closeButton;

		public ErrorMessageForm(string errorMessage)
		{
			InitializeComponent();

			// Set after InitializeComponent, which creates the box and clears its text.
			errorMessageBox.Text = errorMessage;
		}

		private void CloseButtonClick(object sender, EventArgs e)
		{
			Close();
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
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.errorMessageBox = new RichTextBox();
			this.closeButton = new Elegant.Ui.Button();
			this.SuspendLayout();
			// 
			// errorMessageBox
			// 
			this.errorMessageBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.errorMessageBox.Font = new System.Drawing.Font("Arial Narrow", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.errorMessageBox.Location = new System.Drawing.Point(1, 0);
			this.errorMessageBox.Margin = new Padding(4);
			this.errorMessageBox.Name = "errorMessageBox";
			this.errorMessageBox.Size = new System.Drawing.Size(677, 118);
			this.errorMessageBox.TabIndex = 1;
			this.errorMessageBox.Text = "";
			// 
			// closeButton
			// 
			this.closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.closeButton.Id = "f0ff9ee2-cba6-4d2f-82d3-8b98d42d115a";
			this.closeButton.Location = new System.Drawing.Point(559, 127);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(121, 28);
			this.closeButton.TabIndex = 2;
			this.closeButton.Text = "Close";
			this.closeButton.Click += new EventHandler(this.CloseButtonClick);
			// 
			// ErrorMessageForm
			// 
			this.AcceptButton = this.closeButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(681, 162);
			this.Controls.Add(this.closeButton);
			this.Controls.Add(this.errorMessageBox);
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("TeltaDex")));
			this.Margin = new Padding(4);
			this.Name = "ErrorMessageForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Error";
			this.ResumeLayout(false);
		}
	}
}
