// Stands in for the old PdfSharp's GDI+ font lookup (fonts found by family name, as Windows does)
// and its FontDescriptorStock cache: PdfSharpCore fonts are found with fontconfig's fc-match.
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using PdfSharpCore.Fonts;

namespace PdfSharp.Gdi
{
    /// <summary>
    /// Resolves a family name and style to the font file that fontconfig picks (for example Arial
    /// to Liberation Sans), and simulates bold or italic when that file lacks them.
    /// </summary>
    public class SystemFontResolver : IFontResolver
    {
        private static readonly Dictionary<string, FontResolverInfo> Typefaces = new Dictionary<string, FontResolverInfo>();
        private static readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();

        public string DefaultFontName
        {
            get { return "Arial"; }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            var key = familyName + (isBold ? ":bold" : "") + (isItalic ? ":italic" : "");
            lock (Typefaces)
            {
                FontResolverInfo info;
                if (!Typefaces.TryGetValue(key, out info))
                {
                    // fontconfig weight 200 is bold; slant 0 is roman.
                    var match = FcMatch(key, "%{file}|%{weight}|%{slant}").Split('|');
                    if (match.Length < 3 || !File.Exists(match[0]))
                        return null;
                    int weight, slant;
                    int.TryParse(match[1], out weight);
                    int.TryParse(match[2], out slant);
                    info = new FontResolverInfo(match[0], isBold && weight < 200, isItalic && slant == 0);
                    Typefaces[key] = info;
                }
                return info;
            }
        }

        public byte[] GetFont(string faceName)
        {
            lock (Files)
            {
                byte[] data;
                if (!Files.TryGetValue(faceName, out data))
                {
                    data = File.ReadAllBytes(faceName);
                    Files[faceName] = data;
                }
                return data;
            }
        }

        internal static void ClearCaches()
        {
            lock (Typefaces)
                Typefaces.Clear();
            lock (Files)
                Files.Clear();
        }

        private static string FcMatch(string pattern, string format)
        {
            var start = new ProcessStartInfo("fc-match")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            };
            start.Arguments = "-f \"" + format + "\" \"" + pattern.Replace("\"", "") + "\"";
            using (var process = Process.Start(start))
            {
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output.Trim();
            }
        }
    }
}

namespace PdfSharpCore.Fonts
{
    /// <summary>
    /// The font cache of the old PdfSharp: clearing it drops the resolved typefaces and the font
    /// file data that SystemFontResolver keeps.
    /// </summary>
    public class FontDescriptorStock
    {
        private static readonly FontDescriptorStock GlobalStock = new FontDescriptorStock();

        public static FontDescriptorStock Global
        {
            get { return GlobalStock; }
        }

        public void Clear()
        {
            PdfSharp.Gdi.SystemFontResolver.ClearCaches();
        }
    }
}
