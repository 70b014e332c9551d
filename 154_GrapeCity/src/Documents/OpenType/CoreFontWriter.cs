/*
 * Built-in font writer whose glyph codes come from the EncodingTable.Senary table; Create is the
 * way to build one, because it also runs Initialize.
 */
using GrapeCity.Documents.Pdf;

namespace GrapeCity.Documents.OpenType
{
    internal class CoreFontWriter : BuiltInFontBase
    {
        protected CoreFontWriter(FontHandler ft) : base(ft)
        {
        }

        protected override EncodingTable GetEncoding()
        {
            return EncodingTable.Senary;
        }

        public static CoreFontWriter Create(FontHandler ft)
        {
            CoreFontWriter w = new CoreFontWriter(ft);
            w.Initialize();
            return w;
        }
    }
}
