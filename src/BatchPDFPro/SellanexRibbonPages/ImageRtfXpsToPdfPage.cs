/*
 * Converts images, RTF files or XPS documents to PDF through an ImageConverter actor. It adds no
 * controls and no option fields of its own, so it uses the plain BaseOption with the output paths
 * from DestinationPage. Its overrides only set the help text, the accepted file formats and the
 * actor.
 */
using System;
using BatchPDFPro.Actors;
using BatchPDFPro.Utilities;

namespace BatchPDFPro.SellanexRibbonPages
{
    class ImageRtfXpsToPdfPage : DestinationPage<BaseOption>
    {
        #region overrides
        protected override string HelpTip
        {
            get { return "Convert images, RTF or XPS documents to PDF files"; }
        }

        #region Members

        /// <summary>
        /// Images is the single default format, while SourceFormats offers the combined image, RTF
        /// and XPS entry plus each narrower type.
        /// </summary>
        public override FileFormat SourceFormat
        {
            get
            {
                return FileFormat.Images;
            }
        }

        public override FileFormat[] SourceFormats
        {
            get
            {
                return new[]
                {
                    FileFormat.ImageRtfAndXpsFiles, 
                    FileFormat.Images,
                    FileFormat.RtfFiles,
                    FileFormat.XpsDocuments,
                    FileFormat.JpegImages, 
                    FileFormat.PngImages,
                    FileFormat.BmpImages,
                    FileFormat.IconImages,
                    FileFormat.GifImages,
                    FileFormat.WmfImages,
                    FileFormat.EmfImages,
                    FileFormat.ExifImages,
                    FileFormat.TiffImage
                };
            }
        }

        #endregion

        /// <summary>
        /// One ImageConverter handles every listed source format, including RTF and XPS.
        /// </summary>
        protected override void InitializeActor()
        {
            Actor = new ImageConverter();
        }

        #endregion
    }
}
