/*
 * Bundles an object stream's source object, its list of object-number and offset pairs, and the
 * parser over its bytes, so that the parser's source is released with the bundle. Dispose()
 * disposes Stream.Source and suppresses finalization. The finalizer calls Dispose(false), which
 * releases nothing, so the source is freed only by an explicit Dispose.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.OpenType
{
    internal class ObjectStreamData : IDisposable
    {
        #region fields
        public DocumentStreamObject Reader;
        public readonly List<ObjectLocation> Locations;
        public readonly DocumentBoundParser Stream;
        #endregion fields

        #region ctor
        public ObjectStreamData(DocumentStreamObject byteRange, List<ObjectLocation> entries, DocumentBoundParser strm)
        {
            this.Reader = byteRange;
            this.Locations = entries;
            this.Stream = strm;
        }

        ~ObjectStreamData()
        {
            Dispose(false);
        }
        #endregion

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && Stream != null)
            {
                Stream.Source.Dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// One entry of Locations; XrefTable.SetObjectStreamEntry copies its number and offset into
        /// an IndirectObjectEntry, always with generation 0.
        /// </summary>
        public class ObjectLocation
        {
            public int ObjectNumber;
            public long Offset;
        }
    }
}
