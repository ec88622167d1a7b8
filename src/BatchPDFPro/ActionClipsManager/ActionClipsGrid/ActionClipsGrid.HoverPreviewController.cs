/*
 * Imports an action clip once the mouse has rested over its cell for a short delay. The grid
 * shares one instance across all clip cells, so a single WinForms timer holds the most recently
 * entered cell in its Tag. Entering a cell starts the timer, leaving stops it, and the first tick
 * stops it again and imports that cell's clip.
 */
using System;
using System.Windows.Forms;
using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;

namespace BatchPDFPro.ActionClipsManager.ActionClipsGrid
{
    using SellanexGrid;
    using Utilities;

    internal partial class ActionClipsGrid
    {
        protected partial class HoverPreviewController : ControllerBase
        {
            public HoverPreviewController()
            {
                MouseHoverDelay = 300;  //ms

                _importActionClipTimer = new Timer()
                {
                    Interval = MouseHoverDelay
                };
                _importActionClipTimer.Tick += new EventHandler(ImportActionClipTimer_Tick);
                // Enabling and then stopping the timer leaves it idle until a cell is entered.
                _importActionClipTimer.Enabled = true;
                _importActionClipTimer.Stop();
            }

            public override void OnMouseEnter(CellContext sender, EventArgs e)
            {
                base.OnMouseEnter(sender, e);

                Cell cell = (Cell)sender.Cell;
                _importActionClipTimer.Tag = cell;
                _importActionClipTimer.Start();
            }

            #region Delay Response

            private void ImportActionClipTimer_Tick(object sender, EventArgs e)
            {
                // Stopping the timer first makes each hover fire at most once.
                _importActionClipTimer.Stop();

                Cell cell = (Cell)_importActionClipTimer.Tag;

                // Skips the import if the grid was hidden during the delay.
                if (!((ActionClipsGrid)cell.Grid).Visible)
                {
                    return;
                }

                SellanexActionClip actionClip = (SellanexActionClip)cell.Tag;

                actionClip.Import();
            }
            #endregion

            public override void OnMouseLeave(CellContext sender, EventArgs e)
            {
                _importActionClipTimer.Stop();
                base.OnMouseLeave(sender, e);
            }
        }

    }
}
