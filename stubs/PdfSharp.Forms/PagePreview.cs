// Stands in for PdfSharp.Forms.PagePreview of the old PdfSharp: a WinForms control that shows one
// page of the set size and zoom with what the render function draws. The drawing is made into a
// one-page PdfSharpCore document, which Debian's pdftoppm (poppler-utils) turns into the bitmap
// shown.
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace PdfSharp.Forms
{
    public enum Zoom
    {
        FullPage,
        OriginalSize
    }

    public class PagePreview : Panel
    {
        public delegate void RenderEvent(XGraphics gfx);

        /// <summary>
        /// Space in pixels between the page and the edge of the control.
        /// </summary>
        private const int PageMargin = 8;

        private RenderEvent _renderEvent;
        private XSize _pageSize = new XSize(595, 842);
        private Zoom _zoom = Zoom.FullPage;
        private bool _fitPage = true;
        private int _zoomPercent = 100;
        private Color _desktopColor = SystemColors.ControlDark;
        private Color _pageColor = Color.White;
        private Bitmap _pageImage;
        private bool _dirty = true;

        public PagePreview()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            AutoScroll = true;
        }

        public void SetRenderEvent(RenderEvent renderEvent)
        {
            _renderEvent = renderEvent;
            Invalidate();
        }

        public XSize PageSize
        {
            get { return _pageSize; }
            set
            {
                _pageSize = value;
                UpdateZoom();
            }
        }

        /// <summary>
        /// FullPage fits the whole page into the control; OriginalSize shows it at 100 percent.
        /// </summary>
        public Zoom Zoom
        {
            get { return _zoom; }
            set
            {
                _zoom = value;
                _fitPage = value == Zoom.FullPage;
                if (value == Zoom.OriginalSize)
                    _zoomPercent = 100;
                UpdateZoom();
            }
        }

        public int ZoomPercent
        {
            get { return _zoomPercent; }
            set
            {
                _fitPage = false;
                _zoomPercent = Math.Max(1, value);
                UpdateZoom();
            }
        }

        public Color DesktopColor
        {
            get { return _desktopColor; }
            set
            {
                _desktopColor = value;
                Invalidate();
            }
        }

        public Color PageColor
        {
            get { return _pageColor; }
            set
            {
                _pageColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Pixels per point: 100 percent shows the page at its real size on a 96 dpi screen.
        /// </summary>
        private double PixelsPerPoint
        {
            get { return _zoomPercent / 100.0 * 96 / 72; }
        }

        private Size PagePixelSize
        {
            get { return new Size(Math.Max(1, (int)Math.Round(_pageSize.Width * PixelsPerPoint)), Math.Max(1, (int)Math.Round(_pageSize.Height * PixelsPerPoint))); }
        }

        private void UpdateZoom()
        {
            if (_fitPage && _pageSize.Width > 0 && _pageSize.Height > 0)
            {
                var width = (ClientSize.Width - 2 * PageMargin) / (_pageSize.Width * 96 / 72);
                var height = (ClientSize.Height - 2 * PageMargin) / (_pageSize.Height * 96 / 72);
                _zoomPercent = Math.Max(1, (int)(Math.Min(width, height) * 100));
            }
            AutoScrollMinSize = _fitPage ? Size.Empty : PagePixelSize + new Size(2 * PageMargin, 2 * PageMargin);
            Invalidate();
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            if (_fitPage)
                UpdateZoom();
        }

        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            _dirty = true;
            base.OnInvalidated(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var gfx = e.Graphics;
            gfx.Clear(_desktopColor);
            var size = PagePixelSize;
            var x = Math.Max(PageMargin, (ClientSize.Width - size.Width) / 2) + AutoScrollPosition.X;
            var y = Math.Max(PageMargin, (ClientSize.Height - size.Height) / 2) + AutoScrollPosition.Y;
            var pageRect = new Rectangle(x, y, size.Width, size.Height);
            using (var brush = new SolidBrush(_pageColor))
                gfx.FillRectangle(brush, pageRect);
            if (_dirty || _pageImage == null || _pageImage.Size != size)
            {
                _dirty = false;
                if (_pageImage != null)
                    _pageImage.Dispose();
                _pageImage = RenderPage(size);
            }
            if (_pageImage != null)
                gfx.DrawImage(_pageImage, pageRect);
            gfx.DrawRectangle(Pens.Gray, pageRect);
        }

        /// <summary>
        /// Draws the render function into a one-page PDF of the page size and rasterizes it with
        /// pdftoppm at the resolution of the current zoom. Returns null when there is nothing to
        /// draw or the drawing fails.
        /// </summary>
        private Bitmap RenderPage(Size pixelSize)
        {
            if (_renderEvent == null || _pageSize.Width <= 0 || _pageSize.Height <= 0)
                return null;
            var baseName = Path.Combine(Path.GetTempPath(), "pagepreview-" + Guid.NewGuid().ToString("N"));
            var pdfFile = baseName + ".pdf";
            var pngFile = baseName + ".png";
            try
            {
                using (var document = new PdfDocument())
                {
                    var page = document.AddPage();
                    page.Width = _pageSize.Width;
                    page.Height = _pageSize.Height;
                    using (var xgfx = XGraphics.FromPdfPage(page))
                    {
                        _renderEvent(xgfx);
                    }
                    document.Save(pdfFile);
                }
                var start = new ProcessStartInfo("pdftoppm")
                {
                    Arguments = string.Format("-png -singlefile -scale-to-x {0} -scale-to-y {1} \"{2}\" \"{3}\"", pixelSize.Width, pixelSize.Height, pdfFile, baseName),
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                using (var process = Process.Start(start))
                {
                    process.WaitForExit();
                }
                if (!File.Exists(pngFile))
                    return null;
                using (var stream = new MemoryStream(File.ReadAllBytes(pngFile)))
                {
                    return new Bitmap(stream);
                }
            }
            catch (Exception exception)
            {
                Trace.WriteLine("PagePreview: " + exception.Message);
                return null;
            }
            finally
            {
                File.Delete(pdfFile);
                File.Delete(pngFile);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _pageImage != null)
            {
                _pageImage.Dispose();
                _pageImage = null;
            }
            base.Dispose(disposing);
        }
    }
}
