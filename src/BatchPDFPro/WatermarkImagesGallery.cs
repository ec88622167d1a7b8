/*
 * Shows a gallery of watermark images in two categories: three images bundled as resources, and up
 * to nine recently used image files stored in a directory. The item list and both categories are
 * static, so GenerateItems must run before an instance is constructed, and each new instance
 * copies the same shared list. The popup holds a browse button that copies chosen files into the
 * recent directory. It also holds a clear button that removes recent items, disposes their images
 * and deletes the stored files. Callers read the choice through SelectedImage or HoveredImage and
 * restore it with SetSelectedImage.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BatchPDFPro.Properties;
using Elegant.Ui;
using ZetaLongPaths;

namespace BatchPDFPro
{
    /// <summary>
    /// Represents Gallery with images and predefined category
    /// </summary>
    internal class WatermarkImagesGallery : Gallery
    {
        private const int MaxRecentImageFilesCount = 9; // Count of recent images which will be displayed in Gallery item popup (in current category)
        /// <summary>
        /// Used both to filter files found in the recent directory and to build the browse dialog's
        /// filter string.
        /// </summary>
        private static readonly FileFormat Format = FileFormat.Images;

        #region Controls

        private Button _browseImagesButton;
        private Button _clearRecentImagesButton;

        #endregion

        #region Properties
        
        /// <summary>
        /// Created by GenerateItems; before that call these are null, and registering the
        /// categories in the constructor would fail.
        /// </summary>
        private static GalleryItemCategory _builtInCategory;
        private static GalleryItemCategory _recentCategory;

        /// <summary>
        /// Gallery items of built-in and recent images used with watermark
        /// </summary>
        private static List<GalleryItem> _items;

        /// <summary>
        /// Counts recent items in this control's Items rather than in the shared list, so it
        /// reflects removals made by AddImage.
        /// </summary>
        private int RecentImagesCount
        {
            get
            {
                int count = 0;
                foreach (GalleryItem item in Items)
                {
                    if (item.CategoryName == _recentCategory.Name)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Null when nothing is selected or the selection is not a GalleryItem.
        /// </summary>
        public Image SelectedImage => ExtractImageFromItem(SelectedItem);

        public Image HoveredImage => ExtractImageFromItem(HoveredItem);

        #endregion

        public WatermarkImagesGallery()
        {
            MaximumItemsInRowCount = 3;
            MinimumItemsInRowCount = 1;
            PopupMinimumItemsInRowCount = 4;
            ItemContentBackgroundColor = Color.LightSkyBlue;
            ItemWidth = 78;
            ItemHeight = 62;

            // In the designer the static data is not generated, so setup stops after the layout
            // values.
            if (IsInDesignMode)
            {
                return;
            }
            
            InitializeItemCategories();
            InitializePopupItems();

            // Built-in items come first in the shared list, so Items[0] below selects the first
            // bundled watermark.
            Items.AddRange(_items.ToArray());
            UpdateClearRecentImagesButton();

            SelectedItem = Items[0];
        }

        #region Methods
        
        /// <summary>
        /// Initializes item categories
        /// </summary>
        protected void InitializeItemCategories()
        {
            // Both categories must already exist; this order places built-in before recent.
            ItemCategories.AddRange(new [] {_builtInCategory, _recentCategory});
        }

        /// <summary>
        /// Initializes popup items
        /// </summary>
        protected void InitializePopupItems()
        {
            // Add BrowseImagesButton
            _browseImagesButton = new Button
            {
                Id = "d8e63897-3921-4ab6-b17a-e846e00822d5",
                Location = new Point(0, 0),
                Name = "BrowseImagesButton",
                Size = new Size(138, 23),
                TabIndex = 3,
                Text = Resources.BrowseImages
            };
            _browseImagesButton.SmallImages.Images.Add(new ControlImage("Normal", Resources.Image));
            _browseImagesButton.Click += BrowseImagesButton_Click;

            // Add ClearRecentImagesButton
            _clearRecentImagesButton = new Button
            {
                Id = "cf68b36c-892b-42a7-bfaf-8000bc2d8566",
                Location = new Point(0, 0),
                Name = "BrowseImagesButton",
                Size = new Size(138, 23),
                TabIndex = 4,
                Text = "Clear Recent Images"
            };
            _clearRecentImagesButton.SmallImages.Images.Add(new ControlImage("Normal", Resources.Remove16));
            // Whether the clear button is enabled is set by UpdateClearRecentImagesButton once
            // items are loaded.
            _clearRecentImagesButton.Click += (object sender, EventArgs e) =>
            {
                ClearRecentImages();
            };

            Popup.Items.AddRange(new [] { _browseImagesButton, _clearRecentImagesButton });
        }

        private void ClearRecentImages()
        {
            // Materialised with ToList before the loop, because the items are removed and their
            // images disposed inside it.
            var recent = _items.Where((x) => x.CategoryName == _recentCategory.Name).ToList();

            foreach (GalleryItem item in recent)
            {
                Items.Remove(item);
                item.Image.Dispose();
            }

            // Replaces the static list, so instances constructed afterwards no longer get the
            // cleared items.
            _items = _items.Except(recent).ToList();

            UpdateClearRecentImagesButton();

            // Deletes every image-format file in the recent directory, including files beyond the
            // nine that were loaded.
            var files = Helper.FindFilesInDirectory(Helper.RecentWatermarkImagesDir, Format);

            foreach (var file in files)
            {
                System.IO.File.Delete(file.FullName);
            }
        }

        private void UpdateClearRecentImagesButton()
        {
            // Enabled only while this control holds at least one recent item.
            _clearRecentImagesButton.Enabled = Items.Cast<GalleryItem>().Any((x) => x.CategoryName == _recentCategory.Name);
        }

        /// <summary>
        /// Generates items
        /// </summary>
        public static void GenerateItems()
        {
            // Rebuilds the shared list from scratch on each call; existing instances keep the
            // items they already copied.
            _items = new List<GalleryItem>();
            _builtInCategory = new GalleryItemCategory("BuiltInWatermarkImages", Resources.BuiltIn, false, true, Resources.BuiltInImagesCategory);
           
            // Create built-in images items
            Image image = Resources.ConfidentialWatermark;
            string info = Helper.GetImageInfo(image);
            _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"ConfidentialWatermark.png", image, null, info, _builtInCategory.Name));

            image = Resources.TopSecretWatermark;

            info = Helper.GetImageInfo(image);
            _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"TopSecretWatermark.png", image, null, info, _builtInCategory.Name));

            image = Resources.UrgentWatermark;
            info = Helper.GetImageInfo(image);
            _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"UrgentWatermark.png", image, null, info, _builtInCategory.Name));
            
            // Recent files are loaded in whatever order FindFilesInDirectory returns them.
            var recentFiles = Helper.FindFilesInDirectory(Helper.RecentWatermarkImagesDir, Format);
            _recentCategory = new GalleryItemCategory("RecentWatermarkImages", Resources.RecentUsed, true, true, Resources.RecentImagesCategory);

            int i = 0;
            foreach (var file in recentFiles)
            {
                i++; 
                
                string fileName = file.FullName;
                var img = Helper.ImageFromFile(fileName);
                info = Helper.GetImageInfo(img);
                _items.Add(new GalleryItem(fileName, img, null, info, _recentCategory.Name));

                // The counter stops the loop after the ninth file. With 12 files on disk, only the
                // first 9 become items.
                if (i == MaxRecentImageFilesCount)
                {
                    break;
                }

            }

        }
        
        private void AddImage(string path)
        {
            GalleryItem item = null;

            // A path that does not exist is ignored silently, so SetSelectedImage does nothing for
            // such a path.
            if (!IoUtils.FileExists(path))
            {
                return;
            }

            // At the cap of nine, one recent item is dropped before the new one is added. The scan
            // runs from the end of Items, and new images are inserted at index 0, so the item
            // removed is the last recent one in display order.
            if (RecentImagesCount == MaxRecentImageFilesCount)
            {
                // Remove old used file
                for (int i = Items.Count - 1; i >= 0; i--)
                {
                    GalleryItem currentItem = (GalleryItem)Items[i];
                    if ((object)_recentCategory != null && currentItem.CategoryName == _recentCategory.Name)
                    {
                        Items.RemoveAt(i);
                        break;
                    }
                }
            }

            Image image = Helper.ImageFromFile(path);
            // The copy gets a fresh GUID name with the source file's extension, so adding the same
            // file twice gives two separate recent entries.
            string newFile = Helper.RecentWatermarkImagesDir + Guid.NewGuid() + ZlpPathHelper.GetExtension(path);

            if (!IoUtils.FileExists(newFile))
            {
                image.Save(newFile);
            }


            string info = Helper.GetImageInfo(image);
            item = new GalleryItem(newFile, image, null, info, _recentCategory.Name);
            // Inserted at the front of the display but appended to the end of the shared list.
            Items.Insert(0, item);
            _items.Add(item);

            SelectedItem = item;
            EnsureItemVisible(item);
        }

        private void BrowseImagesButton_Click(object sender, EventArgs e)
        {
            // The callback receives the chosen paths. Each path goes through AddImage, and the
            // clear button is refreshed once after all of them.
            FilesSelectorWrapper.GetFiles(Format.SimpleFilterString, true, 
                items =>
                {
                    items.ToList().ForEach(AddImage);
                    UpdateClearRecentImagesButton();
                });
        }

        private Image ExtractImageFromItem(object item)
        {
            if (item == null || !(item is GalleryItem))
            {
                return null;
            }

            GalleryItem galleryItem = item as GalleryItem;
            return galleryItem.Image;
        }

        public void SetSelectedImage(string imageFilePath)
        {
            foreach (GalleryItem item in Items)
            {
                // Data holds the path given when the item was created: a built-in resource path or
                // a file in the recent directory.
                string path = (string)item.Data;
                if (path.Equals(imageFilePath, StringComparison.OrdinalIgnoreCase))
                {
                    SelectedItem = item;
                    EnsureItemVisible(item);
                    return;
                }
            }
            // An unmatched path is imported as a new recent image, and AddImage then selects it.
            AddImage(imageFilePath);
        }

        #endregion

    }
}
