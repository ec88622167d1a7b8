/*
 * Gallery of watermark images split into a built-in category and a recent category. The static
 * GenerateItems must run before any instance outside design mode is constructed, because the
 * constructor reads the static categories and the item list it fills. GenerateItems loads three
 * embedded images plus up to nine files from the recent folder. Browsing for a file, or setting an
 * unknown path, copies the file into the recent folder under a new GUID name, inserts it first and
 * selects it. When nine recent items are already shown, one of them is dropped first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Elegant.Ui;
using ZetaLongPaths;

namespace TeltaDex
{
	internal class WatermarkImagesGallery : Gallery
	{
		private int RecentImagesCount
		{
			get
			{
				int count = 0;
				foreach (GalleryItem item in Items)
				{
					// Items are counted by category name, so they match by string even if the
					// category objects differ.
					if (item.CategoryName == _recentCategory.Name)
						count++;
				}

				return count;
			}
		}

		public Image SelectedImage
		{
			get { return ExtractImageFromItem(SelectedItem); }
		}

		public Image HoveredImage
		{
			get { return ExtractImageFromItem(HoveredItem); }
		}

		public WatermarkImagesGallery()
		{
			MaximumItemsInRowCount = 3;
			MinimumItemsInRowCount = 1;
			PopupMinimumItemsInRowCount = 4;
			ItemContentBackgroundColor = Color.LightSkyBlue;
			ItemWidth = 78;
			ItemHeight = 62;

			// Returns before the static categories are touched, so the designer works without
			// GenerateItems having run.
			if (IsInDesignMode) return;

			InitializeItemCategories();
			InitializePopupItems();

			Items.AddRange(_items.ToArray());
			// GenerateItems always adds three built-in items, so index 0 exists and is the first
			// built-in image.
			SelectedItem = Items[0];
		}

		protected void InitializeItemCategories()
		{
			ItemCategories.AddRange(new[] { _builtInCategory, _recentCategory });
		}

		protected void InitializePopupItems()
		{
			_browseImagesButton = new Elegant.Ui.Button
			                      {
			                      	Id = "d8e63897-3921-4ab6-b17a-e846e00822d5",
			                      	Location = new Point(0, 0),
			                      	Name = "BrowseImagesButton",
			                      	Size = new Size(138, 23),
			                      	TabIndex = 3,
			                      	Text = Properties.Resources.BrowseImages,
			                      };
			_browseImagesButton.SmallImages.Images.Add(new ControlImage("Normal", Properties.Resources.Image));
			_browseImagesButton.Click += BrowseImagesButton_Click;

			Popup.Items.AddRange(new Control[]
			                     {
			                     	_browseImagesButton,
			                     });
		}

		public static void GenerateItems()
		{
			// Each call replaces the static list and both categories from scratch.
			_items = new List<GalleryItem>();

			_builtInCategory = new GalleryItemCategory("BuiltInWatermarkImages",
			                                           Properties.Resources.BuiltIn, false, true,
			                                           Properties.Resources.BuiltInImagesCategory);
			Image image = Properties.Resources.ConfidentialWatermark;
			string info = Helper.GetImageInfo(image);
			_items.Add(new GalleryItem(Helper.BuiltInImagesDir + "ConfidentialWatermark.png", image, null, info,
			                           _builtInCategory.Name));
			image = Properties.Resources.TopSecretWatermark;
			info = Helper.GetImageInfo(image);
			_items.Add(new GalleryItem(Helper.BuiltInImagesDir + "TopSecretWatermark.png", image, null, info,
			                           _builtInCategory.Name));
			image = Properties.Resources.UrgentWatermark;
			info = Helper.GetImageInfo(image);
			_items.Add(new GalleryItem(Helper.BuiltInImagesDir + "UrgentWatermark.png", image, null, info,
			                           _builtInCategory.Name));

			// File order comes from FindFilesInDirectory. Because count rises before the check, a
			// folder of 12 files loads only the first 9.
			IEnumerable<ZlpFileInfo> list = Helper.FindFilesInDirectory(Helper.RecentWatermarkImagesDir, Format);
			_recentCategory = new GalleryItemCategory("RecentWatermarkImages", Properties.Resources.RecentUsed, true, true,
			                                          Properties.Resources.RecentImagesCategory);
			int count = 0;
			foreach (ZlpFileInfo info2 in list)
			{
				count++;
				var path = info2.FullName;
				image = Helper.FromFile(path);
				info = Helper.GetImageInfo(image);
				_items.Add(new GalleryItem(path, image, null, info, _recentCategory.Name));

				if (count == MaxRecentImageFilesCount) break;
			}
		}

		private void AddImage(string path)
		{
			GalleryItem recentItem = null;
			// Paths that do not exist are ignored silently, including the fallback from
			// SetSelectedImage.
			if (!ZlpIOHelper.FileExists(path)) return;

			// At the limit of 9, the loop walks from the end and removes the first recent item it
			// meets. Since new items go in at index 0, that is the last recent item in display
			// order.
			if (RecentImagesCount == MaxRecentImageFilesCount)
			{
				// Remove oldest "Recent Images"
				for (int i = Items.Count - 1; i >= 0; i--)
				{
					GalleryItem item = (GalleryItem)Items[i];
					if (_recentCategory != null && item.CategoryName == _recentCategory.Name)
					{
						Items.RemoveAt(i);
						break;
					}
				}
			}

			// Save to "Recent Images" folder
			Image image = Helper.FromFile(path);
			// A fresh GUID name with the source's extension, so adding the same file twice creates
			// two copies.
			string savePath = Helper.RecentWatermarkImagesDir + Guid.NewGuid() + ZlpPathHelper.GetExtension(path);
			if (!ZlpIOHelper.FileExists(savePath)) image.Save(savePath);

			string info = Helper.GetImageInfo(image);
			// The item's Data is the saved-copy path, which is the value SetSelectedImage later
			// compares against.
			recentItem = new GalleryItem(savePath, image, null, info, _recentCategory.Name);

			Items.Insert(0, recentItem);

			SelectedItem = recentItem;
			EnsureItemVisible(recentItem);
		}

		#region Buttons events handlers

		private void BrowseImagesButton_Click(object sender, EventArgs e)
		{
			// Each chosen path is added in turn, so the last one ends up selected.
			FilesSelectorWrapper.GetFiles(Format.SimpleFilterString, true, items => 
				items.ToList().ForEach(item => AddImage(item)));
		}

		#endregion

		private Image ExtractImageFromItem(object item)
		{
			// Null and non-GalleryItem values both give null.
			if (item == null || !(item is GalleryItem)) return null;
			GalleryItem galleryItem = item as GalleryItem;
			return galleryItem.Image;
		}

		public void SetSelectedImage(string imageFilePath)
		{
			foreach (GalleryItem item in Items)
			{
				// The first item whose Data matches case-insensitively is selected. With no match,
				// the path goes to AddImage.
				var data = (string)item.Data;
				if (data.Equals(imageFilePath, StringComparison.OrdinalIgnoreCase))
				{
					SelectedItem = item;
					EnsureItemVisible(item);
					return;
				}
			}

			AddImage(imageFilePath);
		}

		private readonly static FileFormat Format = FileFormat.Images;
		/// <summary>
		/// Cap shared by the startup load and by AddImage's eviction.
		/// </summary>
		private const int MaxRecentImageFilesCount = 9;

		#region Controls

		private Elegant.Ui.Button _browseImagesButton;

		#endregion

		#region Variables

		private static GalleryItemCategory _builtInCategory;
		private static GalleryItemCategory _recentCategory;
		private static List<GalleryItem> _items;

		#endregion
	}
}
