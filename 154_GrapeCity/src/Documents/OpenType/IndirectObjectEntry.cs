/*
 * Xref entry for an object stored inside an object stream: loading seeks that stream to the
 * entry's offset, parses one object and wraps it as an indirect object that carries this entry's
 * id.
 */
namespace GrapeCity.Documents.OpenType
{
    class IndirectObjectEntry : XrefEntryBase
    {
        public ObjectStreamData Source;

        public IndirectObjectEntry(XrefTable file, int man, int objI, ObjectStreamData source, long cacheOff)
            : base(file, man, objI, 0, cacheOff)
        {
            this.Source = source;
        }

        protected override GrapeCity.Documents.Pdf.Spec.IPdfObject LoadObject()
        {
            this.Source.Stream.SeekTo(Offset);
            var ret = this.Source.Stream.ParseObject();
            if (ret == null)
                return null;

            // A null parse result is returned as is, without wrapping.
            var ipo = GrapeCity.Documents.Pdf.Spec.IPdfObjectExt.WrapAsIndirect(ret);
            ipo.LoadedFlag = true;
            ipo.ObjID = this.ObjectId;
            return ipo;
        }
    }
}
