/*
 * Common base for xref entries: GetObject loads the object once through the subclass's LoadObject
 * and caches it, using the retained flag to record that the load has happened. The owning table
 * supplies the document and its parser.
 */
using System.Runtime.ExceptionServices;

using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType
{
    internal abstract class XrefEntryBase : XrefEntryInfo
    {
        public XrefTable Owner;
        public IPdfObject Cached;
        public IPdfObject Resolved;

        public IPdfObject GetObject()
        {
            // A null load result is cached too, so LoadObject is not called again for this entry.
            if (!IsRetained)
            {
                IsRetained = true;

                Cached = LoadObject();
            }

            return Cached;
        }

        protected abstract IPdfObject LoadObject();

        internal XrefEntryBase(XrefTable file, int man, int objI, int objGen, long cacheOff)
            : base(man, objI, objGen, cacheOff, false)
        {
            Owner = file;
        }

        internal PdfDocumentParser Reader
        {
            get
            {
                return Document?.IncrementalSource;
            }
        }

        public EldeRaDocument Document
        {
            get
            {
                return Owner?.Document;
            }
        }
    }
}
