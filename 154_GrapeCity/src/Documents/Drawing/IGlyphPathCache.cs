/*
 * Looks up a glyph outline as an IPath by glyph index, with one overload for each of three font
 * types; the result may be null.
 */
using System.ComponentModel;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Drawing
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IGlyphPathCache
    {
        IPath? GetGlyphPath(GcGraphics graphics, Font font, ushort glyphIndex);

        IPath? GetGlyphPath(GcGraphics graphics, CffTable font, ushort glyphIndex);

        IPath? GetGlyphPath(GcGraphics graphics, Type1Font font, ushort glyphIndex);
    }
}
