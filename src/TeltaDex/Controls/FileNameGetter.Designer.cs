using System.Diagnostics.CodeAnalysis;

namespace TeltaDex.Controls
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    partial class FileNameGetter
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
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
            _ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            _ok.Enabled = false;
            _ok.Id = "7bb82556-f069-416f-97cc-cfe57f114d44";
            _ok.Location = new System.Drawing.Point(246, 44);
            _ok.Name = "_ok";
            _ok.Size = new System.Drawing.Size(75, 23);
            _ok.TabIndex = 4;
            _ok.Text = "OK";
            _ok.Click += _ok_Click;
            // 
            // _fileNameBox
            // 
            _fileNameBox.Id = "0e757c18-405c-49ff-a76f-c795d8e679a0";
            _fileNameBox.Location = new System.Drawing.Point(24, 43);
            _fileNameBox.Name = "_fileNameBox";
            _fileNameBox.Size = new System.Drawing.Size(203, 24);
            _fileNameBox.TabIndex = 3;
            _fileNameBox.TextEditorWidth = 197;
            _fileNameBox.TextChanged += _filenameBox_TextChanged;
            // 
            // _prompt
            // 
            _prompt.Id = "4bfc0731-20bc-4737-8e04-6277f9bdacec";
            _prompt.Location = new System.Drawing.Point(24, 9);
            _prompt.Name = "_prompt";
            _prompt.Size = new System.Drawing.Size(384, 29);
            _prompt.TabIndex = 6;
            _prompt.Text = "Please specify a filename for the merged PDF (without extension)";
            // 
            // _cancel
            // 
            _cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            _cancel.Id = "76e283b0-004a-4a81-baaa-5ebce26b128f";
            _cancel.Location = new System.Drawing.Point(333, 43);
            _cancel.Name = "_cancel";
            _cancel.Size = new System.Drawing.Size(75, 23);
            _cancel.TabIndex = 7;
            _cancel.Text = "Cancel";
            _cancel.Click += _cancel_Click;
            // 
            // FileNameGetter
            // 
            AcceptButton = _ok;
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(472, 109);
            ControlBox = false;
            Controls.Add(_cancel);
            Controls.Add(_prompt);
            Controls.Add(_ok);
            Controls.Add(_fileNameBox);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            Name = "FileNameGetter";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "FilenameGetter";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Elegant.Ui.Button _ok;
        private Elegant.Ui.TextBox _fileNameBox;
        private Elegant.Ui.Label _prompt;
        private Elegant.Ui.Button _cancel;
    }
}
