// Stands in for the DevAge helper library that ships with SourceGrid: the sort state of a column header
// (DevAge.Drawing) and the text box used by the text cell editor (DevAge.Windows.Forms).
namespace DevAge.Drawing
{
    public enum HeaderSortStyle
    {
        None,
        Ascending,
        Descending
    }
}

namespace DevAge.Windows.Forms
{
    /// <summary>
    /// The text box of SourceGrid's text editor. It is a balloon text box, so an editor can show
    /// a message at the cell being edited.
    /// </summary>
    public class DevAgeTextBox : PocketNerd.Windows.Forms.TextBox
    {
    }
}
