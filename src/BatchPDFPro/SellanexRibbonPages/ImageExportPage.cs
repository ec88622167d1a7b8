/*
 * Offers a choice between extracting the images embedded in a PDF and rendering each PDF page as
 * an image, and runs the choice through a PdfImageExporter actor. Two radio buttons in one radio
 * group hold the choice, and PageOption turns it into an ImageExportOption.
 */
using BatchPDFPro.Actors;
using Elegant.Ui;

namespace BatchPDFPro.SellanexRibbonPages
{
    class ImageExportPage : DestinationPage<ImageExportOption>
    {
        #region Variables

        private RibbonGroup _imageExportTypeGroup;
        private RadioButton _exportImagesInPdf;
        private RadioButton _exportPagesAsImages;
        #endregion

        #region Initializing
        protected override void InitializeActor()
        {
            Actor = new PdfImageExporter();
        }
        protected override string HelpTip
        {
            get { return "Export images in the PDF or export PDF pages as images"; }
        }

        protected override void NewUpObjects()
        {
            base.NewUpObjects();

            _imageExportTypeGroup = new RibbonGroup();
            _exportImagesInPdf = new RadioButton();
            _exportPagesAsImages = new RadioButton();
        }

        /// <summary>
        /// When "Export images in PDF" is unchecked, the result falls back to ExportPagesAsImages.
        /// That radio starts checked, so extracting embedded images is the default. Unlike the HTML
        /// page, this option allows parallel processing.
        /// </summary>
        protected override ImageExportOption PageOption
        {
            get
            {
                return new ImageExportOption
                {
                    CanBeParallel = true,
                    Type = _exportImagesInPdf.Checked
                        ? ImageExportType.ExportImagesInThePdf
                        : ImageExportType.ExportPagesAsImages
                };
            }
        }

        protected override void InitializeComponent()
        {
            base.InitializeComponent();

            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            _imageExportTypeGroup.SuspendLayout();
            SuspendLayout();

            // Add member control to this control
            Controls.Add(_imageExportTypeGroup);
            // 
            // _imageExportTypeGroup
            // 
            _imageExportTypeGroup.Controls.Add(_exportImagesInPdf);
            _imageExportTypeGroup.Controls.Add(_exportPagesAsImages);
            _imageExportTypeGroup.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            _imageExportTypeGroup.Id = "fa01b29e-a398-4416-925d-aad1c38fb459";
            _imageExportTypeGroup.Location = new System.Drawing.Point(600, 3);
            _imageExportTypeGroup.Name = "_imageExportTypeGroup";
            _imageExportTypeGroup.Size = new System.Drawing.Size(105, 108);
            _imageExportTypeGroup.TabIndex = 0;
            _imageExportTypeGroup.Text = "Export type";
            _imageExportTypeGroup.DialogLauncherButtonVisible = false;
            // 
            // _exportImagesInPdf
            // 
            _exportImagesInPdf.Checked = true;
            _exportImagesInPdf.Id = "309fba39-2933-4942-af52-1923db582b6c";
            _exportImagesInPdf.Location = new System.Drawing.Point(100, 119);
            _exportImagesInPdf.Name = "_exportImagesInPdf";
            _exportImagesInPdf.RadioGroupName = "ImageExportType";
            _exportImagesInPdf.Size = new System.Drawing.Size(75, 23);
            _exportImagesInPdf.TabIndex = 0;
            _exportImagesInPdf.Text = "Export images in PDF";
            _imageExportTypeGroup.SetVerticallyDistributed(_exportImagesInPdf, true);
            // 
            // _exportPagesAsImages
            // 
            _exportPagesAsImages.Id = "cfe3de15-20c7-4647-bf45-ead05e11d8de";
            _exportPagesAsImages.Location = new System.Drawing.Point(100, 171);
            _exportPagesAsImages.Name = "_exportPagesAsImages";
            _exportPagesAsImages.RadioGroupName = "ImageExportType";
            _exportPagesAsImages.Size = new System.Drawing.Size(75, 23);
            _exportPagesAsImages.TabIndex = 1;
            _exportPagesAsImages.Text = "Export pages as images";
            _imageExportTypeGroup.SetFlowBreak(_exportPagesAsImages, true);
            _imageExportTypeGroup.SetVerticallyDistributed(_exportPagesAsImages, true);

            ((System.ComponentModel.ISupportInitialize)(_imageExportTypeGroup)).EndInit();
            _imageExportTypeGroup.ResumeLayout(false);
            _imageExportTypeGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
