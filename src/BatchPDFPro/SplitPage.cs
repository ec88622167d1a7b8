/*
 * Ribbon page for splitting PDFs. A numeric field sets how often to split, grid rows supply each
 * file's destination and its start and end pages, and a PdfSplitter performs the work without
 * parallelism.
 */
using BatchPDFPro.Properties;
using Elegant.Ui;
using ZetaLongPaths;

namespace BatchPDFPro
{
    internal class SplitPage : ActionPage<SplitItem, SplitOption>
    {
        /// <summary>
        /// Shows the destination and page-range columns that GetIthActionItem reads.
        /// </summary>
        public SplitPage()
        {
            VisibleColumns.Add(Global.Grid.Destination);
            VisibleColumns.Add(Global.Grid.Start);
            VisibleColumns.Add(Global.Grid.End);
        }

        private RibbonGroup SplitAtGroup;
        private NumericUpDown SplitAt;

        public override string ActionName => Resources.Splitting;

        public override bool AllowRedundancy => true;

        /// <summary>
        /// The field has no decimal places and a range of 0 to 65536, so the conversion to int
        /// cannot overflow.
        /// </summary>
        protected override SplitOption PageOption => new SplitOption
        {
            CanBeParallel = false,
            SplitAt = decimal.ToInt32(SplitAt.Value)
        };

        protected override void NewUpObjects()
        {
            base.NewUpObjects();
            SplitAtGroup = new RibbonGroup();
            SplitAt = new NumericUpDown();
        }

        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            ((System.ComponentModel.ISupportInitialize)SplitAtGroup).BeginInit();
            SplitAtGroup.SuspendLayout();
            SuspendLayout();
            // 
            // SplitAtGroup
            // 
            Controls.Add(SplitAtGroup);
            SplitAtGroup.Controls.Add(SplitAt);
            SplitAtGroup.DialogLauncherButtonVisible = false;
            SplitAtGroup.Id = "ee136bc4-9063-4a80-9de3-e2beb5fa7c40";
            SplitAtGroup.Location = new System.Drawing.Point(4, 3);
            SplitAtGroup.Name = "SplitAtGroup";
            SplitAtGroup.Size = new System.Drawing.Size(216, 94);
            SplitAtGroup.TabIndex = 0;
            SplitAtGroup.Text = Resources.SplitPage_SplitAt;
            // 
            // SplitAt
            // 
            SplitAt.DecimalPlaces = 0;
            SplitAt.Id = "d0cf8753-6cf2-45aa-b40b-d5d5d7de2918";
            SplitAt.Increment = 1;
            SplitAt.LabelText = Resources.SplitPage_SplitAtEveryNPage;
            SplitAt.Maximum = 65536;
            SplitAt.Minimum = 0;
            SplitAt.Name = "SplitAt";
            SplitAt.ScreenTip.Caption = Resources.SplitPage_SplitAtEveryNPage;
            SplitAt.ScreenTip.Text = Resources.SplitPage_SplitAtEveryNPageTip;
            SplitAt.Size = new System.Drawing.Size(106, 24);
            SplitAt.TabIndex = 2;
            SplitAt.TextEditorWidth = 50;
            ((System.ComponentModel.ISupportInitialize)SplitAtGroup).EndInit();
            SplitAtGroup.ResumeLayout(false);
            SplitAtGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        protected override void InitializeActor()
        {
            Actor = new PdfSplitter();
        }

        /// <summary>
        /// The destination cell holds a name that is joined to the output folder derived from the
        /// source. Start and End are parsed from the cells' text, so a non-numeric cell throws
        /// FormatException.
        /// </summary>
        protected override SplitItem GetIthActionItem(SellanexGrid grid, int i)
        {
            var src = (string)grid.Source.GetValueAt(i);
            var outputFolder = Helper.GetOutputFolder(src);
            var destination = (string) grid.Destination.GetValueAt(i);
            return new SplitItem
            {
                Source = src,
                Destination = ZlpPathHelper.Combine(outputFolder, destination),
                Start = int.Parse(grid.Start.GetValueAt(i).ToString()),
                End = int.Parse(grid.End.GetValueAt(i).ToString()),
            };
        }
    }
}
