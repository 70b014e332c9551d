/*
 * Holds a font name, file path and embed flag. These are either parsed from a colon-separated
 * setting key with the path as its value, or built from a name used as both name and path.
 */
using System.Diagnostics;

namespace GrapeCity.QuaveRen.Export.Pdf.Page
{
    internal struct PdfFontInfo
    {
        internal string FontName;
        internal string FontPath;
        internal bool Embed;

        internal PdfFontInfo(string settingKey, string settingValue)
        {
            // "Font:Embed:Arial" gives Embed true, matched case-insensitively, and the name Arial;
            // a two-part "Font:Arial" gives Embed false.
            string[] parts = settingKey.Split(':');
            if (parts.Length < 2)
                Trace.TraceError("Invalid font setting string '" + settingKey + "'");

            if (parts.Length == 2)
            {
                //for backward compatibility
                Embed = false;
                FontName = parts[1];
            }
            else
            {
                Embed = (string.Compare(parts[1], "embed", true) == 0);
                FontName = parts[2];
            }

            FontPath = settingValue;
        }

        internal PdfFontInfo(string fontName, bool embed)
        {
            FontName = fontName;
            Embed = embed;
            FontPath = fontName;
        }
    }
}
