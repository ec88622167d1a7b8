using System;
using System.Collections.ObjectModel;
using ZetaLongPaths;

namespace BatchPDFPro
{
    public class FileFormat
    {
        public static readonly FileFormat PdfFiles = new FileFormat(Properties.Resources.FileFormat_PDF, "*.pdf");

        public static readonly FileFormat TxtFiles = new FileFormat("Text Files", "*.txt");

        public static readonly FileFormat HtmlFiles = new FileFormat("HTML Files", "*.html;*.htm;*.xhtml;*.xhtm");
        public static readonly FileFormat HtmlDocs = new FileFormat("HTML Pages", "*.html;*.htm");
        public static readonly FileFormat XHtmlDocs = new FileFormat("XHTML Pages", "*.xhtml;*.xhtm");
        public static readonly FileFormat PfxFiles = new FileFormat(Properties.Resources.FileFormat_PFX, "*.pfx");


        public static readonly FileFormat Images = new FileFormat(Properties.Resources.FileFormat_Images,
            "*.jpg;*.jpeg;*.png;*.bmp;*.gif;*.ico;*.icon;*.wmf;*.emf;*.exif;*.tif;*.tiff");

        public static readonly FileFormat PngImages = new FileFormat(Properties.Resources.FileFormat_PNG, "*.png");
        public static readonly FileFormat TiffImage = new FileFormat(Properties.Resources.FileFormat_TIFF, "*.tif;*.tiff");
        public static readonly FileFormat JpegImages = new FileFormat(Properties.Resources.JpegFormat, "*.jpg;*.jpeg");
        public static readonly FileFormat BmpImages = new FileFormat(Properties.Resources.BitmapFormat, "*.bmp");
        public static readonly FileFormat GifImages = new FileFormat(Properties.Resources.GifFormat, "*.gif");
        public static readonly FileFormat IconImages = new FileFormat(Properties.Resources.IcoFormat, "*.ico;*.icon");
        public static readonly FileFormat WmfImages = new FileFormat(Properties.Resources.WmfFormat, "*.wmf");
        public static readonly FileFormat EmfImages = new FileFormat(Properties.Resources.EmfFormat, "*.emf");
        public static readonly FileFormat ExifImages = new FileFormat(Properties.Resources.ExifFormat, "*.exif");
        public static readonly FileFormat XmlFormat = new FileFormat(Properties.Resources.XmlFormat, "*.xml");

        public static readonly FileFormat PlainText = new FileFormat(Properties.Resources.FileFormat_PlainText,
            "*.txt;*.log;*.c;*.h;*.hpp;*.cpp;*.cxx;*.cs;*.java;*.vb;*.asp;*.aspx;*.html;*.htm;*.js;*.css;*.rb;*.py;*.ini;*.json;*.xml;*.cshtml");

        public static readonly FileFormat ZipFiles = new FileFormat(Properties.Resources.FileFormat_ZipFiles, "*.zip");

        public static readonly FileFormat AllFiles = new FileFormat(Properties.Resources.FileFormat_AllFiles, "*.*");

        public static readonly FileFormat OfficeDocuments = new FileFormat("Office Files",
            "*.doc;*.docx;*.xls;*.xlsx");

        public static readonly FileFormat XpsDocuments = new FileFormat("XPS Files",
            "*.xps");

        public static readonly FileFormat WordDocuments = new FileFormat("Word Files",
            "*.doc;*.docx");

        public static readonly FileFormat PowerpointDocuments = new FileFormat("Powerpoint Files",
            "*.pptx");

        public static readonly FileFormat ExcelDocuments = new FileFormat("Excel Files",
            "*.xls;*.xlsx");

        public static readonly FileFormat RtfFiles = new FileFormat("RTF Files", "*.rtf");

        public static readonly FileFormat ImageRtfAndXpsFiles = new FileFormat("Image/RTF/XPS Files",
            "*.jpg;*.jpeg;*.png;*.bmp;*.gif;*.ico;*.icon;*.wmf;*.emf;*.exif;*.tif;*.tiff;*.rtf;*.xps");

        public static readonly FileFormat PdfAndImageFiles = new FileFormat("PDF/Image Files",
            "*.jpg;*.jpeg;*.png;*.bmp;*.gif;*.ico;*.icon;*.wmf;*.emf;*.exif;*.tif;*.tiff;*.pdf");

        public string SimpleFilterString
        {
            get { return _description + "|" + _filter; }
        }

        // ReSharper disable once InconsistentNaming
        public string[] Extensions
        {
            get
            {
                var split = _filter.Split(';');
                for (var i = 0; i < split.Length; i++)
                {
                    var temp = split[i].Trim();
                    if (!string.IsNullOrEmpty(temp))
                        split[i] = temp.Substring(1).ToLower();
                }
                return split;
            }
        }

        public string Extension
        {
            get
            {
                var extensions = Extensions;
                return extensions.Length > 0 ? extensions[0] : string.Empty;
            }
        }

        public bool IsOneOf(string fileName)
        {
            if (_filter == AllFiles._filter)
                return true;
            if (string.IsNullOrEmpty(_filter))
                return false;
            var lowerExtension = ZlpPathHelper.GetExtension(fileName).ToLower();

            return Array.IndexOf(Extensions, lowerExtension) != -1;
        }

        readonly string _description;
        readonly string _filter;

        public FileFormat()
        {
            _description = string.Empty;
            _filter = string.Empty;
        }

        private FileFormat(string description, string filter)
        {
            _description = description;
            _filter = filter;
        }

        public override bool Equals(object obj)
        {
            var fmt = obj as FileFormat;
            return fmt != null && (string.Compare(_filter, fmt._filter, true) == 0);
        }

        public override int GetHashCode()
        {
            return _filter.GetHashCode();
        }

        public Collection<string> Wildcards
        {
            get
            {
                var result = new Collection<string>();
                var arr = _filter.Split(';');
                foreach (var filter in arr)
                {
                    result.Add(filter);
                }
                var removedItemCount = 0;
                var total = result.Count;
                //remove *.jp* and other similiar filter
                for (var i = 0; i < total; i++)
                {
                    var current = i - removedItemCount;
                    for (var j = 0; j < current; j++)
                    {
                        if (result[current].StartsWith(result[j]))
                        {
                            result.RemoveAt(current);
                            removedItemCount++;
                            break;
                        }
                    }
                }
                return result;
            }
        }

        public static string MergeFilterString(FileFormat[] fmts)
        {
            var result = string.Empty;
            foreach (var fileFormat in fmts)
            {
                result += "|" + fileFormat.SimpleFilterString;
            }
            if (result.StartsWith("|"))
                result = result.Substring(1);
            return result;
        }
    }
}
