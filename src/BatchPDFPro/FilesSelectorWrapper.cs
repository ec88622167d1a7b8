/*
 * Shows one shared file-open dialog, created once with file and path existence checks, and passes
 * the chosen paths to the callback only when the user confirms with OK. Filter and multiselect are
 * set again on every call because the instance is reused.
 */
using System.Windows.Forms;

namespace BatchPDFPro
{
    // provides ability to open the native OpenFileDialog
    public static class FilesSelectorWrapper
    {
        // declare OpenFileDialog
        private static readonly OpenFileDialog OpenFileDialog;
        
        public static void GetFiles(string filter, bool multiSelect, SelectedCallback callback)
        {
            OpenFileDialog.Multiselect = multiSelect;
            OpenFileDialog.Filter = filter;
            if (OpenFileDialog.ShowDialog() == DialogResult.OK)
            {
                callback(OpenFileDialog.FileNames);
            }
        }

        static FilesSelectorWrapper()
        {
            OpenFileDialog = new OpenFileDialog {CheckFileExists = true, CheckPathExists = true};       
        }
    }
}
