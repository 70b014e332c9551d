/*
 * Xref entry for an object already in memory: the constructor stores it as the cached object and
 * marks it retained, so GetObject returns it without loading.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType
{
    class DirectObjectEntry : XrefEntryBase
    {
        internal DirectObjectEntry(XrefTable file, IPdfObject obj, int objI, int objGen)
            : base(file, 0, objI, objGen, -1)
        {
            this.Cached = obj;
            this.IsRetained = true;
        }

        protected override IPdfObject LoadObject()
        {
            return this.Cached;
        }
    }
}
