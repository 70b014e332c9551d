/*
 * Standard-font renderer that encodes glyphs through EncodingTable.g. The constructor is
 * protected, and Create builds the font before returning the renderer.
 */
using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core {
    using GrapeCity.Documents.Pdf;

    internal class StandardFontRenderer : StandardFontBase {
    protected StandardFontRenderer(FontHandler handler)
    : base(handler) {
    }

    protected override EncodingTable GetEncodingTable() => EncodingTable.g;

    public static StandardFontRenderer Create(FontHandler handler) {
    StandardFontRenderer renderer = new StandardFontRenderer(handler);
    renderer.BuildStandardFont();
    return renderer;
    }
    }
}
