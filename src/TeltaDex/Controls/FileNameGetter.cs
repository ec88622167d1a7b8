using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using BatchPDFPro.Utilities;

namespace TeltaDex.Controls
{
    /// <summary>
    /// This class is used to build a UI for getting a file name from the user.
    /// </summary>
    [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
    public partial class FileNameGetter : Form
    {
        /// <summary>
        /// Trimmed on every read, so surrounding spaces never reach the caller.
        /// </summary>
        public string FileName => _fileNameBox.Text.Trim();

        public FileNameGetter()
        {
            InitializeComponent();
            AttachStringResources();
        }

        /// <summary>
        /// Attach resource strings to UI elements.
        /// </summary>
        private void AttachStringResources()
        {
            Text = string.Empty;
            _ok.Text = Properties.Resources.OK;
            _cancel.Text = Properties.Resources.Cancel;
        }
        
        /// <summary>
        /// Handle clicks on the OK button.
        /// </summary>
        private void _ok_Click(object sender, EventArgs e)
        {
            // The designer sets this button's DialogResult to OK, so closing here reports OK.
            Close();
        }

        /// <summary>
        /// Handle changes to the text in the filename box.
        /// </summary>
        private void _filenameBox_TextChanged(object sender, EventArgs e)
        {
            // Checks the raw text, while FileName trims it. OK starts disabled in the designer, so
            // it enables only after the first edit.
            _ok.Enabled = Helper.IsValidFilename(_fileNameBox.Text);
        }

        /// <summary>
        /// Handle clicks on the cancel button.
        /// </summary>
        private void _cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
