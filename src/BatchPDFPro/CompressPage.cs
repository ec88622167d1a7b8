/*
 * Compresses PDFs through a PdfCompressor, reading compression level and image quality from two
 * combo boxes each time the option is requested. NewUpObjects creates the controls that
 * InitializeComponent then lays out, so that order must hold.
 */
using System.ComponentModel;
using BatchPDFPro.Properties;
using Elegant.Ui;
using Syncfusion.Pdf;

namespace BatchPDFPro
{
    class CompressPage : DestinationPage<CompressOption>
    {
        private ComboBox _compressLevelCombo;
        private RibbonGroup _compressGroup;
        private ComboBox _imageQualityCombo;

        protected override CompressOption PageOption
        {
            get
            {
                // Built fresh on each call so the actor gets the current selections; the casts
                // rely on the combos holding only PdfCompressionLevel values and ints, which start
                // at index 0 (Best, 100).
                return new CompressOption
                    {
                        CompressLevel = (PdfCompressionLevel) _compressLevelCombo.SelectedItem,
                        ImageQuality = (int) _imageQualityCombo.SelectedItem
                    };
            }
        }

        protected override void InitializeActor()
        {
            Actor = new PdfCompressor();
        }

        #region Component Designer generated code

        protected override void NewUpObjects()
        {
            base.NewUpObjects();

            _compressGroup = new RibbonGroup();
            _compressLevelCombo = new ComboBox();
            _imageQualityCombo = new ComboBox();
        }

        protected override void InitializeComponent()
        {
            base.InitializeComponent();

            ((ISupportInitialize) (this)).BeginInit();
            ((ISupportInitialize) (_compressGroup)).BeginInit();
            _compressGroup.SuspendLayout();
            SuspendLayout();

            Controls.Add(_compressGroup);
            _compressGroup.DialogLauncherButtonVisible = false;
            _compressGroup.Id = Helper.GenerateGuid();
            _compressGroup.Location = new System.Drawing.Point(4, 3);
            _compressGroup.Name = "_compressGroup";
            _compressGroup.Size = new System.Drawing.Size(216, 94);
            _compressGroup.TabIndex = 0;
            _compressGroup.Text = "Compress Options";
            // 
            // _compressLevelCombo
            // 
            _compressLevelCombo.BackColor = System.Drawing.SystemColors.Window;
            _compressLevelCombo.DrawMode = System.Windows.Forms.DrawMode.Normal;
            _compressLevelCombo.DroppedDown = false;
            _compressLevelCombo.Editable = false;
            _compressLevelCombo.FormatInfo = null;
            _compressLevelCombo.FormatString = "";
            _compressLevelCombo.FormattingEnabled = true;
            _compressLevelCombo.Id = Helper.GenerateGuid();
            _compressLevelCombo.LabelText = "Compress Level ";
            _compressLevelCombo.Location = new System.Drawing.Point(160, 2);
            _compressLevelCombo.InformativenessMinimumLevel = "Elegant.Ui.ComboBoxInformativenessLevel:ComboBoxWithLabel";
            _compressLevelCombo.Name = "_compressLevelCombo";
            _compressLevelCombo.Size = new System.Drawing.Size(158, 24);
            _compressLevelCombo.Sorted = false;
            _compressLevelCombo.TabIndex = 10;
            _compressLevelCombo.TextEditorWidth = 120;
            _compressLevelCombo.Items.AddRange(
                new object[]
                    {PdfCompressionLevel.Best, PdfCompressionLevel.AboveNormal, PdfCompressionLevel.Normal, PdfCompressionLevel.BelowNormal, PdfCompressionLevel.BestSpeed});
            _compressLevelCombo.SelectedIndex = 0;
            _compressGroup.Controls.Add(_compressLevelCombo);
            _compressGroup.SetVerticallyDistributed(_compressLevelCombo, true);
            // 
            // _imageQualityCombo
            // 
            _imageQualityCombo.BackColor = System.Drawing.SystemColors.Window;
            _imageQualityCombo.DrawMode = System.Windows.Forms.DrawMode.Normal;
            _imageQualityCombo.DroppedDown = false;
            _imageQualityCombo.Editable = false;
            _imageQualityCombo.FormatInfo = null;
            _imageQualityCombo.FormatString = "";
            _imageQualityCombo.FormattingEnabled = true;
            _imageQualityCombo.Id = Helper.GenerateGuid();
            _imageQualityCombo.LabelText = "Image Quality ";
            _imageQualityCombo.Location = new System.Drawing.Point(160, 2);
            _imageQualityCombo.InformativenessMinimumLevel = "Elegant.Ui.ComboBoxInformativenessLevel:ComboBoxWithLabel";
            _imageQualityCombo.Name = "_imageQualityCombo";
            _imageQualityCombo.Size = new System.Drawing.Size(158, 24);
            _imageQualityCombo.Sorted = false;
            _imageQualityCombo.TabIndex = 10;
            _imageQualityCombo.TextEditorWidth = 134;
            _imageQualityCombo.Items.AddRange(new object[] {100, 90, 80, 70, 60, 50, 40, 30, 20, 10});
            _imageQualityCombo.SelectedIndex = 0;
            _compressGroup.Controls.Add(_imageQualityCombo);
            _compressGroup.SetVerticallyDistributed(_imageQualityCombo, true);
            _compressGroup.SetFlowBreak(_imageQualityCombo, true);
            ((ISupportInitialize) (_compressGroup)).EndInit();
            _compressGroup.ResumeLayout(false);
            _compressGroup.PerformLayout();

            ((ISupportInitialize) this).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
