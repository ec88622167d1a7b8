/*
 * Ribbon page that stamps a chosen gallery image onto PDF pages as a watermark. WatermarkImage
 * builds the picture from the hovered or selected gallery item, the scale drop-down and the layout
 * opacity. PageOption uses that picture for the ImageWatermarker actor, and RenderPage uses it for
 * the preview. Selection, hover and scale changes refresh the previewer. Action clips store the
 * image name, the scale index and, for a custom scale, the scale value.
 */
using BatchPDFPro.Actors.Markers;
using BatchPDFPro.Actors.StampManagement;
using BatchPDFPro.Controls;
using BatchPDFPro.Layout;
using BatchPDFPro.Properties;
using BatchPDFPro.SellanexDropDown;
using BatchPDFPro.SellanexGrid;
using BatchPDFPro.Utilities;
using Elegant.Ui;
using PdfSharpCore.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using TeltaDex;

namespace BatchPDFPro.SellanexRibbonPages
{
    internal class ImageWatermarkPage : MarkPage
    {
        #region Components
        private RibbonGroup _imageGroup;
        private ImageScaleDropDown _imageScaleDropDown;
        private WatermarkImagesGallery _watermarkImages;
        #endregion
        #region Private Constants
        private const string ImageAttr = "Image";
        private const string ScaleAttr = "Scale";
        private const string ScaleIndexAttr = "ScaleIndex";
        #endregion
        #region Private Properties
        /// <summary>
        /// Rebuilt on every read, so the preview follows the hovered item and falls back to the
        /// selection. Scale index 0 keeps the original size. Any other index multiplies both sides
        /// by the ratio and truncates, e.g. 400x300 at 0.5 gives 200x150, before the opacity is
        /// applied.
        /// </summary>
        private XImage WatermarkImage
        {
            get
            {
                var img = _watermarkImages.HoveredImage ?? _watermarkImages.SelectedImage;

                if (_imageScaleDropDown.SelectedScaleIndex != 0)
                {
                    var ratio = _imageScaleDropDown.SelectedScaleRatio;
                    var width = (int) (img.Width*ratio);
                    var height = (int) (img.Height*ratio);
                    img = ImageUtilities.ResizeImage(img, width, height, false);
                }

                return XImage.FromGdiPlusImage(ImageUtilities.Transparentify(img, WatermarkLayout.Opacity));
            }
        }
        /// <summary>
        /// Only a committed selection counts; hovering over an item alone does not make the page
        /// ready.
        /// </summary>
        private bool ImageSelected
        {
            get { return _watermarkImages.SelectedItem != null; }
        }
        #endregion
        #region Public Properties
        public override bool ReadyToAct
        {
            get { return base.ReadyToAct && ImageSelected; }
        }
        protected override MarkOption PageOption
        {
            get
            {
                return new MarkOption
                {
                    Element = WatermarkImage,
                    Layout = WatermarkLayout,
                    CanBeParallel = false
                };
            }
        }
        #endregion
        #region Protected Methods
        /// <summary>
        /// May run on the background worker when loading is needed. The scale drop-down is created
        /// in InitializeComponent instead, so it exists only after Initialize.
        /// </summary>
        protected override void NewUpObjects()
        {
            base.NewUpObjects();
            _imageGroup = new RibbonGroup();
            _watermarkImages = new WatermarkImagesGallery();
            LayoutGallery = new ImageLayoutGallery();
        }
        /// <summary>
        /// Adds the image group first, then the inherited layout, layer and preview groups. The
        /// layout gallery goes at child index 0 of LayoutGroup. Each BeginInit or SuspendLayout is
        /// paired with an EndInit or ResumeLayout near the end.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            BeginInit();
            _imageScaleDropDown = new ImageScaleDropDown();
            _imageGroup.BeginInit();
            _imageGroup.SuspendLayout();
            _watermarkImages.BeginInit();
            _watermarkImages.Popup.BeginInit();
            LayoutGroup.SuspendLayout();
            LayoutGallery.BeginInit();
            LayoutGallery.Popup.BeginInit();
            SuspendLayout();
            // 
            // _imageGroup
            // 
            Controls.Add(_imageGroup);
            Controls.Add(LayoutGroup);
            Controls.Add(LayerGroup);
            Controls.Add(PreviewGroup);
            _imageGroup.Controls.Add(_watermarkImages);
            _imageGroup.Controls.Add(_imageScaleDropDown);
            _imageGroup.DialogLauncherButtonVisible = false;
            _imageGroup.Id = "c6e5f708-03d2-4eca-bf1c-50a804381835";
            _imageGroup.Location = new System.Drawing.Point(4, 3);
            _imageGroup.Name = "_imageGroup";
            _imageGroup.Size = new System.Drawing.Size(49, 0);
            _imageGroup.TabIndex = 3;
            _imageGroup.Text = Resources.ImageWatermarkPage_Image;
            // 
            // _watermarkImages
            // 
            _watermarkImages.Id = "2b34928d-ecef-4b72-84dc-f9729c89cce4";
            _watermarkImages.ItemContentPadding = new Padding(6);
            _watermarkImages.ItemHeight = 62;
            _watermarkImages.ItemWidth = 80;
            _watermarkImages.Location = new System.Drawing.Point(14, 5);
            _watermarkImages.Name = "_watermarkImages";
            _watermarkImages.Popup.PlacementMode = PopupPlacementMode.FromBottomToTop;
            _watermarkImages.Popup.Size = new System.Drawing.Size(100, 100);
            _watermarkImages.PopupMinimumItemsInRowCount = 3;
            _watermarkImages.Size = new System.Drawing.Size(19, 0);
            _watermarkImages.TabIndex = 0;
            // 
            // LayoutGallery
            // 
            LayoutGroup.Controls.Add(LayoutGallery);
            LayoutGroup.Controls.SetChildIndex(LayoutGallery, 0);
            LayoutGallery.Id = "120d46fb-7641-4a83-ad3c-135729461f01";
            LayoutGallery.Location = new System.Drawing.Point(12, 5);
            LayoutGallery.Name = "LayoutGallery";
            LayoutGallery.Popup.PlacementMode = PopupPlacementMode.FromBottomToTop;
            LayoutGallery.Popup.Size = new System.Drawing.Size(100, 100);
            LayoutGallery.Size = new System.Drawing.Size(19, 0);
            LayoutGallery.TabIndex = 15;
            // 
            // _imageGroup
            // 
            _imageGroup.EndInit();
            _imageGroup.ResumeLayout(false);
            _imageGroup.PerformLayout();
            _watermarkImages.Popup.EndInit();
            _watermarkImages.EndInit();
            LayoutGroup.ResumeLayout(false);
            LayoutGroup.PerformLayout();
            LayoutGallery.Popup.EndInit();
            LayoutGallery.EndInit();
            EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        /// <summary>
        /// Fills the static gallery items and layouts after the base has lowered the thread
        /// priority.
        /// </summary>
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
            _imageScaleDropDown.ScaleChanged += (sender, e) => UpdatePreviewer();
        }
        private void WatermarkImagesGallerySelectedItemChanged(object sender, GallerySelectedItemChangedEventArgs e)
        {
            UpdatePreviewer();
        }
        /// <summary>
        /// Before Initialize the controls do not exist, so nothing is touched. The layout group
        /// needs both an idle window and a selected image.
        /// </summary>
        public override void UpdatePage()
        {
            if (!ComponentsInitialized) return;

            var componentsEnabled = !Global.MainWindow.IsBusy;
            Helper.EnableControl(_watermarkImages, componentsEnabled);
            LayoutGroupEnabled = componentsEnabled && ImageSelected;

            base.UpdatePage();
        }
        protected override void InitializeActor()
        {
            Actor = new ImageWatermarker();
        }
        public override void ImportActionClip(XmlElement actionClipNode)
        {
            // The base restores the shared Common options first; only the first Mark element is
            // read for this page's settings.
            base.ImportActionClip(actionClipNode);
            var markNode = (XmlElement)actionClipNode.GetElementsByTagName(MarkTag)[0];
            var image = markNode.GetAttribute(ImageAttr);
            _watermarkImages.SetSelectedImage(image);
            int scaleIndex;
            // A missing or unparsable index leaves 0, which WatermarkImage treats as no resizing.
            int.TryParse(markNode.GetAttribute(ScaleIndexAttr), out scaleIndex);
            _imageScaleDropDown.SelectedScaleIndex = scaleIndex;
            if (_imageScaleDropDown.IsCustomScale)
            {
                decimal scale;
                // Read with the invariant culture to match ExportActionClip, so a value written as
                // 1.5 reads back the same under any current culture.
                decimal.TryParse(markNode.GetAttribute(ScaleAttr), NumberStyles.Number, CultureInfo.InvariantCulture, out scale);
                _imageScaleDropDown.CustomScale = scale;
            }
        }
        public override void ExportActionClip(XmlElement actionClipNode)
        {
            // The base's Common element is appended before this page's Mark element; the scale
            // value is written only for a custom scale.
            base.ExportActionClip(actionClipNode);
            var xmlDoc = actionClipNode.OwnerDocument;
            var markElement = xmlDoc.CreateElement(MarkTag);
            var image = (string) _watermarkImages.SelectedItem.Data;
            markElement.SetAttribute(ImageAttr, image);
            markElement.SetAttribute(ScaleIndexAttr, _imageScaleDropDown.SelectedScaleIndex.ToString());
            if (_imageScaleDropDown.IsCustomScale)
                markElement.SetAttribute(ScaleAttr, _imageScaleDropDown.CustomScale.ToString(CultureInfo.InvariantCulture));
            actionClipNode.AppendChild(markElement);
        }
        #endregion
    }
}
