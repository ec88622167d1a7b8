/*
 * Provides the ribbon page for stamping an image watermark onto PDFs: a gallery picks the image, a
 * scale drop-down resizes it, and the inherited layout controls place it. The WatermarkImage
 * result feeds both the preview drawn by RenderPage and the MarkOption used by the
 * ImageWatermarker actor. The chosen image name and scale are saved to and restored from an
 * action-clip XML element.
 */
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using Elegant.Ui;
using MigraDoc.DocumentObjectModel;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
// ReSharper disable LocalizableElement

namespace BatchPDFPro
{
    internal class ImageWatermarkPage : MarkPage
    {
        private string imageAttr = "Image";
        private string scaleAttr = "Scale";
        private string scaleIndexAttr = "ScaleIndex";

        private RibbonGroup _imageGroup;
        private ImageScaleDropDown _imageScaleDropDown;

        private WatermarkImagesGallery _watermarkImages;

        /// <summary>
        /// Rebuilt on every read. A hovered gallery image wins over the selected one, so hovering
        /// previews it, and the layout opacity is applied last, before conversion to a PDFsharp
        /// image.
        /// </summary>
        private XImage WatermarkImage
        {
            get
            {
                var img = _watermarkImages.HoveredImage ?? _watermarkImages.SelectedImage;

                // Index 0 keeps the original size. Otherwise both sides are scaled by the ratio
                // and truncated, so a ratio of 0.5 turns 201x100 into 100x50.
                if (_imageScaleDropDown.SelectedScaleIndex != 0)
                {
                    var ratio = _imageScaleDropDown.SelectedScaleRatio;
                    int w = (int)(img.Width * ratio);
                    int h = (int)(img.Height * ratio);
                    img = img.ResizeImage(w, h, false);
                }
                return XImage.FromGdiPlusImage(img.Transparentify(WatermarkLayout.Opacity));
            }
        }

        /// <summary>
        /// Only a committed selection counts; a hovered item alone does not make the page ready.
        /// </summary>
        private bool ImageSelected => _watermarkImages.SelectedItem != null;

        public override bool ReadyToAct => base.ReadyToAct && ImageSelected;

        /// <summary>
        /// Built fresh on each access, so it carries the current image, scale and layout.
        /// </summary>
        protected override MarkOption PageOption => new MarkOption
        {
            Element = WatermarkImage, Layout = WatermarkLayout, CanBeParallel = false
        };

        /// <summary>
        /// These must exist before InitializeComponent configures them; the scale drop-down is
        /// created there instead.
        /// </summary>
        protected override void NewUpObjects()
        {
            base.NewUpObjects();
            _imageGroup = new RibbonGroup();
            _watermarkImages = new WatermarkImagesGallery();
            LayoutGallery = new ImageLayoutGallery();
        }

        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            ((ISupportInitialize)this).BeginInit();
            _imageScaleDropDown = new ImageScaleDropDown();
            ((ISupportInitialize)_imageGroup).BeginInit();
            _imageGroup.SuspendLayout();
            ((ISupportInitialize)_watermarkImages).BeginInit();
            ((ISupportInitialize)_watermarkImages.Popup).BeginInit();
            LayoutGroup.SuspendLayout();
            ((ISupportInitialize)LayoutGallery).BeginInit();
            ((ISupportInitialize)LayoutGallery.Popup).BeginInit();
            SuspendLayout();

            // 
            // _watermarkImages
            // 
            _watermarkImages.Id = "2b34928d-ecef-4b72-84dc-f9729c89cce4";
            _watermarkImages.ItemContentPadding = new System.Windows.Forms.Padding(6);
            _watermarkImages.ItemHeight = 62;
            _watermarkImages.ItemWidth = 80;
            _watermarkImages.Location = new System.Drawing.Point(14, 5);
            _watermarkImages.Name = "_watermarkImages";
            _watermarkImages.Popup.PlacementMode = PopupPlacementMode.CenterOverAssociatedObject;
            _watermarkImages.Popup.Size = new System.Drawing.Size(100, 100);
            _watermarkImages.PopupMinimumItemsInRowCount = 3;
            _watermarkImages.Size = new System.Drawing.Size(19, 0);
            _watermarkImages.TabIndex = 0;

            // 
            // _imageGroup
            // 
            _imageGroup.Controls.Add(_watermarkImages);
            _imageGroup.Controls.Add(_imageScaleDropDown);
            _imageGroup.DialogLauncherButtonVisible = false;
            _imageGroup.Id = "c6e5f708-03d2-4eca-bf1c-50a804381835";
            _imageGroup.Location = new System.Drawing.Point(4, 3);
            _imageGroup.Name = "_imageGroup";
            _imageGroup.Size = new System.Drawing.Size(49, 0);
            _imageGroup.TabIndex = 3;
            _imageGroup.Text = Properties.Resources.ImageWatermarkPage_Image;

            // 
            // LayoutGallery
            // 
            LayoutGroup.Controls.Add(LayoutGallery);
            LayoutGroup.Controls.SetChildIndex(LayoutGallery, 0);
            LayoutGallery.Id = "120d46fb-7641-4a83-ad3c-135729461f01";
            LayoutGallery.Location = new System.Drawing.Point(12, 5);
            LayoutGallery.Name = "LayoutGallery";
            LayoutGallery.Popup.PlacementMode = PopupPlacementMode.CenterOverAssociatedObject;
            LayoutGallery.Popup.Size = new System.Drawing.Size(100, 100);
            LayoutGallery.Size = new System.Drawing.Size(19, 0);
            LayoutGallery.TabIndex = 15;

            // 
            // ImageWatermarkPage
            // 
            Controls.Add(_imageGroup);
            Controls.Add(LayoutGroup);
            Controls.Add(LayerGroup);
            Controls.Add(PreviewGroup);
            ((ISupportInitialize)_imageGroup).EndInit();
            _imageGroup.ResumeLayout(false);
            _imageGroup.PerformLayout();
            ((ISupportInitialize)_watermarkImages.Popup).EndInit();
            ((ISupportInitialize)_watermarkImages).EndInit();
            LayoutGroup.ResumeLayout(false);
            LayoutGroup.PerformLayout();
            ((ISupportInitialize)LayoutGallery.Popup).EndInit();
            ((ISupportInitialize)LayoutGallery).EndInit();
            ((ISupportInitialize)this).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        protected override void DoBackgroundLoading()
        {
            base.DoBackgroundLoading();
            WatermarkImagesGallery.GenerateItems();
            ImageLayoutGallery.InitializeLayouts();
        }

        protected override void RenderPage(XGraphics gfx)
        {
            SharpHelper.AddImageToXGraphics(gfx, WatermarkImage, WatermarkLayout);
        }

        protected override void InstallEventHandlers()
        {
            base.InstallEventHandlers();
            _watermarkImages.SelectedItemChanged += WatermarkImagesGallerySelectedItemChanged;
            _watermarkImages.HoveredItemChanged += GalleryHoveredItemChanged;
            // Any scale change redraws the preview, which rereads WatermarkImage.
            _imageScaleDropDown.ScaleChanged += (sender, e) => UpdatePreviewer();
        }

        private void WatermarkImagesGallerySelectedItemChanged(object sender, GallerySelectedItemChangedEventArgs e)
        {
            UpdatePreviewer();
        }

        /// <summary>
        /// Does nothing until components exist. The gallery is usable only while the main window is
        /// idle, and the layout group also needs a selected image.
        /// </summary>
        public override void UpdatePage()
        {
            if (!ComponentsInitialized) return;
            bool mainFormNotBusy = !Global.MainWindow.IsBusy;
            Helper.EnableControl(_watermarkImages, mainFormNotBusy);
            LayoutGroupEnabled = mainFormNotBusy && ImageSelected;
            base.UpdatePage();
        }

        protected override void InitializeActor()
        {
            Actor = new ImageWatermarker();
        }

        public override void ImportActionClip(XmlElement actionClipNode)
        {
            base.ImportActionClip(actionClipNode);
            // Reads the first mark element, whose Image attribute holds the name that
            // ExportActionClip took from the selected item's Data.
            var markNode = (XmlElement)actionClipNode.GetElementsByTagName(markTag)[0];
            var imageName = markNode.GetAttribute(imageAttr);
            _watermarkImages.SetSelectedImage(imageName);

            int idx = 0;
            // A missing or unparsable index leaves idx at 0, meaning no resizing.
            int.TryParse(markNode.GetAttribute(scaleIndexAttr), out idx);
            _imageScaleDropDown.SelectedScaleIndex = idx;
            if (_imageScaleDropDown.IsCustomScale)
            {
                decimal ratio = 100;
                decimal.TryParse(markNode.GetAttribute(scaleAttr), out ratio);
                _imageScaleDropDown.CustomScale = ratio;
            }
        }

        public override void ExportActionClip(XmlElement actionClipNode)
        {
            base.ExportActionClip(actionClipNode);
            
            var markNode = actionClipNode.OwnerDocument.CreateElement(markTag);
            // The selected item's Data string is the image name that SetSelectedImage restores on
            // import.
            var item = (GalleryItem)_watermarkImages.SelectedItem;
            string imgName = (string)item.Data;
            markNode.SetAttribute(imageAttr, imgName);

            markNode.SetAttribute(scaleIndexAttr, _imageScaleDropDown.SelectedScaleIndex.ToString());
            // Scale is written only for a custom choice, matching the import side.
            if (_imageScaleDropDown.IsCustomScale)
                markNode.SetAttribute(scaleAttr, _imageScaleDropDown.CustomScale.ToString());
            
            actionClipNode.AppendChild(markNode);
        }

    }
}
