using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Pdf.Text
{
    /// <summary>
    /// What a standard PDF font is written and drawn with: its PostScript name and the font that
    /// gives its metrics and outlines. Written from its callers.
    /// </summary>
    internal class StandardFontInfo
    {
        private FontTables tables;

        internal StandardFontInfo(string psName, GrapeCity.Documents.Text.Font font)
        {
            PsName = psName;
            Font = font;
        }

        /// <summary>The PostScript name (the PDF's BaseFont).</summary>
        public string PsName { get; }

        public GrapeCity.Documents.Text.Font Font { get; }

        internal GrapeCity.Documents.Text.Font c => Font;

        /// <summary>The font's outline tables.</summary>
        internal FontTables d => tables ?? (tables = Font.CreateFontTables(new[] { TableTag.glyf, TableTag.loca, TableTag.head, TableTag.maxp, TableTag.hhea, TableTag.hmtx, TableTag.post, TableTag.cmap }));

        /// <summary>The font program to embed: none is available for the standard fonts here.</summary>
        public StandardFontMetrics NameVersion => null;
    }

    /// <summary>A Type 1 font program with the lengths of its three parts (FontFile).</summary>
    internal sealed class StandardFontMetrics
    {
        public byte[] Data;
        public int Length1;
        public int Length2;
        public int Length3;
    }
}
