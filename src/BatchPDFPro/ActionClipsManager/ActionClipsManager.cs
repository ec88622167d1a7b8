/*
 * Wraps an action-clip grid, a toolbar strip and a help popup in a user control, forwarding list
 * access, additions and removals to the grid. On load the grid fills and its selection changes are
 * wired to the toolbar. Each time the control becomes visible and its parent is visible, the grid
 * reloads and the toolbar resets. Search text typed in the toolbar filters the grid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BatchPDFPro.ActionClipsManager;
using BatchPDFPro.ActionClipsManager.ActionClipsGrid;
using BatchPDFPro.Properties;
using BatchPDFPro.Utilities;

namespace BatchPDFPro.ActionClipsManager {
  internal partial class ActionClipsManager : UserControl {

    #region Properties

    /// <summary>
    /// Exposes the grid's list; RemoveClip removes from this list and from the grid rows as two
    /// separate steps.
    /// </summary>
    public List<SellanexActionClip> ActionClipsList {
      get { return actionClipsGrid.ActionClipsList; }
    }

    #endregion

    /// <summary>
    /// Intializes ActionClipManager UI. help popup control is brought to front
    /// </summary>
    public ActionClipsManager() {
      InitializeComponent();
      InstallEventHandlers();
      HelpPopup.BringToFront(); // Resolves overlapping of help icon with scroll bar.
    }

    private void InstallEventHandlers() {
      // Pins the help icon at 32 by 32 on every resize, matching the designer values.
      Resize += (b, e) => { // Keep the size of help popup switch of size
        HelpPopup.Size = new Size(32, 32);
        HelpPopup.MaximumSize = new Size(32, 32);
        HelpPopup.MinimumSize = new Size(32, 32);
      };
    }

    public void AddActionClip(SellanexActionClip actionClip) {
      actionClipsGrid.AddActionClip(actionClip);
    }

    protected override void OnLoad(EventArgs e) {
      actionClipsGrid.Load();
      // Selection changes reach the toolbar only after the grid has loaded.
      actionClipsGrid.Selection.SelectionChanged += actionClipOperationToolStrip.ActionClipsGridSelection_SelectionChanged;
    }

    protected override void OnVisibleChanged(EventArgs e) {
      base.OnVisibleChanged(e);
      if (!DesignMode) {
        ReloadGrid();
      }
    }

    public void ReloadGrid() {
      if (Visible && Parent.Visible) { // Condition required to resolve forms visibility issue.
        // Points the toolbar at no cell before the grid is refilled.
        actionClipOperationToolStrip.CellContext = new SourceGrid.CellContext(actionClipsGrid, SourceGrid.Position.Empty);
        actionClipsGrid.LoadActionClips(); // Reload
        actionClipOperationToolStrip.Reset();
        actionClipOperationToolStrip.UpdateToolStripButtons();
      }
      else {
        // When hidden, any open toolbar dropdown is closed.
        actionClipOperationToolStrip.HideDropDown();
      }
    }

    private void ActionClipOperationToolStrip_Searching(object sender, EventArgs e) {
      var searchText = actionClipOperationToolStrip.SearchText;
      actionClipsGrid.Search(searchText);
      // Button states are refreshed because the rows shown have changed.
      actionClipOperationToolStrip.UpdateToolStripButtons();
    }
    public void PlaceHelpPopupButton() {
      // Puts the help icon in the top-right corner.
      HelpPopup.Location = new Point(Width - HelpPopup.Width, 0);
    }
    public void RemoveClip(SellanexActionClip clip) {
      var index = actionClipsGrid.GetActionClipRowIndex(clip); // Find row index of clip.
      // A clip with no row is ignored, and the list is left unchanged.
      if (index == -1) {
        return;
      }
      ActionClipsList.Remove(clip); // Remove from list.
      actionClipsGrid.Rows.Remove(index); // Remove grid row.
    }
  }
}
