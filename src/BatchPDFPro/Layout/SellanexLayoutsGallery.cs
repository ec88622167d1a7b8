/*
 * Ribbon galleries that let the user pick a mark layout, one for text marks and one for image
 * marks. Each item's Data holds one of SellanexLayout's shared preset instances or the single
 * static customLayout, and SelectedLayout maps between the selected item and that layout. The
 * static item arrays are built by InitializeLayouts, which must run before any gallery is
 * constructed, because the constructors add those arrays and select the first item, upper left.
 * Both galleries share customLayout, so SetupCustomLayout on either one changes the custom
 * position seen by both.
 */
using System.Drawing.Drawing2D;
using Elegant.Ui;

namespace BatchPDFPro.Layout
{
    /// <summary>
    /// Elegant UI gallery whose items carry a SellanexLayout in their Data.
    /// </summary>
    internal class LayoutGallery : Gallery
    {
        public bool IsCustomLayoutSelected
        {
            // Compares by reference with the shared customLayout, not by Kind.
            get { return SelectedLayout != null && SelectedLayout == customLayout; }
        }

        public SellanexLayout SelectedLayout
        {
            // Null when nothing is selected; the cast assumes each item's Data is a
            // SellanexLayout.
            get { return (SellanexLayout)((GalleryItem)SelectedItem)?.Data; }
            set
            {
                // Matching is by Kind rather than by instance, so any layout of a kind selects
                // this gallery's item for it. An item whose Data is not a SellanexLayout also ends
                // the search and gets selected. With no match, the current selection is left as it
                // was.
                foreach (GalleryItem item in Items)
                {
                    var layout = item.Data as SellanexLayout;
                    SellanexLayout theLayout = layout;
                    if (theLayout == null || theLayout.Kind == value.Kind)
                    {
                        SelectedItem = item;
                        EnsureItemVisible(item);
                        break;
                    }
                }
            }
        }
        
        protected LayoutGallery()
        {
            MaximumItemsInRowCount = 3;
            MinimumItemsInRowCount = 1;
            ItemWidth = 78;
            ItemHeight = 62;
            InteractionMode = default(GalleryInteractionMode);
            InformativenessMinimumLevel = "Elegant.Ui.RibbonGroupGalleryInformativenessLevel:Expanded";            
        }

        /// <summary>
        /// Writes into the static customLayout, so the change reaches every gallery and anything
        /// already holding that layout object.
        /// </summary>
        public void SetupCustomLayout(SellanexPosition position)
        {
            customLayout.Position = position;
        }

        /// <summary>
        /// A separate instance from SellanexLayout.CustomLayout; this is the one the gallery items
        /// carry.
        /// </summary>
        protected static SellanexCustomLayout customLayout = new SellanexCustomLayout();
    }

    internal class TextLayoutGallery : LayoutGallery
    {
        private static GalleryItem[] _textLayouts;

        /// <summary>
        /// Unlike the image gallery, the text gallery also offers the two diagonal layouts; the
        /// array order is the display order.
        /// </summary>
        public static void InitializeLayouts()
        {
            _textLayouts = new GalleryItem[]
            {
                new GalleryItem(SellanexLayout.UpperLeftLayout, Properties.Resources.UpperLeftText, null,
                    Properties.Resources.UpperLeftLayoutTip),
                new GalleryItem(SellanexLayout.UpperMiddleLayout, Properties.Resources.UpperMiddleText, null,
                    Properties.Resources.UpperMiddleLayoutTip),
                new GalleryItem(SellanexLayout.UpperRightLayout, Properties.Resources.UpperRightText, null,
                    Properties.Resources.UpperRightLayoutTip),
                new GalleryItem(SellanexLayout.CenterLayout, Properties.Resources.CenterText, null,
                    Properties.Resources.CenterLayoutTip),
                new GalleryItem(SellanexLayout.UpperLeftToLowerRightLayout, Properties.Resources.UpperLeftToLowerRightText,
                    null, Properties.Resources.UpperLeftToLowerRightLayoutTip),
                new GalleryItem(SellanexLayout.LowerLeftToUpperRightLayout, Properties.Resources.LowerLeftToUpperRightText,
                    null, Properties.Resources.LowerLeftToUpperRightLayoutTip),
                new GalleryItem(SellanexLayout.LowerLeftLayout, Properties.Resources.LowerLeftText, null,
                    Properties.Resources.LowerLeftLayoutTip),
                new GalleryItem(SellanexLayout.LowerMiddleLayout, Properties.Resources.LowerMiddleText, null,
                    Properties.Resources.LowerMiddleLayoutTip),
                new GalleryItem(SellanexLayout.LowerRightLayout, Properties.Resources.LowerRightText, null,
                    Properties.Resources.LowerRightLayoutTip),
                new GalleryItem(LayoutGallery.customLayout, Properties.Resources.CustomLayout, null,
                    Properties.Resources.CustomLayoutTip)
            };
        }

        public TextLayoutGallery()
        {
            // Five per popup row here against four in the image gallery, which has two fewer
            // items.
            PopupMinimumItemsInRowCount = 5;
            Items.AddRange(_textLayouts);
            // The first item, upper left, is the default selection.
            SelectedItem = Items[0];
        }
    }

    internal class ImageLayoutGallery : LayoutGallery
    {
        private static GalleryItem[] _imageLayouts;

        public static void InitializeLayouts()
        {

            // No diagonal layouts are offered for images.
            _imageLayouts = new GalleryItem[]
            {
                new GalleryItem(SellanexLayout.UpperLeftLayout, Properties.Resources.UpperLeftImage, null,
                    Properties.Resources.UpperLeftLayoutTip),
                new GalleryItem(SellanexLayout.UpperMiddleLayout, Properties.Resources.UpperMiddleImage, null,
                    Properties.Resources.UpperMiddleLayoutTip),
                new GalleryItem(SellanexLayout.UpperRightLayout, Properties.Resources.UpperRightImage, null,
                    Properties.Resources.UpperRightLayoutTip),
                new GalleryItem(SellanexLayout.CenterLayout, Properties.Resources.CenterImage, null,
                    Properties.Resources.CenterLayoutTip),
                new GalleryItem(SellanexLayout.LowerLeftLayout, Properties.Resources.LowerLeftImage, null,
                    Properties.Resources.LowerLeftLayoutTip),
                new GalleryItem(SellanexLayout.LowerMiddleLayout, Properties.Resources.LowerMiddleImage, null,
                    Properties.Resources.LowerMiddleLayoutTip),
                new GalleryItem(SellanexLayout.LowerRightLayout, Properties.Resources.LowerRightImage, null,
                    Properties.Resources.LowerRightLayoutTip),
                new GalleryItem(LayoutGallery.customLayout, Properties.Resources.CustomLayout, null,
                    Properties.Resources.CustomLayoutTip)
            };
        }

        public ImageLayoutGallery()
        {
            PopupMinimumItemsInRowCount = 4;
            Items.AddRange(_imageLayouts);
            SelectedItem = Items[0];
        }
    }
}
