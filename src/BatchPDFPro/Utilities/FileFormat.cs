/*
 * Describes a file type by a display description and a semicolon-separated wildcard filter such as
 * "*.jpg;*.jpeg", and offers predefined formats as static fields. Callers build file-dialog filter
 * strings from SimpleFilterString or MergeFilterString. They test file names with IsOneOf and get
 * search patterns from Wildcards. Extensions, Extension and Wildcards are recomputed from _filter
 * on every read, and the fields never change after construction.
 */
using System;
using System.Collections.ObjectModel;
using BatchPDFPro.Properties;
using ZetaLongPaths;

namespace BatchPDFPro.Utilities
{
	public class FileFormat
	{
		private readonly string _description;
		private readonly string _filter;


        /// <summary>
        /// Joins the description and filter with '|', e.g. "Text Files|*.txt", the pair format used
        /// by file-dialog filter strings.
        /// </summary>
        public string SimpleFilterString { get { return _description + "|" + _filter; } }
        public string[] Extensions
		{
			get
			{
				// Each non-empty entry is trimmed, loses its first character (the '*') and is
				// lowercased, e.g. "*.HTML;*.htm" gives [".html", ".htm"] and "*.*" gives [".*"].
				// Empty entries stay as they are, so an empty filter yields a single empty string.
				var result = _filter.Split(';');
				for (var idx = 0; idx < result.Length; ++idx)
				{
					var ext = result[idx].Trim();
					if (!String.IsNullOrEmpty(ext))
						result[idx] = ext.Substring(1).ToLower(); //remove '*'
				}
				return result;
			}
		}

		public string Extension
		{
			get
			{
				var exts = Extensions;
				// Returns the first entry, e.g. ".tif" for TiffImage; an empty filter gives the
				// empty string.
				return exts.Length == 0 ? String.Empty : exts[0];
			}
		}

		public bool IsOneOf(string fileName)
		{
			// A filter equal to AllFiles' "*.*" accepts every name, and an empty filter, as from
			// the parameterless constructor, accepts none.
			if (_filter == AllFiles._filter) return true;
			if (string.IsNullOrEmpty(_filter)) return false;

			// The lowercased file extension is looked up among Extensions, whose entries carry the
			// leading dot, e.g. ".pdf".
			var fileExtension = ZlpPathHelper.GetExtension(fileName).ToLower();
		    return Array.IndexOf(Extensions, fileExtension) != -1;
		}

		public Collection<string> Wildcards
		{
			get
			{
				var result = new Collection<string>();
				foreach (var wildcard in _filter.Split(new[] { ';' }))
					result.Add(wildcard);
				
				// Drops each entry that starts with an earlier entry still in the list. nOpt
				// counts removals so that n = i - nOpt is the current index of original entry i.
				// Example: for "*.tif;*.tiff", at i = 1, n = 1, and "*.tiff" starts with "*.tif",
				// so it is removed and the result is ["*.tif"].
				int nOpt = 0;
				int count = result.Count;
				for (int i = 0; i < count; ++i)
					for (int j = 0, n = i - nOpt; j < n; ++j)
						if (result[n].StartsWith(result[j]))
						{
							result.RemoveAt(n);
							++nOpt;
							break;
						}
				return result;
			}
		}

		public FileFormat()
		{
			_description = String.Empty;
			_filter = String.Empty;
		}

		private FileFormat(string description, string filter)
		{
			_description = description;
			_filter = filter;
		}

		/// <summary>
		/// Only the filters are compared, ordinally and ignoring case; descriptions play no part,
		/// so two formats with the same filter are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			var fmt = obj as FileFormat;
			if (fmt != null)
			    return (String.Compare(_filter, fmt._filter, StringComparison.OrdinalIgnoreCase) == 0);
			return false;
		}

		public override int GetHashCode()
		{
			return _filter.GetHashCode();
		}

		public static readonly FileFormat PdfFiles = new FileFormat(Resources.FileFormat_PDF, "*.pdf");
		public static readonly FileFormat TxtFiles = new FileFormat("Text Files", "*.txt");
		public static readonly FileFormat HtmlFiles = new FileFormat("HTML Files", "*.html;*.htm;*.xhtml;*.xhtm");
		public static readonly FileFormat HtmlDocs = new FileFormat("HTML Pages", "*.html;*.htm");
        public static readonly FileFormat XHtmlDocs = new FileFormat("XHTML Pages", "*.xhtml;*.xhtm");
        public static readonly FileFormat PfxFiles = new FileFormat(Resources.FileFormat_PFX, "*.pfx");
		public static readonly FileFormat Images = new FileFormat(Resources.FileFormat_Images, "*.jpg;*.jpeg;*.png;*.bmp;*.gif;*.ico;*.icon;*.wmf;*.emf;*.exif;*.tif;*.tiff");
        public static readonly FileFormat PngImages = new FileFormat(Resources.FileFormat_PNG, "*.png");
        public static readonly FileFormat TiffImage = new FileFormat(Resources.FileFormat_TIFF, "*.tif;*.tiff");
        public static readonly FileFormat JpegImages = new FileFormat(Resources.JpegFormat, "*.jpg;*.jpeg");
        public static readonly FileFormat BmpImages = new FileFormat(Resources.BitmapFormat, "*.bmp");
        public static readonly FileFormat GifImages = new FileFormat(Resources.GifFormat, "*.gif");
        public static readonly FileFormat IconImages = new FileFormat(Resources.IcoFormat, "*.ico;*.icon");
        public static readonly FileFormat WmfImages = new FileFormat(Resources.WmfFormat, "*.wmf");
        public static readonly FileFormat EmfImages = new FileFormat(Resources.EmfFormat, "*.emf");
        public static readonly FileFormat ExifImages = new FileFormat(Resources.ExifFormat, "*.exif");
        public static readonly FileFormat XmlFormat = new FileFormat(Resources.XmlFormat, "*.xml");
		public static readonly FileFormat PlainText = new FileFormat(Resources.FileFormat_PlainText, "*.txt;*.log;*.c;*.h;*.hpp;*.cpp;*.cxx;*.cs;*.java;*.vb;*.asp;*.aspx;*.html;*.htm;*.js;*.css;*.rb;*.py;*.ini;*.json;*.xml;*.cshtml");
        public static readonly FileFormat ZipFiles = new FileFormat(Resources.FileFormat_ZipFiles, "*.zip");
        /// <summary>
        /// IsOneOf compares against this instance's filter to recognise the match-all format.
        /// </summary>
        public static readonly FileFormat AllFiles = new FileFormat(Resources.FileFormat_AllFiles, "*.*");
		public static readonly FileFormat OfficeDocuments = new FileFormat("Office Files", "*.doc;*.docx;*.xls;*.xlsx");
		public static readonly FileFormat XpsDocuments = new FileFormat("XPS Files", "*.xps");
        public static readonly FileFormat WordDocuments = new FileFormat("Word Files", "*.doc;*.docx");
        public static readonly FileFormat PowerpointDocuments = new FileFormat("Powerpoint Files", "*.pptx");
        public static readonly FileFormat ExcelDocuments = new FileFormat("Excel Files", "*.xls;*.xlsx");
        public static readonly FileFormat RtfFiles = new FileFormat("RTF Files", "*.rtf");
        public static readonly FileFormat ImageRtfAndXpsFiles = new FileFormat("Image/RTF/XPS Files", "*.jpg;*.jpeg;*.png;*.bmp;*.gif;*.ico;*.icon;*.wmf;*.emf;*.exif;*.tif;*.tiff;*.rtf;*.xps");
        public static readonly FileFormat PdfAndImageFiles = new FileFormat("PDF/Image Files", "*.jpg;*.jpeg;*.png;*.bmp;*.gif;*.ico;*.icon;*.wmf;*.emf;*.exif;*.tif;*.tiff;*.pdf");
        public static string MergeFilterString(FileFormat[] fmts)
        {
            // Each format appends "|" plus its description|filter pair, and the leading "|" is
            // then removed. For example, TxtFiles and HtmlDocs give "Text Files|*.txt|HTML
            // Pages|*.html;*.htm", and an empty array gives the empty string.
            string result = string.Empty;
            foreach (var fmt in fmts)
                result += "|" + fmt.SimpleFilterString;
            return result.StartsWith("|") ? result.Substring(1) : result;
        }
    }
}
