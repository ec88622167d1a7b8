/*
 * Lets the user pick a folder and passes it to the callback as a one-element array, so folder and
 * file pickers share one callback type.
 */
using BatchPDFPro.Properties;

namespace BatchPDFPro
{
    // provides ability to open the native OpenFolderDialog
    public static class FolderSelectorWrapper
    {
        public static void GetFolder(SelectedCallback callback)
        {
            var dialog = new FolderSelectDialog {Title = Resources.BrowserFolderDialogTitle };
            bool result = dialog.ShowDialog();
            if (result)
            {
                callback(new[] {dialog.FileName});
            }
        }
    }
}
