using System.Windows.Forms;

namespace BatchPDFPro
{
    /// <summary>
    /// Picks one folder; FileName is the chosen folder's path.
    /// </summary>
    public class FolderSelectDialog
    {
        public string Title { get; set; }

        public string FileName { get; private set; }

        /// <summary>
        /// Returns true when a folder was chosen.
        /// </summary>
        public bool ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog { Description = Title, ShowNewFolderButton = true })
            {
                if (dialog.ShowDialog() != DialogResult.OK) return false;
                FileName = dialog.SelectedPath;
                return true;
            }
        }
    }
}
