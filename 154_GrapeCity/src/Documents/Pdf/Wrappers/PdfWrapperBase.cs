/*
 * Base for typed wrappers around a PDF object, which is reached through the abstract PdfObject
 * property. It implements IPdfObject by forwarding each member either to the wrapped object or to
 * its own virtual method, so a subclass can change how it is written, merged or checked for
 * changes. A merge runs CloneForMerge, then CreateForMerge, then CopyFromForMerge, with a mapping
 * in MergeDocumentsData so each source object is copied once. m_PdfFlags is a bit set shared with
 * subclasses, which use bits above c_flgMax.
 */
using System;
using System.IO;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;
using OpenType = GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Wrappers
{
    public abstract class PdfWrapperBase : IPdfObject
    {
        /// <summary>
        /// Bit 1 of m_PdfFlags.
        /// </summary>
        private protected const int c_flgParsed = 1;
        private protected const int c_flgMax = 1;

        private protected int m_PdfFlags;

        /// <summary>
        /// Makes the empty copy that a merge fills. Subclasses override it under one of the names
        /// CreateForMerge, CreateWrapper or at; each hands on to the next.
        /// </summary>
        private protected virtual PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData) => CreateWrapper(mergeData);

        private protected virtual PdfWrapperBase CreateWrapper(MergeDocumentsData mergeData) => at(mergeData);

        /// <summary>
        /// Reached only when no subclass overrides any of the three creation methods; it throws
        /// NotSupportedException with the runtime type's name.
        /// </summary>
        private protected virtual PdfWrapperBase at(MergeDocumentsData mergeData) => throw new NotSupportedException(GetType().Name);

        public abstract IPdfObject PdfObject { get; internal set; }

        /// <summary>
        /// Default copy: clones the source's wrapped object for the merge, or sets null when the
        /// source has none.
        /// </summary>
        private protected virtual void CopyFromForMerge(PdfWrapperBase source, MergeDocumentsData mergeData)
        {
            PdfObject = source.PdfObject?.CloneForMerge(mergeData);
        }

        /// <summary>
        /// The copy is mapped before it is filled, so a reference back to this object found while
        /// copying returns the same copy instead of recursing. A null copy is mapped too, so this
        /// object is not tried again.
        /// </summary>
        internal virtual IPdfObject CloneForMerge(MergeDocumentsData mergeData)
        {
            if (mergeData.TryGetMapping(this, out IPdfObject mapped))
            {
                return mapped;
            }
            var copy = CreateForMerge(mergeData);
            mergeData.MapObject(this, copy);
            if (copy != null)
            {
                copy.CopyFromForMerge(this, mergeData);
            }
            return copy;
        }

        /// <summary>
        /// Writes the wrapped object in place; CIDFont overrides this to save its metrics first.
        /// </summary>
        internal virtual void Write(PdfStreamWriterBase wr)
        {
            PdfObject.Write(wr);
        }

        /// <summary>Writes the wrapped object as an indirect object, after a comment naming the wrapper when asked for and the document writes comments.</summary>
        internal void WriteObject(PdfDocStreamWriter wr, bool comment)
        {
            if (comment && wr.Doc.WriteComments)
                wr.WriteComment(GetType().Name);
            PdfObject.WriteIndirectObject(wr);
        }

        /// <summary>
        /// Writes a comment with the wrapper's type name whenever the document writes comments,
        /// then writes the object as indirect; unlike WriteObject, there is no per-call switch.
        /// </summary>
        internal virtual void WriteIndirectObject(PdfDocStreamWriter wr)
        {
            if (wr.Doc.WriteComments)
            {
                wr.WriteComment(GetType().Name);
            }
            PdfObject.WriteIndirectObject(wr);
        }

        internal virtual bool IsContentChanged(EldeRaDocument doc)
        {
            return PdfObject.IsContentChanged(doc);
        }

        internal virtual void ResetContentChanged(EldeRaDocument doc)
        {
            PdfObject.ResetContentChanged(doc);
        }

        /// <summary>
        /// Streams and objects loaded from a file never count as empty; other dictionaries and
        /// arrays use their IsEffectivelyEmpty checks, and any other object uses its own Empty.
        /// </summary>
        internal virtual bool Empty
        {
            get
            {
                var obj = PdfObject;
                if (obj is PdfStreamObjectBase)
                {
                    return false;
                }
                if (IsLoaded)
                {
                    return false;
                }
                if (obj is IPdfDict dict)
                {
                    return IPdfDictExt.IsEffectivelyEmpty(dict);
                }
                if (obj is IPdfArray arr)
                {
                    return IPdfArrayExt.IsEffectivelyEmpty(arr);
                }
                return obj.Empty;
            }
        }

        internal virtual int DocID
        {
            get { return int.MaxValue; }
        }

        internal bool IsIndirect
        {
            get { return PdfObject.Indirect; }
        }

        internal bool IsLoaded
        {
            get { return PdfObject.WasLoaded; }
            set { PdfObject.WasLoaded = value; }
        }

        internal bool IsObjIdGenerated
        {
            get { return PdfObject.ObjIDGenerated; }
            set { PdfObject.ObjIDGenerated = value; }
        }

        internal bool IsParsed
        {
            get { return ((m_PdfFlags & c_flgParsed) != 0); }
            set { if (value) m_PdfFlags |= c_flgParsed; else m_PdfFlags &= ~c_flgParsed; }
        }

        /// <summary>
        /// Turns the wrapped object into a stream that keeps its dictionary. An existing stream or
        /// indirect dictionary also passes on its object id, and a stream passes on its StreamType;
        /// a direct dictionary passes on only its content, and anything else throws
        /// InvalidOperationException. The new stream is marked changed.
        /// </summary>
        private void ReplaceWithStream(OpenType.SimpleStreamObject stream)
        {
            var obj = PdfObject;
            if (obj is PdfStreamObjectBase streamObj)
            {
                ((PdfIndirectObject<PdfDict>)stream).Content = ((PdfIndirectObject<PdfDict>)streamObj).Content;
                ((PdfIndirectObjectBase)stream).objectId = ((PdfIndirectObjectBase)streamObj).objectId;
                stream.StreamType = streamObj.StreamType;
            }
            else if (obj is PdfDictObject dictObj)
            {
                ((PdfIndirectObject<PdfDict>)stream).Content = ((PdfIndirectObject<PdfDict>)dictObj).Content;
                ((PdfIndirectObjectBase)stream).objectId = ((PdfIndirectObjectBase)dictObj).objectId;
            }
            else if (obj is PdfDict dict)
            {
                ((PdfIndirectObject<PdfDict>)stream).Content = dict;
            }
            else
            {
                throw new InvalidOperationException();
            }
            IPdfDictExt.RemoveStreamEntries(stream);
            PdfObject = stream;
            stream.Changed = true;
        }

        /// <summary>
        /// The three stream setters differ only in the data source they give to
        /// DataSourceStreamObject.
        /// </summary>
        private protected void SetStreamData(byte[] data)
        {
            ReplaceWithStream(new OpenType.DataSourceStreamObject(data));
        }

        private protected void SetStream2(Stream stream)
        {
            ReplaceWithStream(new OpenType.DataSourceStreamObject(stream));
        }

        private protected void SetDataSource(OpenType.IStreamProvider provider)
        {
            ReplaceWithStream(new OpenType.DataSourceStreamObject(provider));
        }

        /// <summary>
        /// Returns at once for indirect objects and otherwise wraps the object as indirect through
        /// WrapAsIndirect.
        /// </summary>
        internal virtual void MakeDirect()
        {
            if (PdfObject.Indirect)
            {
                return;
            }
            PdfObject = IPdfObjectExt.WrapAsIndirect(PdfObject);
        }

        /// <summary>
        /// Non-stream objects give null; decode is passed through to OpenDecodedStream.
        /// </summary>
        internal Stream OpenStream(bool decode = false)
        {
            if (PdfObject is PdfStreamObjectBase so)
            {
                return so.OpenDecodedStream(decode);
            }
            return null;
        }

        /// <summary>
        /// Null for non-stream objects, as are the two getters below.
        /// </summary>
        public Stream GetPdfStream()
        {
            if (PdfObject is PdfStreamObjectBase so)
            {
                return so.DetachStream2();
            }
            return null;
        }

        public PdfStreamInfo GetPdfStreamInfo()
        {
            if (PdfObject is PdfStreamObjectBase so)
            {
                return so.GetStreamInfo();
            }
            return null;
        }

        public byte[] GetPdfStreamData()
        {
            if (PdfObject is PdfStreamObjectBase so)
            {
                return so.GetDataBytes();
            }
            return null;
        }

        public PdfObjID ObjID
        {
            get { return PdfObject.ObjID; }
            internal set { PdfObject.ObjID = value; }
        }

        /// <summary>
        /// The explicit IPdfObject members forward to the virtual members above, so a subclass
        /// override also applies when the wrapper is used through the interface.
        /// </summary>
        bool IPdfObject.Indirect
        {
            get { return IsIndirect; }
        }

        PdfObjID IPdfObject.ObjID
        {
            get { return PdfObject.ObjID; }
            set { PdfObject.ObjID = value; }
        }

        bool IPdfObject.WasLoaded
        {
            get { return PdfObject.WasLoaded; }
            set { PdfObject.WasLoaded = value; }
        }

        bool IPdfObject.ObjIDGenerated
        {
            get { return PdfObject.ObjIDGenerated; }
            set { PdfObject.ObjIDGenerated = value; }
        }

        bool IPdfObject.Empty
        {
            get { return Empty; }
        }

        int IPdfObject.DocID
        {
            get { return DocID; }
        }

        bool IPdfObject.IsContentChanged(EldeRaDocument doc)
        {
            return IsContentChanged(doc);
        }

        void IPdfObject.ResetContentChanged(EldeRaDocument doc)
        {
            ResetContentChanged(doc);
        }

        IPdfObject IPdfObject.CloneForMerge(MergeDocumentsData mergeData)
        {
            return CloneForMerge(mergeData);
        }

        void IPdfObject.Write(PdfStreamWriterBase wr)
        {
            Write(wr);
        }

        void IPdfObject.WriteIndirectObject(PdfDocStreamWriter wr)
        {
            WriteIndirectObject(wr);
        }
    }
}
