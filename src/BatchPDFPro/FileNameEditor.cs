/*
 * A SourceGrid text editor for string cells that refuses to let the user leave the box while its
 * text fails Helper.IsValidFileName.
 */
using DevAge.Windows.Forms;
using SourceGrid;
using System.ComponentModel;
using System.Windows.Forms;

namespace BatchPDFPro
{
	public class FileNameEditor : SourceGrid.Cells.Editors.TextBox
	{
		public FileNameEditor()
			: base(typeof(string))
		{
			this.Control.Validating += new CancelEventHandler(Control_Validating);
		}

        void Control_Validating(object sender, CancelEventArgs e)
        {
            DevAgeTextBox txt = (DevAgeTextBox)sender;
            if (!Helper.IsValidFileName(txt.Text))
            {

                // Cancelling Validating keeps focus in the text box, so the user must correct the
                // name first.
                e.Cancel = true;
            }
        }
             
	
    }
}
