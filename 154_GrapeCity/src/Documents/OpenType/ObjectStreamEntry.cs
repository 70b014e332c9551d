/*
 * Xref entry for an object stored directly in the file: loading seeks the document's incremental
 * parser to the offset and reads one indirect object.
 */
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType
{
    internal class ObjectStreamEntry : XrefEntryBase
    {
        internal ObjectStreamEntry(XrefTable file, int man, int objI, int objGen, long cacheOff)
            : base(file, man, objI, objGen, cacheOff)
        {
        }

        protected override IPdfObject LoadObject()
        {
            // The parser position is saved and restored around the read so the caller's parse
            // continues where it was.
            var pos = this.Document.GetParserPosition();
            Reader.SeekTo(Offset);
            IPdfObject ret = Reader.ReadIndirectObject();
            this.Document.SetParserPosition(pos);
            return ret;
        }
    }
}
