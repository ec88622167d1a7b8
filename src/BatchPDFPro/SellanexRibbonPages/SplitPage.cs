/*
 * Ribbon page that splits each listed PDF with a PdfSplitter. It takes the page count from one
 * numeric box and each row's source, destination, start and end from the grid.
 */
using BatchPDFPro.Actors;
using BatchPDFPro.Properties;
using BatchPDFPro.SellanexGrid;
using BatchPDFPro.Utilities;
using Elegant.Ui;
using ZetaLongPaths;
using TeltaDex;

namespace BatchPDFPro.SellanexRibbonPages
{
    internal class SplitPage : ActionPage<SplitItem, SplitOption>
    {
        #region Components
        private RibbonGroup _splitAtGroup;
        private NumericUpDown _splitAt;
        #endregion

        #region Public Properties
        public override string ActionName
        {
            get { return Resources.Splitting; }
        }
        public override bool AllowRedundancy
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// The box allows whole numbers from 0 to 65536, so the decimal-to-int conversion stays in
        /// range.
        /// </summary>
        protected override SplitOption PageOption
        {
            get
            {
                return new SplitOption
                {
                    CanBeParallel = false,
                    SplitAt = decimal.ToInt32(_splitAt.Value)
                };
            }
        }
        #endregion

        /// <summary>
        /// Shows the Destination, Start and End columns besides the base Id, Source and Status,
        /// since GetIthActionItem reads them.
        /// </summary>
        public SplitPage()
        {
            VisibleColumns.Add(Global.Grid.Destination);
            VisibleColumns.Add(Global.Grid.Start);
            VisibleColumns.Add(Global.Grid.End);
        }

        #region Protected Methods
        protected override void NewUpObjects()
        {
            base.NewUpObjects();
            _splitAtGroup = new RibbonGroup();
            _splitAt = new NumericUpDown();
        }
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            BeginInit();
            _splitAtGroup.BeginInit();
            _splitAtGroup.SuspendLayout();
            SuspendLayout();
            // 
            // _splitAtGroup
            // 
            Controls.Add(_splitAtGroup);
            _splitAtGroup.Controls.Add(_splitAt);
            _splitAtGroup.DialogLauncherButtonVisible = false;
            _splitAtGroup.Id = "ee136bc4-9063-4a80-9de3-e2beb5fa7c40";
            _splitAtGroup.Location = new System.Drawing.Point(4, 3);
            _splitAtGroup.Name = "_splitAtGroup";
            _splitAtGroup.Size = new System.Drawing.Size(216, 94);
            _splitAtGroup.TabIndex = 0;
            _splitAtGroup.Text = Resources.SplitPage_SplitAt;
            // 
            // _splitAt
            // 
            _splitAt.DecimalPlaces = 0;
            _splitAt.Id = "d0cf8753-6cf2-45aa-b40b-d5d5d7de2918";
            _splitAt.Increment = decimal.One;
            _splitAt.LabelText = Resources.SplitPage_SplitAtEveryNPage;
            _splitAt.Maximum = new decimal(new int[] {65536, 0, 0, 0});
            _splitAt.Minimum = decimal.Zero;
            _splitAt.Name = "_splitAt";
            _splitAt.ScreenTip.Caption = Resources.SplitPage_SplitAtEveryNPage;
            _splitAt.ScreenTip.Text = Resources.SplitPage_SplitAtEveryNPageTip;
            _splitAt.Size = new System.Drawing.Size(106, 24);
            _splitAt.TabIndex = 2;
            _splitAt.TextEditorWidth = 50;
            // 
            // _splitAtGroup
            // 
            _splitAtGroup.EndInit();
            _splitAtGroup.ResumeLayout(false);
            _splitAtGroup.PerformLayout();
            EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        protected override void InitializeActor()
        {
            Actor = new PdfSplitter();
        }
        /// <summary>
        /// Joins the row's destination name with the output folder derived from its source, e.g.
        /// folder C:\out and name a_1.pdf give C:\out\a_1.pdf. Start and End cell values go through
        /// ToString before int.Parse, so a non-numeric cell throws.
        /// </summary>
        protected override SplitItem GetIthActionItem(SellanexGrid.SellanexGrid grid, int i)
        {
            string source = (string) grid.Source.GetValueAt(i);
            string folder = Helper.GetOutputFolder(source);
            string destination = (string) grid.Destination.GetValueAt(i);
            return new SplitItem
            {
                Source = source,
                Destination = ZlpPathHelper.Combine(folder, destination),
                Start = int.Parse(grid.Start.GetValueAt(i).ToString()),
                End = int.Parse(grid.End.GetValueAt(i).ToString())
            };
        }

        #endregion
    }
}
