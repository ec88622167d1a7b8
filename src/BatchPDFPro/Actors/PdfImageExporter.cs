using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using BatchPDFPro.Utilities;
using UglyToad.PdfPig;

namespace BatchPDFPro.Actors
{
    /// <summary>
    /// Writes one file per embedded image or per page beside the destination, named after it with a
    /// number: "name.pdf" gives "name - 01.png", "name - 02.jpg" and so on.
    /// </summary>
    class PdfImageExporter : Actor<DestinationItem, ImageExportOption>
    {
        private const int PageImageDpi = 150;

        protected override void Work()
        {
            var source = WorkItem.Source;
            Helper.VerifyFile(source);
            var index = 0;
            if (Option.Type == ImageExportType.ExportImagesInThePdf)
            {
                using (var document = PdfDocument.Open(source))
                {
                    foreach (var page in document.GetPages())
                    {
                        foreach (var image in page.GetImages())
                        {
                            var bytes = image.RawMemory.ToArray();
                            string ext = ".jpg";
                            if (bytes.Length < 2 || bytes[0] != 0xFF || bytes[1] != 0xD8)
                            {
                                ext = ".png";
                                if (!image.TryGetPng(out bytes))
                                {
                                    Logger.Warn("Image in an unsupported format skipped on page " + page.Number + " of " + source);
                                    continue;
                                }
                            }
                            WriteImage(bytes, ++index, ext);
                        }
                    }
                }
            }
            else
            {
                var folder = RenderPages(source, PageImageDpi);
                try
                {
                    foreach (var pageFile in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal))
                    {
                        WriteImage(File.ReadAllBytes(pageFile), ++index, ".png");
                    }
                }
                finally
                {
                    Directory.Delete(folder, true);
                }
            }
            if (index == 0) Logger.Info("No images found in " + source);
        }

        private void WriteImage(byte[] bytes, int index, string ext)
        {
            var destination = Helper.RemoveFileExt(WorkItem.Destination) + " - " + string.Format("{0:00}", index) + ext;
            Helper.VerifyItem(WorkItem.Source, ref destination);
            using (var stream = IoUtils.CreateFile(destination))
            {
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// Renders every page of the PDF to PNG files in a new temporary folder with pdftoppm. The
        /// file names sort in page order. The caller deletes the folder.
        /// </summary>
        internal static string RenderPages(string pdf, int dpi)
        {
            var folder = Helper.GetTemporaryFile(null);
            Directory.CreateDirectory(folder);
            try
            {
                Run("pdftoppm", "-r " + dpi + " -png " + Quote(pdf) + " " + Quote(Path.Combine(folder, "page")));
            }
            catch
            {
                Directory.Delete(folder, true);
                throw;
            }
            return folder;
        }

        /// <summary>
        /// Runs a program without a shell, waits for it and returns its standard output. A non-zero
        /// exit code throws with the program's standard error.
        /// </summary>
        internal static string Run(string program, string arguments)
        {
            var startInfo = new ProcessStartInfo(program, arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
                StandardErrorEncoding = Encoding.UTF8
            };
            using (var process = Process.Start(startInfo))
            {
                Task<string> error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException(program + " failed (exit code " + process.ExitCode + "): " + error.Result.Trim());
                }
                return output;
            }
        }

        internal static string Quote(string argument)
        {
            return "\"" + argument.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }
}
