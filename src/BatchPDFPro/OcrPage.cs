/*
 * Runs an OCR processor actor on PDF or image input and produces plain-text output. The help tip
 * is overridden to tell users that only Latin languages are supported. The combined PDF-and-image
 * filter is listed before the separate PDF and image filters, and only base options are used.
 */
using BatchPDFPro.Actors;

namespace BatchPDFPro
{
    /// <summary>
    /// 以 Syncfusion.OCRProcessor 实现的OCR页
    /// </summary>
    class OcrPage : DestinationPage<BaseOption>
    {
        /// <summary>
        /// 相应的提示语
        /// </summary>
        protected override string HelpTip
        {
            get
            {
                return "Perform OCR on PDF or images. Only Latin languages are supported.";
            }
        }

        /// <summary>
        /// 支持的输入格式
        /// </summary>
        public override FileFormat[] SourceFormats
        {
            get
            {
                return new FileFormat[] { FileFormat.PdfAndImageFiles, FileFormat.PdfFiles, FileFormat.Images };
            }
        }

        /// <summary>
        /// 输出给纯文本
        /// </summary>
        public override FileFormat DestinationFormat
        {
            get
            {
                return FileFormat.PlainText;
            }
        }

        protected override void InitializeActor()
        {
            Actor = new PdfOcrProcessor();
        }
    }
}
