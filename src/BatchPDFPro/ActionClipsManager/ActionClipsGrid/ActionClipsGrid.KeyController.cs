/*
 * Handles keys on clip cells. Delete removes the whole selection when the focused row is part of
 * it, and otherwise removes only the focused row. Ctrl+A with no other modifier selects all rows.
 */
using System.Windows.Forms;
using SourceGrid.Cells.Controllers;
using SourceGrid;

namespace BatchPDFPro.ActionClipsManager.ActionClipsGrid
{
    using Utilities;

    internal partial class ActionClipsGrid
    {
        private class KeyController : ControllerBase
        {
            public override void OnKeyDown(CellContext sender, KeyEventArgs e)
            {
                base.OnKeyDown(sender, e);

                ActionClipsGrid grid = (ActionClipsGrid)sender.Grid;
                if (e.KeyCode == Keys.Delete)
                {
                    int rowIndex = sender.Position.Row;
                    if (grid.Selection.IsSelectedRow(rowIndex))
                    {
                        grid.RemoveSelection();
                    }
                    else
                    {
                        grid.Rows.Remove(rowIndex);
                    }

                    // The selection is reset after either delete path, and the return keeps Delete
                    // away from the shortcut check.
                    grid.Selection.ResetSelection(false);
                    return;
                }

                if (e.KeyCode == Keys.A && e.Control && !e.Shift && !e.Alt)
                {
                    grid.SelectAll();
                }
            }
        }
    }
}
