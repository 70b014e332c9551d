/*
 * Models a PDF indirect reference as a document paired with an object ID, together with the
 * extension methods that turn a reference into the object it names. PdfRef is itself an IPdfObject
 * that writes itself through WriteRef and reports fixed values for identity and change tracking.
 * PdfRefObject lets a reference be held as the content of an indirect object. Resolve walks
 * reference chains with cycle detection, TryResolve adds type checks and optional parser-log
 * warnings, and TryGetLoadedObject reads the xref entry directly. MergeReference copies the
 * referenced object into a target document during a merge, recording a mapping that is consulted
 * first on later calls.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Log;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Pdf.Spec
{
    internal class PdfRef : IPdfRef, IEquatable<PdfRef>
    {
        internal EldeRaDocument Document;
        internal PdfObjID ObjectId;

        public PdfRef(EldeRaDocument doc, PdfObjID objID)
        {
            this.Document = doc;
            this.ObjectId = objID;
        }

        public PdfRef(EldeRaDocument doc, int id) : this(doc, new PdfObjID(id, 0))
        {
        }

        /// <summary>
        /// Returns what stands for this reference in the merge target. A recorded mapping is
        /// returned at once, and within the same document the reference is reused. Otherwise a
        /// cached resolved object is cloned through CloneMergedObject and its wrapped PdfObject
        /// becomes the value, or the raw object is fetched from the xref entry and cloned. With no
        /// xref entry, null is mapped and returned.
        /// </summary>
        internal IPdfObject MergeReference(MergeDocumentsData mergeData)
        {
            IPdfObject? rslt;
            if (mergeData.TryGetMapping(this, out rslt))
                return rslt;

            IPdfObject? clonedObj = null;
            XrefEntryBase? xrefEntry = this.Document.PageTreeStateValue.GetEntry(this.ObjectId) as XrefEntryBase;
            if (xrefEntry != null)
            {
                if (mergeData.IsSameDocument())
                {
                    clonedObj = this;
                }
                else
                {
                    IPdfObject? cachedClonedObj = null;
                    IPdfObject? clonedObjValue = null;

                    if (xrefEntry.Resolved != null)
                    {
                        cachedClonedObj = mergeData.CloneMergedObject<IPdfObject>(xrefEntry.Resolved);
                        clonedObj = cachedClonedObj;

                        PdfWrapperBase? wrapper = cachedClonedObj as PdfWrapperBase;
                        if (wrapper != null)
                            clonedObjValue = wrapper.PdfObject;
                    }
                    else
                    {
                        IPdfObject? sourceObjValue = xrefEntry.GetObject();
                        if (sourceObjValue != null)
                        {
                            clonedObjValue = sourceObjValue.CloneForMerge(mergeData);
                            clonedObj = clonedObjValue;
                        }
                    }
                    // Only indirect clones get an entry in the target's table, and they are
                    // replaced by a new PdfRef so that writers emit a reference; a direct clone is
                    // returned to be embedded inline.
                    if (clonedObjValue != null && clonedObjValue.Indirect)
                    {
                        DirectObjectEntry clonedXrefEntry = mergeData.Doc.PageTreeStateValue.CreateEntry(clonedObjValue);
                        // The entry keeps the cloned wrapper, if any, as its resolved object, so
                        // later lookups of the new ID find the wrapper instead of reloading.
                        clonedXrefEntry.Resolved = cachedClonedObj;
                        clonedObjValue.ObjID = clonedXrefEntry.ObjectId;   // so that we could write a reference later
                        clonedObj = new PdfRef(mergeData.Doc, clonedXrefEntry.ObjectId);
                    }
                }
            }

            // A mapping already present for this reference is kept rather than overwritten.
            if (!mergeData.MappedObjects.ContainsKey(this))
                mergeData.MapObject(this, clonedObj);

            return clonedObj;
        }

        internal void WriteRef(PdfStreamWriterBase w)
        {
            w.WriteRef(this.ObjectId);
        }

        public override string ToString()
        {
            return "R " + this.ObjectId.ToString();
        }

        /// <summary>
        /// Combines object ID and document, matching Equals, which requires the same ID in the same
        /// document instance.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ObjectId.GetHashCode() ^ this.Document.GetHashCode();
        }

        public override bool Equals(object? obj)
        {
            var v1 = obj as PdfRef;
            if (v1 != null)
                return this.Equals(v1);
            return false;
        }
        
        #region IEquatable
        public bool Equals(PdfRef? value)
        {
            return value != null && this.ObjectId == value.ObjectId && this.Document == value.Document;
        }
        #endregion //IEquatable

        #region IPdfObject
        public EldeRaDocument Doc
        {
            get { return this.Document; }
        }

        /// <summary>
        /// As an IPdfObject a reference is direct, has the empty ObjID, counts as loaded and
        /// unchanged, ignores writes to these properties and reports DocID int.MaxValue.
        /// </summary>
        bool IPdfObject.Indirect
        {
            get { return false; }
        }

        PdfObjID IPdfObject.ObjID
        {
            get { return PdfObjID.Empty; }
            set { }
        }

        bool IPdfObject.WasLoaded
        {
            get { return true; }
            set { }
        }

        bool IPdfObject.ObjIDGenerated
        {
            get { return true; }
            set { }
        }

        bool IPdfObject.Empty
        {
            get { return false; }
        }

        int IPdfObject.DocID
        {
            get { return int.MaxValue; }
        }

        bool IPdfObject.IsContentChanged(EldeRaDocument doc)
        {
            return false;
        }

        void IPdfObject.ResetContentChanged(EldeRaDocument doc)
        {
        }

        IPdfObject IPdfObject.CloneForMerge(MergeDocumentsData data)
        {
            return this.MergeReference(data);
        }

        void IPdfObject.Write(PdfStreamWriterBase w)
        {
            this.WriteRef(w);  
        }

        /// <summary>
        /// A reference cannot be written as an indirect object; only its Write form is supported.
        /// </summary>
        void IPdfObject.WriteIndirectObject(PdfDocStreamWriter w)
        {
            throw new InvalidOperationException();
        }
        #endregion //IPdfObject

        #region IPdfRef
        PdfRef IPdfRef.Ref
        {
            get { return this; }
        }

        public PdfObjID ObjID => this.ObjectId;

        #endregion //IPdfRef

    }

    /// <summary>
    /// Merging delegates to the wrapped PdfRef, so the result is the merged target of the
    /// reference, and CreateEmptyCopy is not supported.
    /// </summary>
    internal class PdfRefObject : PdfIndirectObject<PdfRef>, IPdfRef
    {
        public PdfRefObject(PdfRef value) : base(value) { }

        private protected override PdfIndirectObject<PdfRef> CreateEmptyCopy(MergeDocumentsData mergeData)
        {
            throw new InvalidOperationException();
        }

        internal override IPdfObject CloneForMerge(MergeDocumentsData mergeData)
        {
            return Ref.MergeReference(mergeData);
        }

        public PdfRef Ref
        {
            get { return this.Content; }
        }
    }

    internal static class IPdfRefExt
    {
        /// <summary>
        /// Follows reference-to-reference chains until it reaches a non-reference or
        /// null. A cycle gives null.
        /// </summary>
        public static IPdfObject? Resolve(this IPdfRef ipr)
        {
            // visited is created only when a second hop is needed, so a single-step resolution
            // does not allocate. Example: A points to B and B points to A; A and B are added in
            // turn, then adding A again fails and null is returned.
            HashSet<PdfRef>? visited = null;
            while (true)
            {
                PdfRef r = ipr.Ref;
                IPdfObject? resolvedObj = r.Document.GetObjectById(r.ObjectId);
                IPdfRef? resolvedRef = resolvedObj as IPdfRef;
                if (resolvedRef == null)
                    return resolvedObj;
                visited ??= new HashSet<PdfRef>();
                if (!visited.Add(r))
                    return null;
                ipr = resolvedRef;
            }
        }

        /// <summary>
        /// An unresolvable reference gives false with isNull false, plus a failed-resolution entry
        /// when addWarning is set. A resolved PDF null sets isNull true but still fails unless T
        /// accepts the null object. A type mismatch is logged as a conversion failure, and logging
        /// happens only when the static ParserLog is set.
        /// </summary>
        public static bool TryResolve<T>(this IPdfRef pr, out T value, out bool isNull, bool addWarning) where T : IPdfObject
        {
            IPdfObject? pdfobj = Resolve(pr);
            if (pdfobj == null)
            {
                if (addWarning)
                    EldeRaDocument.ParserLog?.AddItem(new LogEntryFailedToResolveReference(pr.Ref.ObjID));
                value = default(T);
                isNull = false;
                return false;
            }

            isNull = pdfobj is IPdfNull;
            T? v;
            if (pdfobj is T)
            {
                v = (T)pdfobj;
                value = v;
                return true;
            }
            else if (pdfobj is PdfIndirectObjectBase obj)
            {
                T? indirectValue;
                IPdfObject innerPdfobj = obj.Value;
                if (innerPdfobj is T)
                {
                    indirectValue = (T)innerPdfobj;
                    value = indirectValue;
                    return true;
                }
            }
            if (addWarning)
                EldeRaDocument.ParserLog?.AddItem(LogEntryInvalidPdfObject.CantConvert(pdfobj, typeof(T)));
            value = default(T);
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool TryResolve<T>(this IPdfRef pr, out T value, bool addWarning = true) where T : IPdfObject
        {
            bool isNull;
            return TryResolve<T>(pr, out value, out isNull, addWarning);
        }

        /// <summary>
        /// The success flag is dropped, so an unresolvable reference and a mismatched type both
        /// come back as default(T).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T? Resolve<T>(this IPdfRef pr, bool addWarning = true) where T : IPdfObject
        {
            T? value;
            bool isNull;
            TryResolve<T>(pr, out value, out isNull, addWarning);
            return value;
        }

        /// <summary>
        /// Uses the document's FindObject for a single lookup without following reference chains.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static bool TryFetchObject(this IPdfRef ref1, out IPdfObject? pdfObj)
        {
            PdfRef r = ref1.Ref;
            pdfObj = r.Doc.FindObject(r.ObjID);
            return pdfObj != null;
        }

        /// <summary>
        /// Prefers the xref entry's cached Resolved object and falls back to GetObject on the
        /// entry; no entry, or an entry that is not an XrefEntryBase, gives false with pdfObj null.
        /// </summary>
        internal static bool TryGetLoadedObject(this IPdfRef ref1, out IPdfObject? pdfObj)
        {
            PdfRef r = ref1.Ref;
            XrefEntryBase? xrefEntry = r.Doc.PageTreeStateValue.GetEntry(r.ObjectId) as XrefEntryBase;
            if (xrefEntry != null)
            {
                pdfObj = xrefEntry.Resolved;
                if (pdfObj != null)
                    return true;
                pdfObj = xrefEntry.GetObject();
                if (pdfObj != null)
                    return true;
            }
            else
            {
                pdfObj = null;
            }
            return false;
        }
    }
}
