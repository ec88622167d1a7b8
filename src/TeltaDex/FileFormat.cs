/*
 * Pairs a display description with a semicolon-separated wildcard list and formats them as
 * "description|pattern", the form Windows Forms file dialogs take as a filter. Ready-made static
 * instances cover PDF, image, text, zip and all-file choices. The pattern is reparsed on each
 * access into dotted lowercase extensions for Extension and IsOneOf, or into prefix-deduplicated
 * wildcards. MergeFilterString joins several instances into one multi-entry filter. Equality rests
 * on the pattern alone, ignoring case.
 */
using System;
using System.Collections.ObjectModel;
using Cyrovo.Utility;

#pragma warning disable 1591

namespace TeltaDex
{
    /// <summary>
    /// FileFormat contains the information that one can
    /// use to select a file
    /// </summary>
    public class FileFormat
    {
        public static readonly FileFormat PdfFormat = new FileFormat(Properties.Resources.FileFormat_PDF, "*.pdf");

        public static readonly FileFormat Images = new FileFormat(
            Properties.Resources.FileFormat_Images,
            "*.jpg;*.jpeg;*.png;*.bmp;*.gif;*.ico;*.icon;*.wmf;*.emf;*.exif;*.tif;*.tiff");

        public static readonly FileFormat PngImages = new FileFormat(
            Properties.Resources.FileFormat_PNG, "*.png");

        public static readonly FileFormat TiffImage = new FileFormat(
            Properties.Resources.FileFormat_TIFF, "*.tif;*.tiff");

        public static readonly FileFormat JpegImages = new FileFormat(
            Properties.Resources.JpegFormat, "*.jpg;*.jpeg");

        public static readonly FileFormat BmpImages = new FileFormat(
            Properties.Resources.BitmapFormat, "*.bmp");

        public static readonly FileFormat GifImages = new FileFormat(
            Properties.Resources.GifFormat, "*.gif");

        public static readonly FileFormat IconImages = new FileFormat(
            Properties.Resources.IcoFormat, "*.ico;*.icon");

        public static readonly FileFormat WmfImages = new FileFormat(
            Properties.Resources.WmfFormat, "*.wmf");

        public static readonly FileFormat EmfImages = new FileFormat(
            Properties.Resources.EmfFormat, "*.emf");

        public static readonly FileFormat ExifImages = new FileFormat(
            Properties.Resources.ExifFormat, "*.exif");

        public static readonly FileFormat PlainText = new FileFormat(
            Properties.Resources.FileFormat_PlainText,
            "*.txt;*.log;*.c;*.h;*.hpp;*.cpp;*.cxx;*.cs;*.java;*.vb;*.asp;*.aspx;*.html;*.htm;*.js;*.css;*.rb;*.py");

        public static readonly FileFormat ZipFiles = new FileFormat(
            Properties.Resources.FileFormat_ZipFiles, "*.zip");

        /// <summary>
        /// Kept private; IsOneOf compares against its pattern so that "*.*" matches any file.
        /// </summary>
        private static readonly FileFormat AllFiles = new FileFormat(
            Properties.Resources.FileFormat_AllFiles, "*.*");

        private readonly string _description;
        private readonly string _filter;

        /// <summary>
        /// For PdfFormat this is the PDF description resource, a bar, then "*.pdf".
        /// </summary>
        public string SimpleFilterString
        {
            get { return _description + "|" + _filter; }
        }

        private string[] Extensions
        {
            // Each trimmed entry loses its first character, the asterisk, and is lowercased. So
            // "*.tif;*.tiff" yields ".tif" and ".tiff", the dotted form Path.GetExtension returns.
            // Empty entries are kept as they stand.
            get
            {
                //
                // extract extension from _filter
                //

                var exts = _filter.Split(';');
                for (var i = 0; i < exts.Length; i++) {
                    var ext = exts[i].Trim();
                    if (!String.IsNullOrEmpty(ext)) {
                        exts[i] = ext.Substring(1).ToLower();
                    }
                }
                return exts;
            }
        }

        /// <summary>
        /// Extension
        /// </summary>
        public string Extension
        {
            get
            {
                // For an empty pattern Split returns one empty entry, so this yields an empty
                // string. For Images it gives ".jpg".
                var exts = Extensions;
                if (exts.Length > 0) {
                    return exts[0];
                }
                return String.Empty;
            }
        }

        /// <summary>
        /// 测试 Path 是否为 Format 中的某种格式
        /// </summary>
        /// <remarks>
        /// 扩展名是否与 Extensions 中的某一个相同
        /// </remarks>
        public bool IsOneOf(string fileName)
        {
            // A directory is never one of the formats
            if (System.IO.Directory.Exists(fileName)) {
                // Checked first so that a folder named like "x.pdf" is not taken for a matching
                // file.
                return false;
            }

            // Select All Files
            if (_filter == AllFiles._filter) {
                // Any instance whose pattern is exactly "*.*" matches every name that is not a
                // directory.
                return true;
            }

            // Don't handle unknown file extesions
            if (String.IsNullOrEmpty(_filter)) {
                // The public parameterless constructor produces this empty pattern, so such a
                // format matches nothing.
                return false;
            }

            // GetExtension keeps the dot, so "Notes.TXT" becomes ".txt" and matches PlainText. A
            // name without an extension gives an empty string.
            var fileExtension = System.IO.Path.GetExtension(fileName).ToLower();
            return Array.IndexOf(Extensions, fileExtension) != -1;
        }

        /// <summary>
        /// The wildcards of the filter, i.e. the part after | in
        /// Image Files(*.jpg;*.bmp;*.png;*.tif;*.tiff)|*.jpg;*.bmp;*.png;*.tif;*.tiff
        /// </summary>
        public Collection<string> Wildcards
        {
            get
            {
                //
                // Split the wildcards
                //

                var col = new Collection<string>();
                var wildcards = _filter.Split(';');
                foreach (var wc in wildcards) {
                    col.Add(wc);
                }

                //
                // Remove wildcards that start with an earlier one
                //

                var numRemoved = 0;
                // count is where the entry that started at position i sits after earlier removals,
                // and it is dropped when an earlier kept entry is its prefix. For "*.tif;*.tiff",
                // "*.tiff" starts with "*.tif" and is removed, leaving only "*.tif".
                var iCount = col.Count;
                for (var i = 0; i < iCount; i++) {
                    for (int count = i - numRemoved, j = 0; j < count; j++) {
                        if (col[count].StartsWith(col[j])) {
                            col.RemoveAt(count);

                            ++numRemoved;
                            break;
                        }
                    }
                }

                return col;
            }
        }

        #region ctor

        /// <summary>
        /// Yields empty description and pattern, which IsOneOf never matches.
        /// </summary>
        public FileFormat()
        {
            _description = String.Empty;
            _filter = String.Empty;
        }

        private FileFormat(
            string description,
            string filter)
        {
            _description = description;
            _filter = filter;
        }

        #endregion

        #region Equality

        /// <returns>true if _filter matches, false otherwise</returns>
        public override bool Equals(object obj)
        {
            if (obj is FileFormat) {
                var fmt = (FileFormat) obj;
                // Case-insensitive, so "*.PDF" equals "*.pdf", and the description plays no part.
                return String.Compare(_filter, fmt._filter, true) == 0;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return _filter.GetHashCode();
        }

        #endregion

        /// <summary>
        /// Call MergeFilterString to combine serveral file formats to a file dialog suitable
        /// format of form: i.e. Image Files(*.jpg;*.bmp;*.png;*.tif;*.tiff)|*.jpg;*.bmp;*.png;*.tif;*.tiff|JPG Files(*.jpg)|*.jpg|BMP Files(*.bmp)|*.bmp|PNG Files(*.png)|*.png|Tiff Files(*.tif)|*.tif|AllFiles(*.*)|*.*
        /// </summary>
        public static string MergeFilterString(FileFormat[] fmts)
        {
            // Each format is prefixed with a bar and the leading bar is cut afterwards. So
            // PdfFormat plus ZipFiles becomes "<pdf description>|*.pdf|<zip description>|*.zip",
            // and an empty array gives an empty string.
            var filter = String.Empty;
            foreach (var fmt in fmts) {
                filter = filter + "|" + fmt.SimpleFilterString;
            }

            // Trim the leading "|"
            if (filter.StartsWith("|")) {
                filter = filter.Substring(1);
            }

            return filter;
        }
    }
}
