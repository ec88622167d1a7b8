/*
 * Sends image, RTF and XPS files to an image converter actor, using only the base options.
 * SourceFormat selects the general image filter, while SourceFormats lists the combined image, RTF
 * and XPS filter first, followed by the separate image, RTF and XPS entries and then each single
 * image type. No margin, orientation or other page-specific settings are added here.
 */
using BatchPDFPro.Actors;

namespace BatchPDFPro
{
    /// <summary>
    /// 图像-RTF-XPS 转 PDF 页面
    /// </summary>
    class ImageRtfXpsToPdfPage : DestinationPage<BaseOption>
    {
        public override FileFormat SourceFormat
        {
            get
            {
                return FileFormat.Images;
            }
        }
        /// <summary>
        /// 支持的输入格式
        /// </summary>
        public override FileFormat[] SourceFormats
        {
            get
            {
                return new FileFormat[]
                {
                    FileFormat.ImageRtfAndXpsFiles,
                    FileFormat.Images,
                    FileFormat.RtfFiles,
                    FileFormat.XpsDocuments,
                    FileFormat.JpegImages,
                    FileFormat.PngImages,
                    FileFormat.BmpImages,
                    FileFormat.IconImages, FileFormat.GifImages,
                    FileFormat.WmfImages,
                    FileFormat.EmfImages,
                    FileFormat.ExifImages,
                    FileFormat.TiffImage
                };
            }
        }
        protected override void InitializeActor()
        {
            Actor = new ImageConverter();
        }
    }
}
