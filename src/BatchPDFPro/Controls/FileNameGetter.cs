/*
 * Dialog that asks for a file name, without extension, for a merged PDF. OK stays disabled until
 * Helper.IsValidFilename accepts the typed text, and the caller reads the trimmed FileName after
 * the dialog closes with OK; Cancel closes it with DialogResult.Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Elegant.Ui;
using BatchPDFPro.Utilities;

namespace BatchPDFPro.Controls
{
    public class FileNameGetter: Form
    {
        private IContainer components;
        private Elegant.Ui.Button _ok;
        private Elegant.Ui.TextBox _fileNameBox;
        private Elegant.Ui.Label _prompt;
        private Elegant.Ui.Button _cancel;

        public String FileName
        {
            // Trimmed so that leading or trailing spaces typed in the box never reach the caller.
            get { return _fileNameBox.Text.Trim(); }
        }

        public FileNameGetter()
        {
            InitializeComponent();
            AttachStringResources();
        }

        private void AttachStringResources()
        {
            // Clears the caption, so the prompt label is the only text that names the dialog's
            // purpose.
            Text = string.Empty;
            _ok.Text = Properties.Resources.OK;
            _cancel.Text = Properties.Resources.Cancel;
        }

        private void _ok_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void _filenameBox_TextChanged(object sender, EventArgs e)
        {
            // Validation checks the untrimmed text, while FileName returns it trimmed.
            _ok.Enabled = Helper.IsValidFilename(_fileNameBox.Text);
        }

        private void _cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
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
            _ok = new Elegant.Ui.Button();
            _fileNameBox = new Elegant.Ui.TextBox();
            _prompt = new Elegant.Ui.Label();
            _cancel = new Elegant.Ui.Button();
            SuspendLayout();
            // 
            // _ok
            // 
            _ok.DialogResult = DialogResult.OK;
            _ok.Enabled = false;
            _ok.Id = "7bb82556-f069-416f-97cc-cfe57f114d44";
            _ok.Location = new Point(246, 44);
            _ok.Name = "_ok";
            _ok.Size = new Size(75, 23);
            _ok.TabIndex = 4;
            _ok.Text = "OK";
            _ok.Click += new EventHandler(_ok_Click);
            // 
            // _fileNameBox
            // 
            _fileNameBox.Id = "0e757c18-405c-49ff-a76f-c795d8e679a0";
            _fileNameBox.Location = new Point(24, 43);
            _fileNameBox.Name = "_fileNameBox";
            _fileNameBox.Size = new Size(203, 24);
            _fileNameBox.TabIndex = 3;
            _fileNameBox.TextEditorWidth = 197;
            _fileNameBox.TextChanged += new EventHandler(_filenameBox_TextChanged);
            // 
            // _prompt
            // 
            _prompt.Id = "4bfc0731-20bc-4737-8e04-6277f9bdacec";
            _prompt.Location = new Point(24, 9);
            _prompt.Name = "_prompt";
            _prompt.Size = new Size(384, 29);
            _prompt.TabIndex = 6;
            _prompt.Text = "Please specify a filename for the merged PDF (without extension)";
            // 
            // _cancel
            // 
            _cancel.DialogResult = DialogResult.Cancel;
            _cancel.Id = "76e283b0-004a-4a81-baaa-5ebce26b128f";
            _cancel.Location = new Point(333, 43);
            _cancel.Name = "_cancel";
            _cancel.Size = new Size(75, 23);
            _cancel.TabIndex = 7;
            _cancel.Text = "Cancel";
            _cancel.Click += new EventHandler(_cancel_Click);
            // 
            // FileNameGetter
            // 
            AcceptButton = _ok;
            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(472, 109);
            ControlBox = false;
            this.Controls.Add(_cancel);
            this.Controls.Add(_prompt);
            this.Controls.Add(_ok);
            this.Controls.Add(_fileNameBox);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "FileNameGetter";
            StartPosition = FormStartPosition.CenterParent;
            Text = "FilenameGetter";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
