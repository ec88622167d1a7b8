/*
 * A page that converts Word or Excel documents to PDF through OfficeConverter. Its only settings
 * are two Excel checkboxes, which are read into an OfficeToPdfOption whenever the option is
 * requested.
 */
using System.Windows.Forms;
using BatchPDFPro.Actors;
using Syncfusion.ExcelToPdfConverter;
using Helper = BatchPDFPro.Utilities.Helper;

namespace BatchPDFPro.SellanexRibbonPages
{
    internal class OfficeToPdfPage : DestinationPage<OfficeToPdfOption>
    {
        private Elegant.Ui.RibbonGroup _excelGroup;
        private Elegant.Ui.CheckBox _keepGridLines;
        private Elegant.Ui.CheckBox _embedFont;

        protected override string HelpTip => "Convert Word or Excel documents to PDF files";

        public override Utilities.FileFormat SourceFormat => Utilities.FileFormat.OfficeDocuments;

        public override Utilities.FileFormat[] SourceFormats => new[] { Utilities.FileFormat.OfficeDocuments, Utilities.FileFormat.WordDocuments, Utilities.FileFormat.ExcelDocuments };

        /// <summary>
        /// If "Keep grid lines" is unchecked, the grid lines are set to Invisible. The option is
        /// built again on each read.
        /// </summary>
        protected override OfficeToPdfOption PageOption => new OfficeToPdfOption
        {
            ExcelEmbedFont = _embedFont.Checked,
            ExcelGridLinesDisplayStyle = _keepGridLines.Checked ? GridLinesDisplayStyle.Visible : GridLinesDisplayStyle.Invisible
        };

        protected override void InitializeActor()
        {
            Actor = new OfficeConverter();
        }

        protected override void NewUpObjects()
        {
            base.NewUpObjects();
            _excelGroup = new Elegant.Ui.RibbonGroup();
            _keepGridLines = new Elegant.Ui.CheckBox();
            _embedFont = new Elegant.Ui.CheckBox();
        }

        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_excelGroup)).BeginInit();
            _excelGroup.SuspendLayout();
            SuspendLayout();
            // 
            // OfficeToPdfPage
            // 
            Controls.Add(_excelGroup);
            // 
            // _excelGroup
            // 
            _excelGroup.Controls.Add(_keepGridLines);
            _excelGroup.Controls.Add(_embedFont);
            _excelGroup.DialogLauncherButtonVisible = false;
            _excelGroup.Id = Helper.GenerateGuid();
            _excelGroup.Location = new System.Drawing.Point(4, 3);
            _excelGroup.Name = "_excelGroup";
            _excelGroup.Size = new System.Drawing.Size(216, 94);
            _excelGroup.TabIndex = 0;
            _excelGroup.Text = "Excel Options";
            // 
            // _keepGridLines
            // 
            _keepGridLines.Id = Helper.GenerateGuid();
            _keepGridLines.Location = new System.Drawing.Point(4, 26);
            _keepGridLines.Name = "_keepGridLines";
            _keepGridLines.Size = new System.Drawing.Size(138, 24);
            _keepGridLines.TabIndex = 1;
            _keepGridLines.Text = "Keep grid lines";
            _excelGroup.SetVerticallyDistributed(_keepGridLines, true);
            // 
            // _embedFont
            // 
            _embedFont.Id = Helper.GenerateGuid();
            _embedFont.Location = new System.Drawing.Point(4, 26);
            _embedFont.Name = "_embedFont";
            _embedFont.Size = new System.Drawing.Size(138, 24);
            _embedFont.TabIndex = 2;
            _embedFont.Text = "Embed font";
            _excelGroup.SetVerticallyDistributed(_embedFont, true);
            _excelGroup.SetFlowBreak(_embedFont, true);
            ((System.ComponentModel.ISupportInitialize)(_excelGroup)).EndInit();
            _excelGroup.ResumeLayout(false);
            _excelGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
