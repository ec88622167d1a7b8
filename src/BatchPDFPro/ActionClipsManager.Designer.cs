using TeltaDex;

namespace BatchPDFPro
{
    partial class ActionClipsManager
    {
        #region Fields
        private System.ComponentModel.IContainer components;
        private ActionClipsGrid.ActionClipOperationToolStrip actionClipOperationToolStrip;
        private ActionClipsGrid actionClipsGrid;

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.actionClipOperationToolStrip = new ActionClipsGrid.ActionClipOperationToolStrip();
            this.actionClipsGrid = new ActionClipsGrid();
            this.HelpPopup = new CornerBowl.Forms.CBPopupHelpCtrl();
            this.SuspendLayout();
            // 
            // actionClipOperationToolStrip
            // 
            this.actionClipOperationToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.actionClipOperationToolStrip.Location = new System.Drawing.Point(0, 0);
            this.actionClipOperationToolStrip.Name = "actionClipOperationToolStrip";
            this.actionClipOperationToolStrip.Size = new System.Drawing.Size(489, 27);
            this.actionClipOperationToolStrip.TabIndex = 1;
            this.actionClipOperationToolStrip.Searching += new System.EventHandler(this.ActionClipOperationToolStrip_Searching);
            // 
            // actionClipsGrid
            // 
            this.actionClipsGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.actionClipsGrid.AutoSize = true;
            this.actionClipsGrid.BackColor = System.Drawing.Color.White;
            this.actionClipsGrid.ColumnsCount = 1;
            this.actionClipsGrid.EnableSort = true;
            this.actionClipsGrid.Location = new System.Drawing.Point(0, 28);
            this.actionClipsGrid.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.actionClipsGrid.Name = "actionClipsGrid";
            this.actionClipsGrid.OptimizeMode = SourceGrid.CellOptimizeMode.ForRows;
            this.actionClipsGrid.SelectionMode = SourceGrid.GridSelectionMode.Row;
            this.actionClipsGrid.Size = new System.Drawing.Size(487, 513);
            this.actionClipsGrid.TabIndex = 2;
            this.actionClipsGrid.TabStop = true;
            this.actionClipsGrid.ToolTipText = BatchPDFPro.Properties.Resources.ActionClipsManager_Search;
            // 
            // HelpPopup
            // 
            this.HelpPopup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.HelpPopup.BackgroundImage = BatchPDFPro.Properties.Resources.Help;
            this.HelpPopup.F1HelpText = null;
            this.HelpPopup.Size = new System.Drawing.Size(32, 32);
            this.HelpPopup.MaximumSize = new System.Drawing.Size(32, 32);
            this.HelpPopup.MinimumSize = new System.Drawing.Size(32, 32);
            this.HelpPopup.Name = "HelpPopup";
            this.HelpPopup.TitleText = BatchPDFPro.Properties.Resources.ActionClipsManager_HelpTitle;
            this.HelpPopup.MessageText = BatchPDFPro.Properties.Resources.ActionClipsManager_HelpMessage.Replace("{AppName}", "Batch PDF Pro");
            this.HelpPopup.TitleFont = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Bold);
            this.HelpPopup.MessageFont = new System.Drawing.Font("Arial", 12F);
            // 
            // ActionClipsManager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.actionClipOperationToolStrip);
            this.Controls.Add(this.actionClipsGrid);
            this.Controls.Add(this.HelpPopup);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "ActionClipsManager";
            this.Size = new System.Drawing.Size(489, 544);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
