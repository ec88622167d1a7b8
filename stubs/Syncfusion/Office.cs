// Stands in for Syncfusion's DocIO, DocToPDFConverter, ExcelToPdfConverter and XPS converters:
// Word, RTF and Excel files go to LibreOffice (soffice --convert-to pdf), XPS files to
// mupdf-tools (mutool convert); the result is held as a Syncfusion.Pdf.PdfDocument.
using System;
using System.IO;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;

namespace Syncfusion.Pdf
{
    /// <summary>
    /// A converted PDF, kept as a temporary file until it is closed.
    /// </summary>
    public class PdfDocument
    {
        private readonly string _file;

        internal PdfDocument(string file)
        {
            _file = file;
        }

        public void Save(string fileName)
        {
            File.Copy(_file, fileName, true);
        }

        /// <summary>
        /// Deletes the temporary file and its folder.
        /// </summary>
        public void Close(bool completely)
        {
            var folder = Path.GetDirectoryName(_file);
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }
    }
}

namespace Syncfusion.DocIO
{
    public enum FormatType
    {
        Rtf
    }
}

namespace Syncfusion.DocIO.DLS
{
    /// <summary>
    /// A Word or RTF document on disk; the conversion reads the file itself.
    /// </summary>
    public class WordDocument
    {
        public WordDocument(string fileName, FormatType formatType)
        {
            if (!File.Exists(fileName))
                throw new FileNotFoundException("The document does not exist.", fileName);
            FileName = fileName;
        }

        internal string FileName { get; private set; }

        public void Close()
        {
        }
    }
}

namespace Syncfusion.DocToPDFConverter
{
    public class DocToPDFConverter : IDisposable
    {
        public Pdf.PdfDocument ConvertToPDF(WordDocument document)
        {
            return ConvertToPDF(document.FileName);
        }

        public Pdf.PdfDocument ConvertToPDF(string fileName)
        {
            return new Pdf.PdfDocument(ExternalTool.SofficeToPdf(fileName, "pdf:writer_pdf_Export"));
        }

        public void Dispose()
        {
        }
    }
}

namespace Syncfusion.ExcelToPdfConverter
{
    public enum GridLinesDisplayStyle
    {
        Invisible,
        Visible
    }

    public class ExcelToPdfConverterSettings
    {
        public bool EmbedFonts { get; set; }

        public GridLinesDisplayStyle DisplayGridLines { get; set; }
    }

    public class ExcelToPdfConverter : IDisposable
    {
        private readonly string _fileName;

        public ExcelToPdfConverter(string fileName)
        {
            if (!File.Exists(fileName))
                throw new FileNotFoundException("The workbook does not exist.", fileName);
            _fileName = fileName;
        }

        /// <summary>
        /// EmbedFonts also embeds the standard PDF fonts; LibreOffice embeds all others anyway.
        /// Grid lines follow the workbook's own print settings.
        /// </summary>
        public Pdf.PdfDocument Convert(ExcelToPdfConverterSettings settings)
        {
            var embed = settings != null && settings.EmbedFonts ? "true" : "false";
            var filter = "pdf:calc_pdf_Export:{\\\"EmbedStandardFonts\\\":{\\\"type\\\":\\\"boolean\\\",\\\"value\\\":\\\"" + embed + "\\\"}}";
            return new Pdf.PdfDocument(ExternalTool.SofficeToPdf(_fileName, filter));
        }

        public void Dispose()
        {
        }
    }
}

namespace Syncfusion.XPS
{
    public class XPSToPdfConverter
    {
        public Pdf.PdfDocument Convert(string fileName)
        {
            return new Pdf.PdfDocument(ExternalTool.MutoolToPdf(fileName));
        }
    }
}
