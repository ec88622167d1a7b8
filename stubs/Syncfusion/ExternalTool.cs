// Part of the Syncfusion stand-in: runs the Debian programs that do the conversions
// (LibreOffice's soffice, mupdf-tools' mutool) and collects the PDF they write.
using System;
using System.Diagnostics;
using System.IO;

namespace Syncfusion
{
    internal static class ExternalTool
    {
        private static readonly object SofficeLock = new object();

        /// <summary>
        /// Converts a Word, RTF or Excel file to PDF with LibreOffice and returns the path of the
        /// PDF in a new temporary folder. One soffice runs at a time, because concurrent runs
        /// would share the LibreOffice profile. On failure the folder is removed.
        /// </summary>
        public static string SofficeToPdf(string source, string filter)
        {
            var outDir = NewTempFolder();
            var profile = Path.Combine(Path.GetTempPath(), "syncfusion-soffice-profile");
            var arguments = string.Format("--headless --norestore -env:UserInstallation=file://{0} --convert-to \"{1}\" --outdir \"{2}\" \"{3}\"",
                profile, filter, outDir, Path.GetFullPath(source));
            lock (SofficeLock)
            {
                Run("soffice", arguments);
            }
            var pdf = Path.Combine(outDir, Path.GetFileNameWithoutExtension(source) + ".pdf");
            if (!File.Exists(pdf))
            {
                Directory.Delete(outDir, true);
                throw new InvalidOperationException("LibreOffice could not convert " + source + " to PDF.");
            }
            return pdf;
        }

        /// <summary>
        /// Converts an XPS file to PDF with mutool and returns the path of the PDF in a new
        /// temporary folder. On failure the folder is removed.
        /// </summary>
        public static string MutoolToPdf(string source)
        {
            var outDir = NewTempFolder();
            var pdf = Path.Combine(outDir, Path.GetFileNameWithoutExtension(source) + ".pdf");
            var error = Run("mutool", string.Format("convert -o \"{0}\" \"{1}\"", pdf, Path.GetFullPath(source)));
            if (!File.Exists(pdf))
            {
                Directory.Delete(outDir, true);
                throw new InvalidOperationException("mutool could not convert " + source + " to PDF: " + error);
            }
            return pdf;
        }

        private static string NewTempFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "syncfusion-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Runs the program and returns what it wrote to standard error.
        /// </summary>
        private static string Run(string program, string arguments)
        {
            var start = new ProcessStartInfo(program, arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var process = Process.Start(start))
            {
                var output = process.StandardOutput.ReadToEndAsync();
                var error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                output.Wait();
                return error;
            }
        }
    }
}
