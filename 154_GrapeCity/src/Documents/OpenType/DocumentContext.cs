using System.Collections.Generic;
using GrapeCity.Documents.Text;
using Font = GrapeCity.Documents.Text.Font;
using FontWeight = GrapeCity.Documents.Pdf.Text.FontWeight;
using FontStretch = GrapeCity.Documents.Pdf.Text.FontStretch;
using FontDescriptor = GrapeCity.Documents.Pdf.Text.FontDescriptor;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Picks the installed font that stands in for a PDF font that is not embedded (the document's
    /// Context; FontMatcher is the one the document uses).
    /// </summary>
    internal abstract class DocumentContext
    {
        public abstract Font MatchFont(IList<Font> fonts, string family,
            FontWeight weight, FontStretch stretch, bool italic,
            Dictionary<uint, FontGlyphInfo> charWidths, FontDescriptor descriptor);
    }
}
