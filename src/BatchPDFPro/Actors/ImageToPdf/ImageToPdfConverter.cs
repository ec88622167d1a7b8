using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using BatchPDFPro.Utilities;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace BatchPDFPro.Actors.ImageToPdf
{
	static class ImageToPdfConverter
	{
		/// <summary>
		/// Convert an image file into a PDF Page
		/// </summary>
		/// <param name="doc">The PDF document.</param>
		/// <param name="imageFilePath">The image file path.</param>
		/// <returns>how many Page added</returns>
		public static int ImageToPdfPage(PdfDocument doc, string imageFilePath)
		{
			if (TiffToPdfConverter.IsTiffFile(imageFilePath))
				return TiffToPdfConverter.ImageToPdfPage(doc, imageFilePath);
			using (var stream = IoUtils.OpenRead(imageFilePath))
			{
				ConvertImageToPdfPage(doc, stream);
			}
			return 1;
		}

		/// <summary>
		/// Convert an image stream and Page to the end of the given PDF document
		/// </summary>
		/// <param name="doc">The PDF document.</param>
		/// <param name="stream">The image stream.</param>
		/// <returns> </returns>
		public static int ConvertImageToPdfPage(PdfDocument doc, Stream stream)
		{
			// The image is first re-encoded as a temporary PNG, and the page is built from that
			// file, which is deleted afterwards.
			var fileName = ConvertToTempPngImage(stream);

			using (var pngStream = IoUtils.OpenRead(fileName))
			{
				var gdiImg = Image.FromStream(pngStream);
				using (var xImage = XImage.FromGdiPlusImage(gdiImg))
				{
					var page = doc.AddPage();

					// The page is exactly the image size in points, with no margin and no scaling.
					page.Width = xImage.PointWidth;
					page.Height = xImage.PointHeight;


					using (var gfx = XGraphics.FromPdfPage(page, XGraphicsPdfPageOptions.Prepend))
					{
						var rect = new XRect(0, 0, xImage.PointWidth, xImage.PointHeight);
						gfx.DrawImage(xImage, rect, rect, XGraphicsUnit.Point);
					}
				}
			}
			File.Delete(fileName);
			return 1;
		}

		/// <summary>
		/// Redraws the image into a new same-size bitmap and saves it as PNG. Returns the temp file
		/// path.
		/// </summary>
		public static string ConvertToTempPngImage(Stream stream)
		{
			var tempFile = Helper.GetTemporaryFile(FileFormat.PngImages.Extension);
			var img = Image.FromStream(stream);
			using (var bitmap = new Bitmap(img))
			{
				int width = bitmap.Width;
				int height = bitmap.Height;
				using (var image = new Bitmap(bitmap.Width, bitmap.Height))
				{
					using (Graphics gf = Graphics.FromImage(image))
					{
						gf.InterpolationMode = InterpolationMode.HighQualityBicubic;
						var rec = new Rectangle(0, 0, width, height);
						gf.DrawImage(bitmap, rec, rec, GraphicsUnit.Pixel);
						image.Save(tempFile, ImageFormat.Png);
					}
				}
			}
			return tempFile;
		}

	}
}
