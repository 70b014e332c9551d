using System;
using System.Collections.Generic;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Text;
using Font = GrapeCity.Documents.Text.Font;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// The standard PDF fonts (PDF 9.6.2.2), which a document names without embedding them. Their
    /// metrics and outlines come from metric-compatible fonts installed on the machine (Liberation,
    /// then DejaVu); each such font's Tag is its <see cref="StandardFontData"/>, which carries the
    /// PostScript name written to the PDF. Written from its callers.
    /// </summary>
    /// <remarks>
    /// The font handler writes two standard fonts with their own built-in encodings and all the
    /// others with WinAnsiEncoding; its callers call the data of those two
    /// <see cref="TimesRoman"/> (ZapfDingbats' data, with its built-in encoding) and
    /// <see cref="Courier"/> (Symbol's data).
    /// </remarks>
    internal static class StandardFonts
    {
        /// <summary>A standard font: its PostScript name and the installed font that stands for it.</summary>
        internal sealed class StandardFontData : StandardFontInfo
        {
            internal StandardFontData(string psName, Font font) : base(psName, font)
            {
            }
        }

        /// <summary>The standard fonts by PostScript name.</summary>
        internal static readonly Dictionary<string, StandardFontData> o = new Dictionary<string, StandardFontData>(StringComparer.Ordinal);

        public static readonly Font Helvetica;
        public static readonly Font HelveticaBold;
        public static readonly Font HelveticaItalic;
        public static readonly Font HelveticaBoldItalic;
        public static readonly Font Times;
        public static readonly Font Symbol;
        public static readonly Font ZapfDingbats;

        /// <summary>ZapfDingbats' data (written with its built-in encoding).</summary>
        internal static readonly StandardFontData TimesRoman;

        /// <summary>Symbol's data (written with its built-in encoding).</summary>
        internal static readonly StandardFontData Courier;

        static StandardFonts()
        {
            string[] sans = { "Liberation Sans", "Arial", "Helvetica", "DejaVu Sans" };
            string[] serif = { "Liberation Serif", "Times New Roman", "DejaVu Serif" };
            string[] mono = { "Liberation Mono", "Courier New", "DejaVu Sans Mono" };
            string[] symbols = { "DejaVu Sans", "Liberation Sans" };

            Helvetica = Add("Helvetica", sans, false, false);
            HelveticaBold = Add("Helvetica-Bold", sans, true, false);
            HelveticaItalic = Add("Helvetica-Oblique", sans, false, true);
            HelveticaBoldItalic = Add("Helvetica-BoldOblique", sans, true, true);
            Times = Add("Times-Roman", serif, false, false);
            Add("Times-Bold", serif, true, false);
            Add("Times-Italic", serif, false, true);
            Add("Times-BoldItalic", serif, true, true);
            Add("Courier", mono, false, false);
            Add("Courier-Bold", mono, true, false);
            Add("Courier-Oblique", mono, false, true);
            Add("Courier-BoldOblique", mono, true, true);
            Symbol = Add("Symbol", symbols, false, false);
            ZapfDingbats = Add("ZapfDingbats", symbols, false, false);
            o.TryGetValue("ZapfDingbats", out TimesRoman);
            o.TryGetValue("Symbol", out Courier);
        }

        private static Font Add(string psName, string[] families, bool bold, bool italic)
        {
            Font font = null;
            var system = FontCollection.SystemFonts;
            var found = system?.FindFamilyName(families, bold, italic);
            if (found != null && !string.IsNullOrEmpty(found.FontPath))
            {
                // A font of its own, so its Tag does not change the shared system font.
                font = Font.FromFile(found.FontPath, found.FullFontName) ?? Font.FromFile(found.FontPath);
            }
            if (font == null)
            {
                return null;
            }
            var data = new StandardFontData(psName, font);
            font.Tag = data;
            o[psName] = data;
            return font;
        }
    }
}
