/*
 * Builds a ribbon gallery of stamp images in two categories: twenty built-in images taken from
 * resources, and up to nine recently used images loaded from a recent-images directory. The static
 * GenerateItems must run before any instance is built, because the constructor adds its static
 * item list and categories to the gallery. Browsing for files and SetSelectedImage both pass new
 * files to AddImage. AddImage copies each file into the recent directory under a new GUID name,
 * drops one old recent item when nine are already present, and inserts and selects the new item at
 * the front.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BatchPDFPro.Properties;
using BatchPDFPro.Utilities;
using Elegant.Ui;
using Button = Elegant.Ui.Button;
using Control = System.Windows.Forms.Control;
using Gallery = Elegant.Ui.Gallery;
using Image = System.Drawing.Image;

namespace BatchPDFPro.Controls
{
  /// <summary>
  /// Gallery for stamp images
  /// </summary>
  internal class StampImagesGallery : Gallery
  {
    /// <summary>
    /// Cap on recent images, applied both when GenerateItems loads them from disk and when AddImage
    /// evicts an item.
    /// </summary>
    private const int MaxRecentImageFilesCount = 9;
    /// <summary>
    /// One format serves as both the browse filter and the filter for the recent-directory scan, so
    /// only files of this format are picked up.
    /// </summary>
    private static readonly FileFormat Format = FileFormat.Images;
    private Button _browseImagesButton;
    /// <summary>
    /// The categories and the item list are static and shared by every instance; GenerateItems
    /// creates them, and they are null until it runs.
    /// </summary>
    private static GalleryItemCategory _builtInCategory;
    private static GalleryItemCategory _recentCategory;
    private static List<GalleryItem> _items;

    /// <summary>
    /// Walks the whole item list on every read and counts the items whose category name matches the
    /// recent category; every item is cast to GalleryItem for the check.
    /// </summary>
    private int RecentImagesCount
    {
      get
      {
        int count = 0;
        foreach (var item in Items)
        {
          if (((GalleryItem) item).CategoryName == _recentCategory.Name)
          {
            count++;
          }
        }
        return count;
      }
    }

    /// <summary>
    /// Returns null when nothing is selected or the selection is not a GalleryItem.
    /// </summary>
    public Image SelectedImage
    {
      get { return ExtractImageFromItem(SelectedItem); }
    }

    /// <summary>
    /// Same as SelectedImage, but for the item under the mouse.
    /// </summary>
    public Image HoveredImage
    {
      get { return ExtractImageFromItem(HoveredItem); }
    }


    /// <summary>
    /// Custom constructor
    /// </summary>
    public StampImagesGallery()
    {
      // Layout for the in-ribbon view is one to three items per row, each 100x60; the popup shows
      // at least five per row.
      MaximumItemsInRowCount = 3;
      MinimumItemsInRowCount = 1;

      PopupMinimumItemsInRowCount = 5;
      ItemContentBackgroundColor = Color.LightSkyBlue;
      ItemWidth = 100;
      ItemHeight = 60;

      // Stops here in design mode, before reading the static categories and items that
      // GenerateItems fills.
      if (IsInDesignMode) return;

      // Categories are added before the items that refer to them by name.
      InitializeItemCategories();
      InitializePopupItems();

      // Initialize images
      Items.AddRange(_items.ToArray());
      // Items[0] is the first built-in stamp, since GenerateItems adds all twenty built-ins before
      // any recent image; this relies on GenerateItems having run.
      SelectedItem = Items[0];
    }

    /// <summary>
    /// Initializes the gallery with several pre-defined categories
    /// </summary>
    protected void InitializeItemCategories()
    {
      // Adds the two shared static categories; if GenerateItems has not run, both entries are
      // null.
      ItemCategories.AddRange(new[] {_builtInCategory, _recentCategory});
    }

    protected void InitializePopupItems()
    {
      // This button sits in the gallery popup rather than in the item grid.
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
      // The click handler passes every chosen path to AddImage.
      _browseImagesButton.Click += BrowseImagesButton_Click;

      Popup.Items.AddRange(new Control[] {_browseImagesButton});
    }

    /// <summary>
    /// Initialized the gallery images with several pre-defined images.
    /// </summary>
    public static void GenerateItems()
    {
      // Replaces the shared list on each call, so a second call discards the earlier items;
      // galleries already built keep the items they added.
      _items = new List<GalleryItem>();

      // Predefined Images category
      _builtInCategory = new GalleryItemCategory("BuiltInStampImages",
        Resources.BuiltIn, false, true, Resources.BuiltInImagesCategory);

      // Confidential
      Image asset1 = Resources.ConfidentialStamp;
      // Each built-in item pairs a path under the built-in images directory with the resource
      // image, plus the info text returned by Helper.GetImageInfo.
      string additionalInfo1 = Helper.GetImageInfo(asset1);
      _items.Add(new GalleryItem(Helper.BuiltInImagesDir + "ConfidentialStamp.png", asset1, null,
        additionalInfo1, _builtInCategory.Name));

      // TopSecret
      Image asset2 = Resources.TopSecretStamp;
      string additionalInfo2 = Helper.GetImageInfo(asset2);
      _items.Add(new GalleryItem(Helper.BuiltInImagesDir + "TopSecretStamp.png", asset2, null,
        additionalInfo2, _builtInCategory.Name));

      // Urgent
      Image asset3 = Resources.UrgentStamp;
      string additionalInfo3 = Helper.GetImageInfo(asset3);
      _items.Add(new GalleryItem(Helper.BuiltInImagesDir + "UrgentStamp.png", asset3, null,
        additionalInfo3, _builtInCategory.Name));

      // Final
      Image asset4 = Resources.FinalStamp;
      string additionalInfo4 = Helper.GetImageInfo(asset4);
      _items.Add(new GalleryItem(Helper.BuiltInImagesDir + "FinalStamp.png", asset4, null,
        additionalInfo4, _builtInCategory.Name));

      // Draft
      Image asset5 = Resources.DraftStamp;
      string additionalInfo5 = Helper.GetImageInfo(asset5);
      _items.Add(new GalleryItem(Helper.BuiltInImagesDir + "DraftStamp.png", asset5, null,
        additionalInfo5, _builtInCategory.Name));

      // Expired
      Image asset6 = Resources.ExpiredStamp;
      string additionalInfo6 = Helper.GetImageInfo(asset6);
      _items.Add(new GalleryItem(Helper.BuiltInImagesDir + "ExpiredStamp.png", asset6, null,
        additionalInfo6, _builtInCategory.Name));

      // AsIs
      Image asset7 = Resources.AsIsStamp;
      string additionalInfo7 = Helper.GetImageInfo(asset7);
      _items.Add(new GalleryItem(Helper.BuiltInImagesDir + "AsIsStamp.png", asset7, null,
        additionalInfo7, _builtInCategory.Name));

      // NotForPublicRelease
      Image asset8 = Resources.NotForPublicReleaseStamp;
      string additionalInfo8 = Helper.GetImageInfo(asset8);
      _items.Add(new GalleryItem(Helper.BuiltInImagesDir + "NotForPublicReleaseStamp.png", asset8, null,
        additionalInfo8, _builtInCategory.Name));

      // Rejected
      Image asset9 = Resources.RejectedStamp;
      string additionalInfo9 = Helper.GetImageInfo(asset9);
      _items.Add(new GalleryItem(Helper.BuiltInImagesDir + "RejectedStamp.png", asset9, null,
        additionalInfo9, _builtInCategory.Name));

      // Departmental
      Image asset10 = Resources.DepartmentalStamp;
      string additionalInfo10 = Helper.GetImageInfo(asset10);
      _items.Add(new GalleryItem(Helper.BuiltInImagesDir + "DepartmentalStamp.png", asset10, null,
        additionalInfo10, _builtInCategory.Name));

      // Experimental
      Image asset11 = Resources.ExperimentalStamp;
      string additionalInfo11 = Helper.GetImageInfo(asset11);
      _items.Add(new GalleryItem(Helper.BuiltInImagesDir + "ExpirementalStamp.png", asset11, null,
        additionalInfo11, _builtInCategory.Name));

      // Sold
      Image asset12 = Resources.SoldStamp;
      string additionalInfo12 = Helper.GetImageInfo(asset12);
      _items.Add(new GalleryItem(Helper.BuiltInImagesDir + "SoldStamp.png", asset12, null,
        additionalInfo12, _builtInCategory.Name));

      // Approved
      Image asset13 = Resources.ApprovedStamp;
      string additionalInfo13 = Helper.GetImageInfo(asset13);
      _items.Add(new GalleryItem(Helper.BuiltInImagesDir + "ApprovedStamp.png", asset13, null,
        additionalInfo13, _builtInCategory.Name));

      // Completed
      Image asset14 = Resources.CompletedStamp;
      string additionalInfo14 = Helper.GetImageInfo(asset14);
      _items.Add(new GalleryItem(Helper.BuiltInImagesDir + "CompletedStamp.png", asset14, null,
        additionalInfo14, _builtInCategory.Name));

      // ForComment
      Image asset15 = Resources.ForCommentStamp;
      string additionalInfo15 = Helper.GetImageInfo(asset15);
      _items.Add(new GalleryItem(Helper.BuiltInImagesDir + "ForCommentStamp.png", asset15, null,
        additionalInfo15, _builtInCategory.Name));

      // ForPublicRelease
      Image asset16 = Resources.ForPublicReleaseStamp;
      string additionalInfo16 = Helper.GetImageInfo(asset16);
      _items.Add(new GalleryItem(Helper.BuiltInImagesDir + "ForPublicReleaseStamp.png", asset16, null,
        additionalInfo16, _builtInCategory.Name));

      // Paid
      Image asset17 = Resources.PaidStamp;
      string additionalInfo17 = Helper.GetImageInfo(asset17);
      _items.Add(new GalleryItem(Helper.BuiltInImagesDir + "PaidStamp.png", asset17, null,
        additionalInfo17, _builtInCategory.Name));

      // Reviewed
      Image asset18 = Resources.ReviewedStamp;
      string additionalInfo18 = Helper.GetImageInfo(asset18);
      _items.Add(new GalleryItem(Helper.BuiltInImagesDir + "ReviewedStamp.png", asset18, null,
        additionalInfo18, _builtInCategory.Name));

      // Received
      Image asset19 = Resources.ReceivedStamp;
      string additionalInfo19 = Helper.GetImageInfo(asset19);
      _items.Add(new GalleryItem(Helper.BuiltInImagesDir + "ReceivedStamp.png", asset19, null,
        additionalInfo19, _builtInCategory.Name));

      // Revised
      Image asset20 = Resources.RevisedStamp;
      string additionalInfo20 = Helper.GetImageInfo(asset20);
      _items.Add(new GalleryItem(Helper.BuiltInImagesDir + "RevisedStamp.png", asset20, null,
        additionalInfo20, _builtInCategory.Name));

      // Predefined Recent Images category
      IEnumerable<ZetaLongPaths.ZlpFileInfo> files =
        Helper.FindFilesInDirectory(Helper.RecentStampImagesDir, Format);
      // The recent category is created before any recent item is added, since each item takes its
      // category name.
      _recentCategory = new GalleryItemCategory("RecentStampImages",
        Resources.RecentUsed, true, true, Resources.RecentImagesCategory);
      // count is incremented before the check, so the loop stops right after the ninth file: a
      // directory with 12 matching files yields 9 items, and one with 3 yields 3.
      int count = 0;
      foreach (var file in files)
      {
        count++;
        string fileFullName = file.FullName;
        Image image = Helper.ImageFromFile(fileFullName);
        string additionalInfo = Helper.GetImageInfo(image);
        _items.Add(new GalleryItem(fileFullName, image, null,
          additionalInfo, _recentCategory.Name));
        if (count == MaxRecentImageFilesCount) break;
      }
    }

    private void AddImage(string path)
    {
      // NOTES:
      // 1. gallery keeps only MaxRecentImageFilesCount recent images
      GalleryItem item = null;
      // A path that does not exist is ignored: no eviction, no copy and no change of selection.
      if (!IoUtils.FileExists(path))
      {
        return;
      }

      // Update RecentlyUsed if MaxRecentFile count reached
      if (RecentImagesCount == MaxRecentImageFilesCount)
      {
        // At the cap, this scans from the end and removes the first recent item found, which is
        // the one with the highest index. New items go in at index 0, so the removed item is the
        // recent one furthest from the front, and adding one to nine leaves nine.
        for (int i = Items.Count - 1; i >= 0; i--)
        {
          // Recent images category found
          var galleryItem = (GalleryItem) Items[i];
          if (_recentCategory != null && galleryItem.CategoryName == _recentCategory.Name)
          {
            // break limits the eviction to one item per added image.
            Items.RemoveAt(i);
            break;
          }
        }
      }

      // Get the image from file
      Image image = Helper.ImageFromFile(path);

      // Save the image to recent dir
      string tempDstFileName = Helper.RecentStampImagesDir + Guid.NewGuid() +
                               ZetaLongPaths.ZlpPathHelper.GetExtension(path);
      // The name comes from a new GUID, so it normally does not exist yet; saving the copy there
      // lets a later GenerateItems run load it as a recent image.
      if (!IoUtils.FileExists(tempDstFileName))
      {
        image.Save(tempDstFileName);
      }

      // Add the item
      string additionalInfo = Helper.GetImageInfo(image);
      // The new item points at the saved copy in the recent directory, not at the original path.
      item = new GalleryItem(tempDstFileName, image, null,
        additionalInfo, _recentCategory.Name);
      // Index 0 puts the newest image first, ahead of the built-in stamps.
      Items.Insert(0, item);

      // Select the new image
      SelectedItem = item;
      // Scrolls the gallery so the newly selected item is in view.
      EnsureItemVisible(item);
    }

    private void BrowseImagesButton_Click(object sender, EventArgs e)
    {
      // The callback runs AddImage once per path, in order, so the last chosen file ends up at
      // index 0 and selected.
      FilesSelectorWrapper.GetFiles(Format.SimpleFilterString,
        true, items =>
        {
          List<string> items2 = items.ToList();
          items2.ForEach(item => { AddImage(item); });
        });
    }

    private Image ExtractImageFromItem(object item)
    {
      // Null or non-GalleryItem input yields null instead of an exception.
      if (item == null || !(item is GalleryItem))
      {
        return null;
      }
      return (item as GalleryItem).Image;
    }

    /// <summary>
    /// Selects the given image in the gallery if exists, otherwise adds it
    /// to the gallery and selects it.
    /// </summary>
    /// <param name="imageFilePath">The image to check</param>
    public void SetSelectedImage(string imageFilePath)
    {
      // Search for the image among the gallery items
      foreach (var item in Items)
      {
        // Each item's Data is compared as a path string ignoring case, so C:\A.PNG matches
        // c:\a.png; the first match wins.
        if (((string) ((GalleryItem) item).Data).Equals(imageFilePath,
          StringComparison.OrdinalIgnoreCase))
        {
          // Select the image in the gallery
          SelectedItem = item;
          // Selects the match, scrolls to it and returns, so an image already in the gallery is
          // not added again on this path.
          EnsureItemVisible(item);
          return;
        }
      }

      // Otherwise add it to the gallery and select it
      AddImage(imageFilePath);
    }
  }
}
