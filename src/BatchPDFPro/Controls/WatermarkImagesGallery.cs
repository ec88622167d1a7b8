using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BatchPDFPro.Properties;
using BatchPDFPro.Utilities;
using Elegant.Ui;
using Button = Elegant.Ui.Button;
using Control = System.Windows.Forms.Control;
using ZetaLongPaths;

namespace BatchPDFPro.Controls
{
    /// <summary>
    /// Gallery of watermark images: three built-in images, then up to MaxRecentImageFilesCount
    /// recently used ones kept as copies in the recent images folder. Categories and items are
    /// static, so GenerateItems must run before any gallery is built outside design mode.
    /// </summary>
    internal class WatermarkImagesGallery : Gallery
    {
        private const int MaxRecentImageFilesCount = 9;

        private Button _browseImagesButton;
        private Button _clearRecentImagesButton;

        private static GalleryItemCategory _builtInCategory;
        private static GalleryItemCategory _recentCategory;
        private static List<GalleryItem> _items;
        private static readonly FileFormat Format = FileFormat.Images;

        /// <summary>
        /// Counts the live Items, not _items, so it reflects removals made by AddImage.
        /// </summary>
        private int RecentImagesCount
        {
            get
            {
                var count = 0;
                foreach (var item in Items)
                {
                    if ((item as GalleryItem).CategoryName == _recentCategory.Name)
                        count++;
                }
                return count;
            }
        }

        public Image SelectedImage => ExtractImageFromItem(SelectedItem);

        public Image HoveredImage => ExtractImageFromItem(HoveredItem);

        public WatermarkImagesGallery()
        {
            MaximumItemsInRowCount = 3;
            MinimumItemsInRowCount = 1;
            PopupMinimumItemsInRowCount = 4;
            ItemContentBackgroundColor = Color.LightSkyBlue;
            ItemWidth = 78;
            ItemHeight = 62;

            // In the designer the static categories and items may not exist yet, so only layout
            // settings apply there.
            if (IsInDesignMode)
                return;

            // Categories are registered before the items that refer to them by name.
            InitializeItemCategories();
            InitializePopupItems();
            Items.AddRange(_items.ToArray());
            UpdateClearRecentImagesButton();
            // Items[0] is the Confidential built-in image, since GenerateItems adds the built-in
            // images first and _items keeps that order.
            SelectedItem = Items[0];
        }

        protected void InitializeItemCategories()
        {
            ItemCategories.AddRange(new[] { _builtInCategory, _recentCategory });
        }

        protected void InitializePopupItems()
        {
            _browseImagesButton = new Button
            {
                Id = "d8e63897-3921-4ab6-b17a-e846e00822d5",
                Location = new Point(0, 0),
                Name = "BrowseImagesButton",
                Size = new Size(138, 23),
                TabIndex = 3,
                Text = (Resources.BrowseImages)
            };
            _browseImagesButton.SmallImages.Images.Add(new ControlImage("Normal", Resources.Image));
            _browseImagesButton.Click += BrowseImagesButton_Click;

            _clearRecentImagesButton = new Button
            {
                Id = "cf68b36c-892b-42a7-bfaf-8000bc2d8566",
                Location = new Point(0, 0),
                Name = "BrowseImagesButton",
                Size = new Size(138, 23),
                TabIndex = 4,
                Text = ("Clear Recent Images")
            };
            _clearRecentImagesButton.SmallImages.Images.Add(new ControlImage("Normal", Resources.Remove16));
            _clearRecentImagesButton.Click += (b,e)=>ClearRecentImages();

            Popup.Items.AddRange(new Control[] { _browseImagesButton, _clearRecentImagesButton });
        }

        /// <summary>
        /// Removes recent items from the gallery and from _items and disposes their images. It then
        /// deletes every image file in the recent folder, including files past the first nine that
        /// were never loaded.
        /// </summary>
        void ClearRecentImages()
        {
            var toBeRemoved = _items.Where(x => x.CategoryName == _recentCategory.Name).ToList();
            foreach (var galleryItem in toBeRemoved)
            {
                //Remove from Items which are on the popup, but not applied on the gallery until the next opening
                Items.Remove(galleryItem);

                //Dispose the image object to release the file's lock on disk
                galleryItem.Image.Dispose();
            }

            // _items must drop these as well, or a gallery built later would show the disposed
            // images again.
            _items = _items.Except(toBeRemoved).ToList();
            UpdateClearRecentImagesButton();
            //Do not wait until the next call of the static GenerateItems method,
            //delete the recent image files right away
            var filesInRecentImagesDir = Helper.FindFilesInDirectory(Helper.RecentWatermarkImagesDir, Format);
            foreach (var file in filesInRecentImagesDir)
            {
                File.Delete(file.FullName);
            }
        }

        void UpdateClearRecentImagesButton()
        {
            _clearRecentImagesButton.Enabled = Items.Cast<GalleryItem>().Any(x => x.CategoryName == _recentCategory.Name);
        }

        /// <summary>
        /// Builds the item list shared by all galleries. Only the first MaxRecentImageFilesCount
        /// files are loaded: with 12 files in the folder, only the first 9 returned by
        /// FindFilesInDirectory appear.
        /// </summary>
        public static void GenerateItems()
        {
            _items = new List<GalleryItem>();

            _builtInCategory = new GalleryItemCategory("BuiltInWatermarkImages", Resources.BuiltIn, false, true, Resources.BuiltInImagesCategory);
            var image = Resources.ConfidentialWatermark;
            var info = Helper.GetImageInfo(image);
            // The path under BuiltInImagesDir becomes the item's Data, which SetSelectedImage
            // matches against. The image itself comes from resources.
            _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"ConfidentialWatermark.png", image, null, info, _builtInCategory.Name));

            image = Resources.TopSecretWatermark;
            info = Helper.GetImageInfo(image);
            _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"TopSecretWatermark.png", image, null, info, _builtInCategory.Name));

            image = Resources.UrgentWatermark;
            info = Helper.GetImageInfo(image);
            _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"UrgentWatermark.png", image, null, info, _builtInCategory.Name));

            //We get all files in the Recent Images folder.
            //They are all image files because we always store the recently opened image in this folder.
            var filesInRecentImagesDir = Helper.FindFilesInDirectory(Helper.RecentWatermarkImagesDir, Format);

            // The recent category must exist before its Name is given to the items below.
            _recentCategory = new GalleryItemCategory("RecentWatermarkImages", Resources.RecentUsed, true, true, Resources.RecentImagesCategory);

            //Remember that, if this long task runs on the main thread,
            //the time to start the app will be noticably long (of course)
            var index = 0;
            foreach (var file in filesInRecentImagesDir)
            {
                index++;
                var filePath = file.FullName;
                var recentImage = Helper.ImageFromFile(filePath);
                info = Helper.GetImageInfo(recentImage);
                _items.Add(new GalleryItem(filePath, recentImage, null, info, _recentCategory.Name));

                //If we have the limit number of recently opened images then we don't need to process more files
                if (index == MaxRecentImageFilesCount)
                    break;
            }
        }

        /// <summary>
        /// Adds a file as a recent item; a missing path is ignored. The image is saved under a new
        /// name in the recent folder, and that copy's path becomes the item's Data, so picking the
        /// same source twice gives two items.
        /// </summary>
        void AddImage(string path)
        {
            GalleryItem newItem = null;
            if(!IoUtils.FileExists(path))
                return;

            //If we have already added max of recently opened images to the popup
            //then we need to remove the oldest one. The oldest image is the last one.
            if (RecentImagesCount == MaxRecentImageFilesCount)
            {
                // New recent items go in at index 0, so scanning from the end finds the oldest
                // one.
                for (var i = Items.Count - 1; i >= 0; i--)
                {
                    var item = (GalleryItem)Items[i];
                    if (_recentCategory != null && item.CategoryName == _recentCategory.Name)
                    {
                        Items.RemoveAt(i);
                        break;
                    }
                }
            }

            //Create an instance of GalleryItem and add to the gallery
            var image = Helper.ImageFromFile(path);
            // A fresh GUID name keeps the copy from overwriting another recent image, and the
            // source's extension is kept.
            var tempPath = Helper.RecentWatermarkImagesDir + Guid.NewGuid() + ZlpPathHelper.GetExtension(path);
            if (!IoUtils.FileExists(tempPath))
            {
                image.Save(tempPath);
            }
            var info = Helper.GetImageInfo(image);
            newItem = new GalleryItem(tempPath, image, null, info, _recentCategory.Name);
            // Shown first in the gallery but appended to _items, so a gallery built later lists it
            // after older recent images.
            Items.Insert(0, newItem);
            _items.Add(newItem);
            SelectedItem = newItem;
            EnsureItemVisible(newItem);
        }

        void BrowseImagesButton_Click(object sender, EventArgs e)
        {
            FilesSelectorWrapper.GetFiles(Format.SimpleFilterString,
                    true,
                    items =>
                    {
                        items.ToList().ForEach(AddImage);
                        UpdateClearRecentImagesButton();
                    });
        }

        /// <summary>
        /// Returns null for null or non-gallery items.
        /// </summary>
        Image ExtractImageFromItem(object item)
        {
            if (item == null || !(item is GalleryItem))
                return null;
            return (item as GalleryItem).Image;
        }

        /// <summary>
        /// Selects the item whose Data path matches, ignoring case; otherwise imports the file as a
        /// recent image. Data is cast to string, so every item must carry a string path.
        /// </summary>
        public void SetSelectedImage(string imageFilePath)
        {
            foreach (GalleryItem item in Items)
            {
                if (((string)item.Data).Equals(imageFilePath, StringComparison.OrdinalIgnoreCase))
                {
                    SelectedItem = item;
                    EnsureItemVisible(item);
                    return;
                }
            }

            AddImage(imageFilePath);
        }
    }
}
