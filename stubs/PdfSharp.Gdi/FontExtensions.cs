// Stands in for MigraDoc's GDI+ member Font.Exists(name) of the old MigraDoc build, which
// MigraDocCore lacks: a family counts as present when System.Drawing lists it as installed.
using System;
using System.Drawing.Text;

namespace MigraDocCore.DocumentObjectModel
{
    public static class FontExtensions
    {
        extension(Font)
        {
            public static bool Exists(string fontName)
            {
                using (var fonts = new InstalledFontCollection())
                {
                    foreach (var family in fonts.Families)
                    {
                        if (string.Equals(family.Name, fontName, StringComparison.OrdinalIgnoreCase))
                            return true;
                    }
                }
                return false;
            }
        }
    }
}
