using System.Drawing;
using System.IO;
using PdfSharp.Pdf;

namespace BatchPDFPro
{
    internal static class TiffToPdfConverter
    {
        public static bool IsTiffFile(string fileName)
        {
            return FileFormat.TiffImage.IsOneOf(fileName);
        }

        public static int ImageToPdfPage(PdfSharp.Pdf.PdfDocument doc, string imageFilePath)
        {
            int pageCount =TiffImageSplitter.GetPageCount(imageFilePath);
            using (FileStream fileStream = IoUtils.OpenRead(imageFilePath))
            using (Image origTiffImg = Image.FromStream(fileStream))
                for (int i = 0; i < pageCount; i++)
                    using (MemoryStream stream = TiffImageSplitter.GetTiffImage(origTiffImg, i))
                        ImageToPdfConverter.ConvertImageToPdfPage(doc, stream);

            return pageCount;
        }
    }
}
