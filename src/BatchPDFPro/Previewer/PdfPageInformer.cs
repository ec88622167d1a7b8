/*
 * Loads a PDF fully into memory from its path, records the page count and measures every page's
 * size: page 1 at once, the rest on a background task. If loading fails, the constructor leaves
 * the reader null, so IsValid is false and Initialize never runs. The background pass and
 * GetPageRectange both lock the size array, so a page may be measured on either thread. When the
 * pass ends, it closes the reader and adds the instance to the shared static cache keyed by path.
 */
using System.Collections.Generic;
using iTextSharp.text.pdf;
using BatchPDFPro.Utilities;
using ZetaLongPaths;
using iTextSharp.text;

namespace BatchPDFPro.Previewer
{
    internal partial class PdfPageInformer
    {
        /// <summary>
        /// Only the background pass adds to this, under a lock on the dictionary, after the reader
        /// is closed.
        /// </summary>
        public static readonly Dictionary<string, PdfPageInformer> PdfPageInformerCache = new Dictionary<string, PdfPageInformer>();

        private PdfReader _reader;
        private Rectangle[] _pageSizes;

        public string Path { get; }

        public bool IsValid => _reader != null;

        public PdfPageInformer(string path)
        {
            Path = path;

            try
            {
                _reader = new PdfReader(ZlpIOHelper.ReadAllBytes(path));
            }
            catch
            {
                // Initialize is skipped, so NumberOfPages stays 0 and _pageSizes stays null.
                _reader = null;

                return;
            }

            Initialize();
        }

        public int NumberOfPages { get; private set; }

        public Rectangle GetPageRectange(int pageNo)
        {
            // pageNo is 1-based; entries after the first are filled in the background, and one not
            // filled yet is read here.
            lock (_pageSizes)
            {
                if (_pageSizes[pageNo - 1] == null)
                {
                    _pageSizes[pageNo - 1] = SharpHelper.GetActualPageSize(_reader, pageNo);
                }

                return _pageSizes[pageNo - 1];
            }
        }
        
        private void GetPageSizes()
        {
            // Starts at index 1 because Initialize has already measured page 1; index i holds page
            // i + 1.
            for (int i = 1; i < _pageSizes.Length; i++)
            {
                lock (_pageSizes)
                {
                    _pageSizes[i] = SharpHelper.GetActualPageSize(_reader, i + 1);
                }
            }

            _reader.Close();

            lock (PdfPageInformerCache)
                PdfPageInformerCache.Add(Path, this);
        }

        private void Initialize()
        {
            NumberOfPages = _reader.NumberOfPages;
            _pageSizes = new Rectangle[NumberOfPages];
            // Page 1 is measured before the task starts, so it is ready as soon as the constructor
            // returns.
            _pageSizes[0] = SharpHelper.GetActualPageSize(_reader, 1);
            System.Threading.Tasks.Task.Factory.StartNew(GetPageSizes);
        }
    }
}
