using System.ComponentModel;
using DevAge.Windows.Forms;
using BatchPDFPro.Utilities;

namespace TeltaDex
{
    /// <summary>
    /// Class implementing a filename editor. It's important that the filename doesn't contain any special characters.
    /// </summary>
    public class FileNameEditor : SourceGrid.Cells.Editors.TextBox
    {
        public FileNameEditor()
            : base(typeof(string))
        {
            Control.Validating += new CancelEventHandler(Control_Validating);
        }

        private void Control_Validating(object sender, CancelEventArgs e)
        {
            DevAgeTextBox txt = (DevAgeTextBox)sender;

            // Cancelling Validating keeps focus in the cell, so the user cannot leave until the
            // name passes the check.
            if (!Helper.IsValidFileName(txt.Text))
                e.Cancel = true;
        }
    }
}
