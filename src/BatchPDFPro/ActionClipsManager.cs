using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TeltaDex;

namespace BatchPDFPro
{
    /// <summary>
    /// The main control for displaying and managing the grid of action clips.
    /// </summary>
    partial class ActionClipsManager : UserControl
    {
        #region Properties

        /// <summary>
        /// Return the internal list of ActionClips
        /// </summary>
        public List<SellanexActionClip> ActionClipsList => actionClipsGrid.ActionClipsList;
        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public ActionClipsManager()
        {
            InitializeComponent();

            InstallEventHandlers();

            // HelpPopup is added to Controls last, which puts it at the back of the z-order.
            // Bringing it to the front keeps it above the tool strip it overlaps.
            HelpPopup.BringToFront();
        }

        private void InstallEventHandlers()
        {
            Resize += (b, e) =>
            {
                // Every resize re-pins the help button to 32x32 in the top-right corner, so layout
                // or scaling never stretches or hides it.
                HelpPopup.Size = new System.Drawing.Size(32, 32);
                HelpPopup.MaximumSize = new System.Drawing.Size(32, 32);
                HelpPopup.MinimumSize = new System.Drawing.Size(32, 32);
                PlaceHelpPopupButton();
            };
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Add a single ActionClip to the data and list it again, so a clip of the current page shows.
        /// </summary>
        /// <param name="actionClip">The action clip to add.</param>
        public void AddActionClip(SellanexActionClip actionClip)
        {
            actionClipsGrid.AddActionClip(actionClip);
            ReloadGrid();
        }
        #endregion

        #region Public overridden methods

        /// <summary>
        /// Loads the action clips.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            actionClipsGrid.Load();
            actionClipsGrid.Selection.SelectionChanged += actionClipOperationToolStrip.ActionClipsGridSelection_SelectionChanged;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!this.DesignMode)
            {
                ReloadGrid();
            }
        }

        public void ReloadGrid()
        {
            // Reloads only when this panel and its parent are both shown. Parent must be set by
            // then.
            if (this.Visible && this.Parent.Visible)
            {

                // An empty position means no cell is current, so tool strip actions can't target a
                // row from before the reload.
                actionClipOperationToolStrip.CellContext =
                    new SourceGrid.CellContext(
                        this.actionClipsGrid,
                        SourceGrid.Position.Empty);

                actionClipsGrid.LoadActionClips();
                actionClipOperationToolStrip.Reset();
                actionClipOperationToolStrip.UpdateToolStripButtons();
            }
            else
            {
                actionClipOperationToolStrip.HideDropDown();
            }
        }

        #endregion

        #region Events handling

        /// <summary>
        /// Performs the search on the grid according to the text supplied in the search box.
        /// </summary>
        /// <param name="sender">The source object.</param>
        /// <param name="e">Event arguments.</param>
        private void ActionClipOperationToolStrip_Searching(object sender, EventArgs e)
        {
            string text = actionClipOperationToolStrip.SearchText;

            // perform the search on the grid.
            actionClipsGrid.Search(text);

            // update the tool strip buttons.
            actionClipOperationToolStrip.UpdateToolStripButtons();
        }

        #endregion

        private CornerBowl.Forms.CBPopupHelpCtrl HelpPopup;

        public void PlaceHelpPopupButton()
        {
            // Pins the button to the top-right corner. With a width of 489 it lands at x = 457.
            HelpPopup.Location = new Point(this.Width - HelpPopup.Width, 0);
        }

        public void RemoveClip(SellanexActionClip clip)
        {
            var indexRow = actionClipsGrid.GetActionClipRowIndex(clip);
            // -1 means the clip has no row, so the list is left untouched.
            if (indexRow == -1)
            {
                return;
            }
            // The list and the grid rows are removed together so they stay in step.
            ActionClipsList.Remove(clip);
            actionClipsGrid.Rows.Remove(indexRow);
        }
    }
}
