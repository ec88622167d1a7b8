/*
 * A ribbon gallery offers stamp images in two categories: built-in stamps loaded from resources,
 * and recently used images read from a recent-images folder, capped at nine. The static
 * GenerateItems builds the shared categories and item list. It must run before any gallery is
 * constructed outside design mode, because the constructor adds those items. New images come in
 * through the popup's browse button or SetSelectedImage. Each one is saved into the recent folder
 * under a new GUID name and inserted at the front, and one recent item is dropped when nine are
 * already present. Every item carries a file path as Data, and SetSelectedImage matches against
 * that path.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using System.Collections.Generic;

using System.Drawing;

using Elegant.Ui;

using ZetaLongPaths;

using TeltaDex;
using TeltaDex.Properties;


namespace TeltaDex
{
    internal class StampImagesGallery : Gallery
    {
        /// <summary>
        /// Caps both the recent images loaded by GenerateItems and those kept while the gallery is
        /// in use.
        /// </summary>
        private const int MaxRecentImageFilesCount = 9;
        /// <summary>
        /// The same filter drives both the recent-folder search and the browse dialog.
        /// </summary>
        private static readonly FileFormat Format = FileFormat.Images;

        private Elegant.Ui.Button _browseImagesButton;
        /// <summary>
        /// Categories and items are static, shared by every instance and replaced on each
        /// GenerateItems call; galleries built earlier keep the items they already added.
        /// </summary>
        private static GalleryItemCategory _builtInCategory;
        private static GalleryItemCategory _recentCategory;
        private static List<GalleryItem> _items;

        /// <summary>
        /// Counts items filed under the recent category by name; AddImage compares this with the
        /// cap to decide whether to evict one.
        /// </summary>
        private int RecentImagesCount
        {
            get
            {
                var recentImagesCount = 0;
                foreach (GalleryItem item in Items)
                {
                    if (item.CategoryName == _recentCategory.Name)
                    {
                        recentImagesCount += 1;
                    }
                }
                return recentImagesCount;
            }
        }

        /// <summary>
        /// Gets the selected image from the gallery.
        /// </summary>
        public Image SelectedImage => ExtractImageFromItem(SelectedItem);

        /// <summary> 
        /// Gets the image that the mouse is hovering on in gallery. 
        /// </summary> 
        public Image HoveredImage => ExtractImageFromItem(HoveredItem); 

        public StampImagesGallery()
        {
            MaximumItemsInRowCount = 3;
            MinimumItemsInRowCount = 1;
            PopupMinimumItemsInRowCount = 5;
            ItemContentBackgroundColor = Color.LightSkyBlue;
            ItemWidth = 100;
            ItemHeight = 60;

            // Returning here keeps the designer away from the static lists, which stay null until
            // GenerateItems runs.
            if (IsInDesignMode)
            {
                return;
            }

            InitializeItemCategories();
            InitializePopupItems();

            Items.AddRange(_items.ToArray());
            // Built-in items come first and there are twenty of them, so index 0 exists and holds
            // the Confidential stamp.
            SelectedItem = Items[0];
        }

        protected void InitializeItemCategories()
        {
            // Both categories come from GenerateItems, so it must have run before this.
            ItemCategories.AddRange(new[] { _builtInCategory, _recentCategory });
        }

        protected void InitializePopupItems()
        {
            _browseImagesButton = new Elegant.Ui.Button
            {
                Id = "d8e63897-3921-4ab6-b17a-e846e00822d5",
                Location = new System.Drawing.Point(0, 0),
                Name = "BrowseImagesButton",
                Size = new System.Drawing.Size(138, 23),
                TabIndex = 3,
                Text = Resources.BrowseImages
            };
            _browseImagesButton.SmallImages.Images.Add(new ControlImage("Normal",
                Resources.Image));
            // The button sits in the gallery's popup; its click opens the file selector and adds
            // each chosen image.
            _browseImagesButton.Click += BrowseImagesButton_Click;
            Popup.Items.AddRange(new System.Windows.Forms.Control[] { _browseImagesButton });
        }

        public static void GenerateItems()
        {
            // A fresh list is made on every call, so running it again does not duplicate the
            // built-in items.
            _items = new System.Collections.Generic.List<GalleryItem>();
            _builtInCategory = new GalleryItemCategory(
                "BuiltInStampImages", Resources.BuiltIn, false, true, Resources.BuiltInImagesCategory);

                // Each built-in item's image comes from resources, while its Data is a path under
                // BuiltInImagesDir; SetSelectedImage compares against that path.
                var image = Resources.ConfidentialStamp;
                var info = Helper.GetImageInfo(image);
                _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"ConfidentialStamp.png",
                        image, null, info, _builtInCategory.Name));

                image = Resources.TopSecretStamp;
                info = Helper.GetImageInfo(image);
                _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"TopSecretStamp.png",
                        image, null, info, _builtInCategory.Name));

                image = Resources.UrgentStamp;
                info = Helper.GetImageInfo(image);
                _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"UrgentStamp.png",
                        image, null, info, _builtInCategory.Name));

                image = Resources.FinalStamp;
                info = Helper.GetImageInfo(image);
                _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"FinalStamp.png",
                        image, null, info, _builtInCategory.Name));

                image = Resources.DraftStamp;
                info = Helper.GetImageInfo(image);
                _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"DraftStamp.png",
                        image, null, info, _builtInCategory.Name));

                image = Resources.ExpiredStamp;
                info = Helper.GetImageInfo(image);
                _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"ExpiredStamp.png",
                        image, null, info, _builtInCategory.Name));

                image = Resources.AsIsStamp;
                info = Helper.GetImageInfo(image);
                _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"AsIsStamp.png",
                        image, null, info, _builtInCategory.Name));

                image = Resources.NotForPublicReleaseStamp;
                info = Helper.GetImageInfo(image);
                _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"NotForPublicReleaseStamp.png",
                        image, null, info, _builtInCategory.Name));

                image = Resources.RejectedStamp;
                info = Helper.GetImageInfo(image);
                _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"RejectedStamp.png",
                        image, null, info, _builtInCategory.Name));

                image = Resources.DepartmentalStamp;
                info = Helper.GetImageInfo(image);
                _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"DepartmentalStamp.png",
                        image, null, info, _builtInCategory.Name));
                
                image = Resources.ExperimentalStamp;
                info = Helper.GetImageInfo(image);
                _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"ExpirementalStamp.png",
                        image, null, info, _builtInCategory.Name));

                image = Resources.SoldStamp;
                info = Helper.GetImageInfo(image);
                _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"SoldStamp.png",
                        image, null, info, _builtInCategory.Name));

                image = Resources.ApprovedStamp;
                info = Helper.GetImageInfo(image);
                _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"ApprovedStamp.png",
                        image, null, info, _builtInCategory.Name));

                image = Resources.CompletedStamp;
                info = Helper.GetImageInfo(image);
                _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"CompletedStamp.png",
                        image, null, info, _builtInCategory.Name));

                image = Resources.ForCommentStamp;
                info = Helper.GetImageInfo(image);
                _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"ForCommentStamp.png",
                        image, null, info, _builtInCategory.Name));

                image = Resources.ForPublicReleaseStamp;
                info = Helper.GetImageInfo(image);
                _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"ForPublicReleaseStamp.png",
                        image, null, info, _builtInCategory.Name));
            
                image = Resources.PaidStamp;
                info = Helper.GetImageInfo(image);
                _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"PaidStamp.png",
                        image, null, info, _builtInCategory.Name));

                image = Resources.ReviewedStamp;
                info = Helper.GetImageInfo(image);
                _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"ReviewedStamp.png",
                        image, null, info, _builtInCategory.Name));
                
                image = Resources.ReceivedStamp;
                info = Helper.GetImageInfo(image);
                _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"ReceivedStamp.png",
                        image, null, info, _builtInCategory.Name));
                
                image = Resources.RevisedStamp;
                info = Helper.GetImageInfo(image);
                _items.Add(new GalleryItem(Helper.BuiltInImagesDir + @"RevisedStamp.png",
                        image, null, info, _builtInCategory.Name));

            // Recent images persist between runs as files in this folder, since AddImage saves
            // each new image there.
            IEnumerable<ZlpFileInfo> recentImages = Helper.FindFilesInDirectory(Helper.RecentStampImagesDir, Format);
            _recentCategory = new GalleryItemCategory(
                "RecentStampImages", Resources.RecentUsed, true, true, Resources.RecentImagesCategory);

            // Only the first nine files the search returns are loaded; with twelve files, the loop
            // stops after the ninth.
            var count = 0;
            foreach (var item in recentImages)
            {
                count += 1;
                
                var filepath = item.FullName;
                // Unlike built-ins, these images are read from disk, and each item's Data is the
                // file's full path.
                var img = Helper.FromFile(filepath);
                info = Helper.GetImageInfo(img);
                _items.Add(new GalleryItem(filepath, img, null,
                    info, _recentCategory.Name));
                
                if (count == MaxRecentImageFilesCount)
                {
                    break;
                }
            }
        }

        private void AddImage(string path)
        {
            GalleryItem item = null;
            // A missing file is ignored, leaving the items and selection unchanged.
            if (!ZlpIOHelper.FileExists(path))
            {
                return;
            }

            // At the cap, one recent item is dropped first so the count is back at nine after the
            // insert.
            if (RecentImagesCount == MaxRecentImageFilesCount)
            {
                // Scanning from the end removes the last recent item in the list, which is the
                // oldest because new items go in at index 0.
                for (var i = Items.Count - 1; i >= 0; i--)
                {
                    var iItem = (GalleryItem)Items[i];
                    if (_recentCategory != null && iItem.CategoryName == _recentCategory.Name)
                    {
                        Items.RemoveAt(i);
                        break;
                    }
                }
            }

            var image = Helper.FromFile(path);
            // The copy gets a new GUID name with the source's extension, so picking the same file
            // twice makes two copies; the item records the copy's path, not the source's.
            var destPath = Helper.RecentStampImagesDir + Guid.NewGuid() +
                                 ZlpPathHelper.GetExtension(path);
            // The existence check keeps a file already at that name from being overwritten.
            if (!ZlpIOHelper.FileExists(destPath)) image.Save(destPath);

            var info = Helper.GetImageInfo(image);
            item = new GalleryItem(destPath, image,
                null, info, _recentCategory.Name);
            // Index 0 puts the new image ahead of every other item, including the built-ins; it is
            // then selected and scrolled into view.
            Items.Insert(0, item);
            SelectedItem = item;
            EnsureItemVisible(item);
        }

        /// <summary>
        /// Extracts an image from a Gallery item.
        /// </summary>
        /// <param name="item">The item.</param>
        private Image ExtractImageFromItem(object item)
        {
            // Null or anything that is not a GalleryItem yields null rather than an error.
            if (item == null || !(item is GalleryItem))
            {
                return null;
            }

            var galleryItem = item as GalleryItem;
            return galleryItem?.Image;
        }

        public void SetSelectedImage(string imageFilePath)
        {
            foreach (GalleryItem item in Items)
            {
                // Every item's Data must be a string path, or this cast throws.
                string path = (string)item.Data;
                // Paths are compared ignoring case; the first match is selected, scrolled into
                // view, and ends the search.
                if (path.Equals(imageFilePath, StringComparison.OrdinalIgnoreCase))
                {
                    SelectedItem = item;
                    EnsureItemVisible(item);
                    return;
                }
            }

            // With no match the file is copied in as a new recent image; if the file does not
            // exist, nothing changes.
            AddImage(imageFilePath);
        }

        private void BrowseImagesButton_Click(object sender, EventArgs e)
        {
            // Each returned path is added in order, and since each goes to the front and is
            // selected, the last one chosen ends up first and selected.
            FilesSelectorWrapper.GetFiles(Format.SimpleFilterString, true,
                items => items.ToList().ForEach(item => AddImage(item))
            );
        }
    }
}
