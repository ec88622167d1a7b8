/*
 * Shows stamp images in two categories: twenty built-in images from resources and up to nine
 * recently used images loaded from a directory. The static GenerateItems builds the shared item
 * list and both categories, and must run before any instance is created outside the designer,
 * since the constructor copies that list into Items and selects the first entry. The popup's
 * browse button feeds each chosen file to AddImage, which copies it into the recent directory,
 * evicts one recent item when nine are present, and puts the new item first and selected.
 * SetSelectedImage selects an existing item by path or falls back to AddImage.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using BatchPDFPro.Properties;
using Elegant.Ui;
using NLog;
using ZetaLongPaths;

namespace BatchPDFPro {
	internal class StampImagesGallery : Gallery {
		/// <summary>
		/// Cap on recent items, used both when loading at startup and when AddImage evicts.
		/// </summary>
		private const int MaxRecentImageFilesCount = 9;
		private static readonly FileFormat Format = FileFormat.Images;

		private Button _browseImagesButton;

		/// <summary>
		/// Static, so every gallery instance shares the category objects created by GenerateItems.
		/// </summary>
		private static GalleryItemCategory _builtInCategory;
		private static GalleryItemCategory _recentCategory;

		private static List<GalleryItem> _items;

		/// <summary>
		/// Counts by category name and reads _recentCategory.Name, so GenerateItems must have run;
		/// AddImage compares the result with the cap.
		/// </summary>
		private int RecentImagesCount {
			get {
				int count = 0;
				foreach (GalleryItem item in Items) {
					if (item.CategoryName == _recentCategory.Name)
						count++;
				}

				return count;
			}
		}

		public Image SelectedImage {
			get { return ExtractImageFromItem(SelectedItem); }
		}

		public Image HoveredImage {
			get { return ExtractImageFromItem(HoveredItem); }
		}

		public StampImagesGallery() {
			MaximumItemsInRowCount = 3;
			MinimumItemsInRowCount = 1;
			PopupMinimumItemsInRowCount = 5;
			ItemContentBackgroundColor = Color.LightSkyBlue;
			ItemWidth = 100;
			ItemHeight = 60;

			// Returns before touching the static data, so a designer instance has no categories,
			// browse button or items.
			if (IsInDesignMode)
				return;

			InitializeItemCategories();
			InitializePopupItems();

			Items.AddRange(_items.ToArray());
			// Items[0] is the Confidential stamp, the first built-in item GenerateItems adds.
			SelectedItem = Items[0];
		}

		protected void InitializeItemCategories() {
			ItemCategories.AddRange(_builtInCategory, _recentCategory);
		}

		protected void InitializePopupItems() {
			_browseImagesButton = new Button {
				Id = "d8e63897-3921-4ab6-b17a-e846e00822d5",
				Location = new Point(0, 0),
				Name = "BrowseImagesButton",
				Size = new Size(138, 23),
				TabIndex = 3,
				Text = Resources.BrowseImages
			};
			_browseImagesButton.SmallImages.Images.Add(new ControlImage("Normal", Resources.Image));
			_browseImagesButton.Click += BrowseImagesButton_Click;

			Popup.Items.AddRange(_browseImagesButton);
		}

		/// <summary>
		/// Each call replaces the shared list and categories; instances already built keep the
		/// items they copied. Built-in items are given a path under BuiltInImagesDir, but their
		/// images come from embedded resources, not from that directory.
		/// </summary>
		public static void GenerateItems() {
			// Add Item for Built-in Images
			_items = new List<GalleryItem>();
			_builtInCategory = new GalleryItemCategory("BuiltInStampImages", Resources.BuiltIn, false, true, Resources.BuiltInImagesCategory);

			Image confidentialImage = Resources.ConfidentialStamp;
			string imageInfo = Helper.GetImageInfo(confidentialImage);
			_items.Add(new GalleryItem(Helper.BuiltInImagesDir + "ConfidentialStamp.png", confidentialImage, null, imageInfo, _builtInCategory.Name));

			Image topsecretImage = Resources.TopSecretStamp;
			imageInfo = Helper.GetImageInfo(topsecretImage);
			_items.Add(new GalleryItem(Helper.BuiltInImagesDir + "TopSecretStamp.png", topsecretImage, null, imageInfo, _builtInCategory.Name));

			Image urgentImage = Resources.UrgentStamp;
			imageInfo = Helper.GetImageInfo(urgentImage);
			_items.Add(new GalleryItem(Helper.BuiltInImagesDir + "UrgentStamp.png", urgentImage, null, imageInfo, _builtInCategory.Name));

			Image finalImage = Resources.FinalStamp;
			imageInfo = Helper.GetImageInfo(finalImage);
			_items.Add(new GalleryItem(Helper.BuiltInImagesDir + "FinalStamp.png", finalImage, null, imageInfo, _builtInCategory.Name));

			Image draftImage = Resources.DraftStamp;
			imageInfo = Helper.GetImageInfo(draftImage);
			_items.Add(new GalleryItem(Helper.BuiltInImagesDir + "DraftStamp.png", draftImage, null, imageInfo, _builtInCategory.Name));

			Image expiredImage = Resources.ExpiredStamp;
			imageInfo = Helper.GetImageInfo(expiredImage);
			_items.Add(new GalleryItem(Helper.BuiltInImagesDir + "ExpiredStamp.png", expiredImage, null, imageInfo, _builtInCategory.Name));

			Image asisImage = Resources.AsIsStamp;
			imageInfo = Helper.GetImageInfo(asisImage);
			_items.Add(new GalleryItem(Helper.BuiltInImagesDir + "AsIsStamp.png", asisImage, null, imageInfo, _builtInCategory.Name));

			Image notForPublicReleaseImage = Resources.NotForPublicReleaseStamp;
			imageInfo = Helper.GetImageInfo(notForPublicReleaseImage);
			_items.Add(new GalleryItem(Helper.BuiltInImagesDir + "NotForPublicReleaseStamp.png", notForPublicReleaseImage, null, imageInfo, _builtInCategory.Name));

			Image rejectedImage = Resources.RejectedStamp;
			imageInfo = Helper.GetImageInfo(rejectedImage);
			_items.Add(new GalleryItem(Helper.BuiltInImagesDir + "RejectedStamp.png", rejectedImage, null, imageInfo, _builtInCategory.Name));

			Image departmentalImage = Resources.DepartmentalStamp;
			imageInfo = Helper.GetImageInfo(departmentalImage);
			_items.Add(new GalleryItem(Helper.BuiltInImagesDir + "DepartmentalStamp.png", departmentalImage, null, imageInfo, _builtInCategory.Name));

			Image expirementalImage = Resources.ExperimentalStamp;
			imageInfo = Helper.GetImageInfo(expirementalImage);
			_items.Add(new GalleryItem(Helper.BuiltInImagesDir + "ExpirementalStamp.png", expirementalImage, null, imageInfo, _builtInCategory.Name));

			Image soldImage = Resources.SoldStamp;
			imageInfo = Helper.GetImageInfo(soldImage);
			_items.Add(new GalleryItem(Helper.BuiltInImagesDir + "SoldStamp.png", soldImage, null, imageInfo, _builtInCategory.Name));

			Image approvedImage = Resources.ApprovedStamp;
			imageInfo = Helper.GetImageInfo(approvedImage);
			_items.Add(new GalleryItem(Helper.BuiltInImagesDir + "ApprovedStamp.png", approvedImage, null, imageInfo, _builtInCategory.Name));

			Image completedImage = Resources.CompletedStamp;
			imageInfo = Helper.GetImageInfo(completedImage);
			_items.Add(new GalleryItem(Helper.BuiltInImagesDir + "CompletedStamp.png", completedImage, null, imageInfo, _builtInCategory.Name));

			Image forCommentImage = Resources.ForCommentStamp;
			imageInfo = Helper.GetImageInfo(forCommentImage);
			_items.Add(new GalleryItem(Helper.BuiltInImagesDir + "ForCommentStamp.png", forCommentImage, null, imageInfo, _builtInCategory.Name));

			Image forPublicReleaseImage = Resources.ForPublicReleaseStamp;
			imageInfo = Helper.GetImageInfo(forPublicReleaseImage);
			_items.Add(new GalleryItem(Helper.BuiltInImagesDir + "ForPublicReleaseStamp.png", forPublicReleaseImage, null, imageInfo, _builtInCategory.Name));

			Image paidImage = Resources.PaidStamp;
			imageInfo = Helper.GetImageInfo(paidImage);
			_items.Add(new GalleryItem(Helper.BuiltInImagesDir + "PaidStamp.png", paidImage, null, imageInfo, _builtInCategory.Name));

			Image reviewedImage = Resources.ReviewedStamp;
			imageInfo = Helper.GetImageInfo(reviewedImage);
			_items.Add(new GalleryItem(Helper.BuiltInImagesDir + "ReviewedStamp.png", reviewedImage, null, imageInfo, _builtInCategory.Name));

			Image receivedImage = Resources.ReceivedStamp;
			imageInfo = Helper.GetImageInfo(receivedImage);
			_items.Add(new GalleryItem(Helper.BuiltInImagesDir + "ReceivedStamp.png", receivedImage, null, imageInfo, _builtInCategory.Name));

			Image revisedImage = Resources.RevisedStamp;
			imageInfo = Helper.GetImageInfo(revisedImage);
			_items.Add(new GalleryItem(Helper.BuiltInImagesDir + "RevisedStamp.png", revisedImage, null, imageInfo, _builtInCategory.Name));

			// Add Item for Recent Used Images
			IEnumerable<ZlpFileInfo> fileInfoList = Helper.FindFilesInDirectory(Helper.RecentStampImagesDir, Format);
			_recentCategory = new GalleryItemCategory("RecentStampImages", Resources.RecentUsed, true, true, Resources.RecentImagesCategory);

			// Stops after nine files in the order FindFilesInDirectory yields them; with twelve
			// files present, the first nine are loaded and three stay on disk unused.
			int count = 0;
			foreach (ZlpFileInfo fileInfo in fileInfoList) {
				count++;

				string path = fileInfo.FullName;
				Image image = Helper.ImageFromFile(path);
				imageInfo = Helper.GetImageInfo(image);

				_items.Add(new GalleryItem(path, image, null, imageInfo, _recentCategory.Name));

				if (count == MaxRecentImageFilesCount)
					break;
			}
		}

		/// <summary>
		/// Returns without a change for paths that do not exist. The image is loaded from the
		/// chosen file, but the new item points at a copy saved under a fresh GUID name in the
		/// recent directory, keeping the original extension.
		/// </summary>
		private void AddImage(string path) {
			GalleryItem newItem = null;

			if (!IoUtils.FileExists(path))
				return;

			// 只保留9个最新打开的Image items
			if (RecentImagesCount == MaxRecentImageFilesCount) {
				// Scans from the end and removes only the last recent item in the list, so with
				// nine recents, adding a tenth leaves nine; since new items are inserted at index
				// 0, this is the recent item furthest from the front.
				for (int i = Items.Count - 1; i >= 0; i--) {
					var item = (GalleryItem)Items[i];
					if (_recentCategory != null && item.CategoryName == _recentCategory.Name) {
						Items.RemoveAt(i);
						break;
					}
				}
			}

			Image image;
			image = Helper.ImageFromFile(path);
			string newPath = Helper.RecentStampImagesDir + Guid.NewGuid() + ZlpPathHelper.GetExtension(path);
			// A GUID name makes a clash practically impossible, so the image is saved on nearly
			// every call.
			if (!IoUtils.FileExists(newPath))
				image.Save(newPath);

			string imageInfo = Helper.GetImageInfo(image);
			newItem = new GalleryItem(newPath, image, null, imageInfo, _recentCategory.Name);

			// Inserted at index 0 so the newest image comes first, ahead of the built-in items as
			// well.
			Items.Insert(0, newItem);
			SelectedItem = newItem;
			EnsureItemVisible(newItem);
		}

		private void BrowseImagesButton_Click(object sender, EventArgs e) {
			// Each path returned by the file selector is passed to AddImage in turn.
			FilesSelectorWrapper.GetFiles(Format.SimpleFilterString, true, items => items.ToList().ForEach(AddImage));
		}

		private Image ExtractImageFromItem(object item) {
			// Returns null for no item or for any object that is not a GalleryItem, so both image
			// properties can yield null.
			if (item == null || !(item is GalleryItem))
				return null;

			var galleryItem = item as GalleryItem;
			return galleryItem.Image;
		}

		/// <summary>
		/// Compares each item's Data, cast to string, with the path ordinally and ignoring case;
		/// the first match is selected and scrolled into view, otherwise the file is added through
		/// AddImage, which can evict a recent item.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502: AvoidExcessiveComplexity")]
		public void SetSelectedImage(string imageFilePath) {
			string path;
			foreach (GalleryItem item in Items) {
				path = (string)item.Data;
				if (path.Equals(imageFilePath, StringComparison.OrdinalIgnoreCase)) {
					SelectedItem = item;
					EnsureItemVisible(item);
					return;
				}
			}

			AddImage(imageFilePath);
		}
	}
}
