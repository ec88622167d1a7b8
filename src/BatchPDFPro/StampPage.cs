/*
 * Ribbon page that stamps an image onto PDFs: a gallery picks the image, a drop-down scales it,
 * and the inherited layout and layer groups sit beside them. A hovered gallery item takes priority
 * over the selection, and changes to the selection or scale refresh the preview. One StampImage
 * feeds both preview rendering and the Stamper option. Action clips save and restore the image and
 * its scale.
 */
using System.Xml;
using Elegant.Ui;
using BatchPDFPro.Properties;

namespace BatchPDFPro
{
    using System.Drawing;
    using PdfSharp.Drawing;
    using System.Windows.Forms;

    class StampPage : MarkPage
    {
        private RibbonGroup _imageGroup;
        private ImageScaleDropDown _imageScaleDropDown;
        private StampImagesGallery _stampImages;

        /// <summary>
        /// Creates the image group and both galleries; InitializeComponent configures them, so this
        /// must run first.
        /// </summary>
        protected override void NewUpObjects()
        {
            base.NewUpObjects();
            this._imageGroup = new RibbonGroup();

            this._stampImages = new StampImagesGallery();
            this.LayoutGallery = new ImageLayoutGallery();
        }

        /// <summary>
        /// The page-choice controls are removed from the layer group and not re-added here. Every
        /// BeginInit and SuspendLayout is paired with an EndInit and ResumeLayout at the end.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();

            this.BeginInit();

            this._imageScaleDropDown = new ImageScaleDropDown();

            this._imageGroup.BeginInit();
            this._imageGroup.SuspendLayout();
            this._stampImages.BeginInit();
            this._stampImages.Popup.BeginInit();
            this.LayoutGroup.SuspendLayout();
            this.LayoutGallery.BeginInit();
            this.LayoutGallery.Popup.BeginInit();
            this.SuspendLayout();

            this.LayerGroup.Controls.Remove(this._separator);
            this.LayerGroup.Controls.Remove(this._onAllPages);
            this.LayerGroup.Controls.Remove(this._onFirstPage);
            this.LayerGroup.Controls.Remove(this._onOddPages);
            this.LayerGroup.Controls.Remove(this._onEvenPages);
            this.LayerGroup.Controls.Remove(this._onLastPage);
            this.Controls.Add(this._imageGroup);
            this.Controls.Add(this.LayoutGroup);
            this.Controls.Add(this.LayerGroup);
            this.Controls.Add(this.PreviewGroup);
            // 
            // _imageGroup
            // 
            this._imageGroup.Controls.Add(this._stampImages);
            this._imageGroup.Controls.Add(this._imageScaleDropDown);
            this._imageGroup.DialogLauncherButtonVisible = false;
            this._imageGroup.Id = "415919cd-e814-46eb-8e33-99f4c2f392f0";
            this._imageGroup.Location = new System.Drawing.Point(4, 3);
            this._imageGroup.Name = "_imageGroup";
            this._imageGroup.Size = new System.Drawing.Size(49, 0);
            this._imageGroup.TabIndex = 3;
            this._imageGroup.Text = Resources.StampPage_Image;
            // 
            // _imageScaleDropDown
            // 
            this._imageScaleDropDown.SelectedScaleIndex = 3;
            // 
            // _stampImages
            // 
            this._stampImages.Id = "41595686-4290-432d-90eb-3d9f9fceae34";
            this._stampImages.ItemContentPadding = new System.Windows.Forms.Padding(6);
            this._stampImages.ItemHeight = 60;
            this._stampImages.ItemWidth = 100;
            this._stampImages.Location = new System.Drawing.Point(14, 5);
            this._stampImages.Name = "_stampImages";
            this._stampImages.Popup.PlacementMode = PopupPlacementMode.Center;
            this._stampImages.Popup.Size = new System.Drawing.Size(100, 100);
            this._stampImages.PopupMinimumItemsInRowCount = 5;
            this._stampImages.Size = new System.Drawing.Size(19, 0);
            this._stampImages.TabIndex = 0;

            this.LayoutGroup.Controls.Add(this.LayoutGallery);
            this.LayoutGroup.Controls.SetChildIndex(this.LayoutGallery, 0);

            this.LayoutGallery.Id = "366a63cd-b345-4dfd-aa4b-0c8421efb0d4";
            this.LayoutGallery.Location = new System.Drawing.Point(12, 5);
            this.LayoutGallery.Name = "LayoutGallery";
            this.LayoutGallery.Popup.PlacementMode = PopupPlacementMode.Center;
            this.LayoutGallery.Popup.Size = new System.Drawing.Size(100, 100);
            this.LayoutGallery.Size = new System.Drawing.Size(19, 0);
            this.LayoutGallery.TabIndex = 15;

            this._overlay.Checked = true;
            this._underlay.Checked = false;

            this._preview.Text = Resources.PreviewStamp;

            this._imageGroup.EndInit();
            this._imageGroup.ResumeLayout(false);
            this._imageGroup.PerformLayout();
            this._stampImages.Popup.EndInit();
            this._stampImages.EndInit();
            this.LayoutGroup.ResumeLayout(false);
            this.LayoutGroup.PerformLayout();
            this.LayoutGallery.Popup.EndInit();
            this.LayoutGallery.EndInit();

            this.EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();


        }
        protected override void DoBackgroundLoading() {
            base.DoBackgroundLoading();

            StampImagesGallery.GenerateItems();
            ImageLayoutGallery.InitializeLayouts();

        }

        /// <summary>
        /// Draws the current stamp image at the watermark layout.
        /// </summary>
        protected override void RenderPage(XGraphics gfx)
        {
            SharpHelper.AddImageToXGraphics(gfx, this.StampImage, this.WatermarkLayout);
        }

        protected override void InstallEventHandlers()
        {
            base.InstallEventHandlers();

            this._stampImages.SelectedItemChanged += this.WatermarkImagesGallerySelectedItemChanged;
            this._stampImages.HoveredItemChanged += this.GalleryHoveredItemChanged;

            this._imageScaleDropDown.ScaleChanged += (sender, e) =>
            {
                this.UpdatePreviewer();
            };
        }

        private void WatermarkImagesGallerySelectedItemChanged(object sender, GallerySelectedItemChangedEventArgs e)
        {
            this.UpdatePreviewer();
        }

        /// <summary>
        /// Does nothing until the components exist. While the main window is busy, the gallery and
        /// the layout group are disabled, and the layout group also stays disabled until an image
        /// is selected.
        /// </summary>
        public override void UpdatePage()
        {
            if (!ComponentsInitialized)
            {
                return;
            }

            bool notBusy = !Global.MainWindow.IsBusy;
            _stampImages.EnableControl(notBusy);

            LayoutGroupEnabled = notBusy && ImageSelected;

            base.UpdatePage();
        }

        /// <summary>
        /// Uses the hovered image if there is one, otherwise the selected image. Scale index 0
        /// keeps the original size; otherwise a 400x200 image at ratio 0.5 becomes 200x100, and the
        /// int casts truncate any fractions. The layout's opacity is applied last, and each read
        /// builds a new XImage.
        /// </summary>
        private XImage StampImage
        {
            get
            {
                var image = this._stampImages.HoveredImage ?? this._stampImages.SelectedImage;

                if (this._imageScaleDropDown.SelectedScaleIndex != 0)
                {
                    var ratio = this._imageScaleDropDown.SelectedScaleRatio;
                    var width = (int)(image.Width * ratio);
                    var height = (int)(image.Height * ratio);

                    image = image.ResizeImage(width, height, false);
                }

                return XImage.FromGdiPlusImage(image.Transparentify(this.WatermarkLayout.Opacity));
            }
        }

        private bool ImageSelected
        {
            get { return this._stampImages.SelectedItem != null; }
        }

        /// <summary>
        /// A selected image is also required, because StampImage and ExportActionClip rely on one.
        /// </summary>
        public override bool ReadyToAct
        {
            get { return base.ReadyToAct && this.ImageSelected; }
        }

        protected override void InitializeActor()
        {
            Actor = new Stamper();
        }

        protected override MarkOption PageOption
        {
            get
            {
                MarkOption option = new MarkOption
                                        {
                                            Element = this.StampImage,
                                            Layout = this.WatermarkLayout,
                                            CanBeParallel = false,
                                        };
                return option;
            }
        }

        string imageAttr = "Image";
        string scaleAttr = "Scale";
        string scaleIndexAttr = "ScaleIndex";
        /// <summary>
        /// Reads the first mark element. A missing or unparsable ScaleIndex gives 0, which means no
        /// resizing. The Scale attribute is read only when the restored index is the custom one,
        /// mirroring ExportActionClip.
        /// </summary>
        public override void ImportActionClip(XmlElement actionClipNode)
        {
            base.ImportActionClip(actionClipNode);

            XmlElement stampNode = (XmlElement)actionClipNode.GetElementsByTagName(markTag)[0];

            string image = stampNode.GetAttribute(imageAttr);
            this._stampImages.SetSelectedImage(image);

            int scaleIndex = 0;
            int.TryParse(stampNode.GetAttribute(scaleIndexAttr), out scaleIndex);
            this._imageScaleDropDown.SelectedScaleIndex = scaleIndex;
            if (this._imageScaleDropDown.IsCustomScale)
            {
                decimal scale = 100;
                decimal.TryParse(stampNode.GetAttribute(scaleAttr), out scale);
                this._imageScaleDropDown.CustomScale = scale;
            }
        }

        /// <summary>
        /// Needs a selected image, because item.Data is cast to the string stored as Image. Scale
        /// is written only for a custom scale, so ImportActionClip reads it under the same
        /// condition.
        /// </summary>
        public override void ExportActionClip(XmlElement actionClipNode)
        {
            base.ExportActionClip(actionClipNode);

            XmlElement markNode = actionClipNode.OwnerDocument.CreateElement(markTag);

            var item = (GalleryItem)this._stampImages.SelectedItem;
            string image = (string)item.Data;
            markNode.SetAttribute(imageAttr, image);

            // Stamp image scale
            markNode.SetAttribute(scaleIndexAttr, this._imageScaleDropDown.SelectedScaleIndex.ToString());
            if (this._imageScaleDropDown.IsCustomScale)
            {
                markNode.SetAttribute(scaleAttr, this._imageScaleDropDown.CustomScale.ToString());
            }

            actionClipNode.AppendChild(markNode);
        }
    }
}
