// Stands in for WkHtmlToXSharp's MultiplexingConverter and its settings, as HtmlConverter and
// HtmlToPdfPage use them: each conversion runs Debian's wkhtmltopdf with the margins,
// orientation and web/load options set, and returns the PDF bytes.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace WkHtmlToXSharp
{
    public enum PdfOrientation
    {
        Portrait,
        Landscape
    }

    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }

    /// <summary>
    /// Margins as wkhtmltopdf takes them: a number and a unit, e.g. "2.4cm".
    /// </summary>
    public class PdfMargin
    {
        public string Top { get; set; }

        public string Bottom { get; set; }

        public string Left { get; set; }

        public string Right { get; set; }
    }

    public class PdfGlobalSettings
    {
        public PdfGlobalSettings()
        {
            Margin = new PdfMargin();
        }

        public PdfMargin Margin { get; private set; }

        public PdfOrientation Orientation { get; set; }
    }

    public class WebSettings
    {
        public bool EnableJavascript { get; set; }

        public bool EnablePlugins { get; set; }
    }

    public class LoadSettings
    {
        /// <summary>
        /// A proxy URL; empty or "none" means no proxy.
        /// </summary>
        public string Proxy { get; set; }
    }

    public class PdfObjectSettings
    {
        public PdfObjectSettings()
        {
            Web = new WebSettings();
            Load = new LoadSettings();
        }

        /// <summary>
        /// The page to convert: a file path or URL.
        /// </summary>
        public string Page { get; set; }

        public WebSettings Web { get; private set; }

        public LoadSettings Load { get; private set; }
    }

    public class MultiplexingConverter
    {
        public MultiplexingConverter()
        {
            GlobalSettings = new PdfGlobalSettings();
            ObjectSettings = new PdfObjectSettings();
        }

        public event EventHandler<EventArgs<string>> Error;

        public PdfGlobalSettings GlobalSettings { get; private set; }

        public PdfObjectSettings ObjectSettings { get; private set; }

        /// <summary>
        /// Converts ObjectSettings.Page. When wkhtmltopdf writes no PDF, Error is raised with its
        /// message and null is returned.
        /// </summary>
        public byte[] Convert()
        {
            var output = Path.Combine(Path.GetTempPath(), "wkhtmltopdf-" + Guid.NewGuid().ToString("N") + ".pdf");
            try
            {
                var start = new ProcessStartInfo("wkhtmltopdf", BuildArguments(output))
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };
                string error;
                using (var process = Process.Start(start))
                {
                    var standardOutput = process.StandardOutput.ReadToEndAsync();
                    error = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    standardOutput.Wait();
                }
                // wkhtmltopdf also exits with 1 when only some resources failed to load; the PDF
                // it wrote is still the result.
                if (File.Exists(output) && new FileInfo(output).Length > 0)
                    return File.ReadAllBytes(output);
                OnError(string.IsNullOrEmpty(error) ? "wkhtmltopdf wrote no PDF" : error.Trim());
                return null;
            }
            finally
            {
                File.Delete(output);
            }
        }

        private string BuildArguments(string output)
        {
            var arguments = new StringBuilder("--quiet --enable-local-file-access");
            var margin = GlobalSettings.Margin;
            AddOption(arguments, "--margin-top", margin.Top);
            AddOption(arguments, "--margin-bottom", margin.Bottom);
            AddOption(arguments, "--margin-left", margin.Left);
            AddOption(arguments, "--margin-right", margin.Right);
            AddOption(arguments, "--orientation", GlobalSettings.Orientation.ToString());
            arguments.Append(ObjectSettings.Web.EnableJavascript ? " --enable-javascript" : " --disable-javascript");
            arguments.Append(ObjectSettings.Web.EnablePlugins ? " --enable-plugins" : " --disable-plugins");
            var proxy = ObjectSettings.Load.Proxy;
            if (!string.IsNullOrEmpty(proxy) && !string.Equals(proxy, "none", StringComparison.OrdinalIgnoreCase))
                AddOption(arguments, "--proxy", proxy);
            arguments.Append(" \"").Append(ObjectSettings.Page).Append("\" \"").Append(output).Append('"');
            return arguments.ToString();
        }

        /// <summary>
        /// Values are passed as given, except that a decimal comma (from a culture that writes
        /// one) becomes the point wkhtmltopdf expects.
        /// </summary>
        private static void AddOption(StringBuilder arguments, string name, string value)
        {
            if (string.IsNullOrEmpty(value))
                return;
            arguments.Append(' ').Append(name).Append(" \"").Append(value.Replace(',', '.')).Append('"');
        }

        private void OnError(string message)
        {
            var handler = Error;
            if (handler != null)
                handler(this, new EventArgs<string>(message));
        }

        /// <summary>
        /// Nothing stays loaded between conversions, so there is nothing to release at exit.
        /// </summary>
        public void DisposeOnExit()
        {
        }
    }
}
