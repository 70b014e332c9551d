using GrapeCity.Documents.Pdf;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>The standard fonts by the BaseFont names a PDF gives them.</summary>
    internal static class StandardFontMap
    {
        public static bool TryGetValue(string baseFont, out StandardFontEntry entry)
        {
            entry = null;
            if (baseFont == null || !StandardFonts.o.TryGetValue(baseFont, out var data))
                return false;
            entry = new StandardFontEntry(data.Font);
            return true;
        }
    }

    /// <summary>A standard font found by name.</summary>
    internal sealed class StandardFontEntry
    {
        public StandardFontEntry(GrapeCity.Documents.Text.Font font)
        {
            Font = font;
        }

        public GrapeCity.Documents.Text.Font Font { get; }
    }
}
