/*
 * A page that puts a picture stamp on PDF pages through Stamper. The user picks an image from a
 * gallery, and hovering over another image previews it instead. A scale drop-down can resize the
 * image, and WatermarkLayout's opacity is applied before the picture becomes an XImage. Both the
 * preview and the real run take their image from StampImage. Action clips save the image name, the
 * scale index and, for a custom scale, the scale value.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using BatchPDFPro.Actors.Markers;
using BatchPDFPro.Controls;
using BatchPDFPro.Properties;
using BatchPDFPro.Actors.StampManagement;
using BatchPDFPro.Utilities;
using PdfSharpCore.Drawing;
using TeltaDex;

namespace BatchPDFPro.SellanexRibbonPages
{
    internal class StampPage : MarkPage
    {
        private Elegant.Ui.RibbonGroup _imageGroup;
        private BatchPDFPro.SellanexDropDown.ImageScaleDropDown _imageScaleDropDown;

        /// <summary>
        /// nameof gives the text "Image" and "Scale", so renaming the symbols these refer to would
        /// change the saved XML attribute names.
        /// </summary>
        private string _imageAttr = nameof(Image);
        private string _scaleAttr = nameof(Scale);
        private string _scaleIndexAttr = "ScaleIndex";

        private StampImagesGallery _stampImages;

        private XImage StampImage
        {
            get
            {
                // The hovered image comes first, so the preview follows the mouse across the
                // gallery; otherwise the selected image is used.
                Image image = _stampImages.HoveredImage ?? _stampImages.SelectedImage;
                // Index 0 leaves the image at its own size. Any other index scales both sides by
                // the ratio and cuts off the fraction: for example, 200×100 at 0.5 becomes 100×50.
                if (_imageScaleDropDown.SelectedScaleIndex != 0)
                {
                    float ratio = _imageScaleDropDown.SelectedScaleRatio;
                    var w = (int)(image.Width * ratio);
                    var h = (int)(image.Height * ratio);
                    image = ImageUtilities.ResizeImage(image, w, h, false);
                }
                // Opacity is applied after resizing, so it acts on the final pixels.
                return XImage.FromGdiPlusImage(ImageUtilities.Transparentify(image, WatermarkLayout.Opacity));
            }
        }

        private bool ImageSelected => _stampImages.SelectedItem != null;

        public override bool ReadyToAct => base.ReadyToAct && ImageSelected;

        protected override MarkOption PageOption => new MarkOption
        {
            Element = StampImage,
            Layout = WatermarkLayout,
            CanBeParallel = false
        };

        protected override void NewUpObjects()
        {
            base.NewUpObjects();
            _imageGroup = new Elegant.Ui.RibbonGroup();
            _stampImages = new StampImagesGallery();
            // The image layout gallery takes the place of LayoutGallery before InitializeComponent
            // adds it to LayoutGroup.
            LayoutGallery = new BatchPDFPro.Layout.ImageLayoutGallery();
        }

        /// <summary>
        /// Removes the separator and the page-range checkboxes from LayerGroup, so only the overlay
        /// and underlay choices stay, with Overlay on by default. The scale drop-down is created
        /// here and starts at index 3, so it is null until this method has run.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            _imageScaleDropDown = new SellanexDropDown.ImageScaleDropDown();
            ((System.ComponentModel.ISupportInitialize)(_imageGroup)).BeginInit();
            _imageGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(_stampImages)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_stampImages.Popup)).BeginInit();
            LayoutGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(LayoutGallery)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(LayoutGallery.Popup)).BeginInit();
            SuspendLayout();

            // 
            // StampPage
            // 

            LayerGroup.Controls.Remove(Separator);

            LayerGroup.Controls.Remove(OnAllPages);
            LayerGroup.Controls.Remove(OnFirstPage);
            LayerGroup.Controls.Remove(OnOddPages);
            LayerGroup.Controls.Remove(OnEvenPages);
            LayerGroup.Controls.Remove(OnLastPage);

            Controls.Add(_imageGroup);
            Controls.Add(LayoutGroup);
            Controls.Add(LayerGroup);
            Controls.Add(PreviewGroup);
            // 
            // _imageGroup
            // 
            _imageGroup.Controls.Add(_stampImages);
            _imageGroup.Controls.Add(_imageScaleDropDown);
            _imageGroup.DialogLauncherButtonVisible = false;
            _imageGroup.Id = "415919cd-e814-46eb-8e33-99f4c2f392f0";
            _imageGroup.Location = new System.Drawing.Point(4, 3);
            _imageGroup.Name = "_imageGroup";
            _imageGroup.Size = new System.Drawing.Size(49, 0);
            _imageGroup.TabIndex = 3;
            _imageGroup.Text = Resources.StampPage_Image;
            // 
            // _imageScaleDropDown
            // 
            _imageScaleDropDown.SelectedScaleIndex = 3;
            // 
            // _stampImages
            // 
            _stampImages.Id = "41595686-4290-432d-90eb-3d9f9fceae34";
            _stampImages.ItemContentPadding = new System.Windows.Forms.Padding(6);
            _stampImages.ItemHeight = 60;
            _stampImages.ItemWidth = 100;
            _stampImages.Location = new System.Drawing.Point(14, 5);
            _stampImages.Name = "_stampImages";
            _stampImages.Popup.PlacementMode = Elegant.Ui.PopupPlacementMode.AlignBottomLeft;
            _stampImages.Popup.Size = new System.Drawing.Size(100, 100);
            _stampImages.PopupMinimumItemsInRowCount = 5;
            _stampImages.Size = new System.Drawing.Size(19, 0);
            _stampImages.TabIndex = 0;
            // 
            // LayoutGallery
            // 
            LayoutGroup.Controls.Add(LayoutGallery);
            LayoutGroup.Controls.SetChildIndex(LayoutGallery, 0);
            LayoutGallery.Id = "366a63cd-b345-4dfd-aa4b-0c8421efb0d4";
            LayoutGallery.Location = new System.Drawing.Point(12, 5);
            LayoutGallery.Name = "LayoutGallery";
            LayoutGallery.Popup.PlacementMode = Elegant.Ui.PopupPlacementMode.AlignBottomLeft;
            LayoutGallery.Popup.Size = new System.Drawing.Size(100, 100);
            LayoutGallery.Size = new System.Drawing.Size(19, 0);
            LayoutGallery.TabIndex = 15;
            // 
            // Overlay
            // 
            Overlay.Checked = true;
            // 
            // Underlay
            // 
            Underlay.Checked = false;
            // 
            // Preview
            // 
            Preview.Text = Resources.PreviewStamp;
            ((System.ComponentModel.ISupportInitialize)(_imageGroup)).EndInit();
            _imageGroup.ResumeLayout(false);
            _imageGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(_stampImages.Popup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_stampImages)).EndInit();
            LayoutGroup.ResumeLayout(false);
            LayoutGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(LayoutGallery.Popup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(LayoutGallery)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        protected override void DoBackgroundLoading()
        {
            base.DoBackgroundLoading();
            // Gallery items and layouts are built during background loading, before the galleries
            // are used.
            StampImagesGallery.GenerateItems();
            BatchPDFPro.Layout.ImageLayoutGallery.InitializeLayouts();
        }

        protected override void RenderPage(XGraphics gfx)
        {
            // The preview draws the same StampImage that the stamping run gets through PageOption.
            gfx.AddImageToXGraphics(StampImage, WatermarkLayout);
        }

        protected override void InstallEventHandlers()
        {
            base.InstallEventHandlers();
            _stampImages.SelectedItemChanged += WatermarkImagesGallerySelectedItemChanged;
            _stampImages.HoveredItemChanged += GalleryHoveredItemChanged;
            _imageScaleDropDown.ScaleChanged += (sender, e) => UpdatePreviewer();
        }

        private void WatermarkImagesGallerySelectedItemChanged(object sender, Elegant.Ui.GallerySelectedItemChangedEventArgs e)
        {
            UpdatePreviewer();
        }

        public override void UpdatePage()
        {
            if (!ComponentsInitialized) return;
            bool isNotRun = !Global.MainWindow.IsBusy;
            Helper.EnableControl(_stampImages, isNotRun);
            // Layout choices can be changed only when no run is active and an image is selected.
            LayoutGroupEnabled = isNotRun && ImageSelected;
            base.UpdatePage();
        }

        protected override void InitializeActor()
        {
            Actor = new Stamper();
        }

        public override void ImportActionClip(XmlElement actionClipNode)
        {
            base.ImportActionClip(actionClipNode);
            var markNode = (XmlElement)actionClipNode.GetElementsByTagName(MarkTag)[0];
            string imageName = markNode.GetAttribute(_imageAttr);
            _stampImages.SetSelectedImage(imageName);
            int scaleIndex;
            // If the index cannot be read, it stays 0, which means no resizing.
            int.TryParse(markNode.GetAttribute(_scaleIndexAttr), out scaleIndex);
            _imageScaleDropDown.SelectedScaleIndex = scaleIndex;
            if (_imageScaleDropDown.IsCustomScale)
            {
                decimal customScale;
                // A custom value that cannot be read becomes 0.
                decimal.TryParse(markNode.GetAttribute(_scaleAttr), out customScale);
                _imageScaleDropDown.CustomScale = customScale;
            }
        }

        public override void ExportActionClip(XmlElement actionClipNode)
        {
            base.ExportActionClip(actionClipNode);
            var document = actionClipNode.OwnerDocument;
            var markNode = document.CreateElement(MarkTag);
            // The selected item's Data is the image name, which SetSelectedImage takes back on
            // import. With no selection, SelectedItem is null and this line throws.
            string imageName = (string)(_stampImages.SelectedItem).Data;
            markNode.SetAttribute(_imageAttr, imageName);
            markNode.SetAttribute(_scaleIndexAttr, _imageScaleDropDown.SelectedScaleIndex.ToString());
            if (_imageScaleDropDown.IsCustomScale)
            {
                markNode.SetAttribute(_scaleAttr, _imageScaleDropDown.CustomScale.ToString());
            }
            actionClipNode.AppendChild(markNode);
        }
    }
}
