using System;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Articles;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// A content stream of a page. A stream read from a file, or already written by a sequential
    /// save, is sealed: the page draws into a new stream after it. Written from its callers.
    /// </summary>
    public class PageContentStream : ContentStream, GrapeCity.Documents.Common.IOwnedObject
    {
        private EldeRaDocument m_Doc;
        private object m_Owner;

        /// <summary>The page whose content collection holds the stream.</summary>
        object GrapeCity.Documents.Common.IOwnedObject.Owner { get => m_Owner; set => m_Owner = value; }
        private bool m_Sealed;

        internal PageContentStream(EldeRaDocument doc, IPdfDict dict) : base(dict)
        {
            m_Doc = doc;
            m_Sealed = dict is PdfStreamObjectBase;
        }

        public PageContentStream(EldeRaDocument doc) : base(new PdfDictObject())
        {
            m_Doc = doc;
        }

        internal static PageContentStream Create(EldeRaDocument doc, IPdfDict dict) => new PageContentStream(doc, dict);

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data) => new PageContentStream(data.Doc);

        public EldeRaDocument Doc => m_Doc;

        private int m_DocID = int.MaxValue;

        /// <summary>The id of the document the stream was written for.</summary>
        internal override int DocID => m_DocID;

        internal void SetDocID(int docID) => m_DocID = docID;

        /// <summary>Whether drawing must go to a new stream after this one.</summary>
        internal static bool IsSealed(PageContentStream stream) => stream == null || stream.m_Sealed;

        /// <summary>The graphics that draw into this stream, in the page's space.</summary>
        internal EldeRaGraphics GetGraphics(Page page)
        {
            if (m_Graphics == null)
            {
                var size = page.Size;
                m_Graphics = new EldeRaGraphics(
                    new EldeRaGraphics.CanvasState { Resolution2 = 72f, Bounds = new RectangleF(0, 0, size.Width, size.Height), Rotation = 0 },
                    m_Doc, page.Resources, OnGraphicsDisposed, GetContentWriter);
            }
            return m_Graphics;
        }

        internal ContentWriter GetContentWriter()
        {
            if (m_Writer == null)
            {
                // New drawing follows content already set on the stream.
                if (m_Stream == null)
                    m_Stream = new MemoryStream();
                m_Stream.Seek(0, SeekOrigin.End);
                m_Writer = new ContentWriter(m_Doc, m_Stream, null, m_Stream.Length > 0);
            }
            return m_Writer;
        }

        /// <summary>Ends drawing: the graphics are released and the writer flushed into the stream.</summary>
        internal void FinalizeContent()
        {
            m_Graphics?.Dispose();
            m_Graphics = null;
            m_Writer?.Flush();
        }

        /// <summary>Marks the stream as changed, so it is written again.</summary>
        internal void MarkDirty() => m_PdfObject.Changed = true;

        /// <summary>Copies the decoded content to the stream.</summary>
        internal void WriteTo(Stream stream) => WriteDecodedContentTo(stream);

        /// <summary>Writes the stream now (a sequential save) and seals it.</summary>
        internal void WriteStream(PdfDocStreamWriter writer)
        {
            WriteIndirectObject(writer);
            m_Sealed = true;
        }
    }

    /// <summary>The page's content streams (/Contents: one stream or an array of them).</summary>
    public class PageContentStreamCollection : PdfOwnedCollectionBase<PageContentStream>
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static PageContentStreamCollection LoadFromObject(EldeRaDocument doc, IPdfObject obj, Page page, bool async)
            => CreateOwnedCollection<PageContentStreamCollection, PageContentStream, IPdfDict, Page>(doc, obj, page, true, async, PageContentStream.Create);

        internal static PageContentStreamCollection ReadContentStreamCollection(EldeRaDocument doc, IPdfDict dict, PdfName name, Page page, bool async)
            => GetOrCreateOwnedCollection<PageContentStreamCollection, Page>(doc, dict, name, page, async, LoadFromObject);

        private protected override PdfCollection<PageContentStream> CreateEmpty(MergeDocumentsData data) => new PageContentStreamCollection();

        /// <summary>Adds a new, empty stream at the end.</summary>
        public PageContentStream Add()
        {
            var s = new PageContentStream((Owner as Page)?.Doc);
            Add(s);
            return s;
        }

        public PageContentStream Last => Count > 0 ? this[Count - 1] : null;

        /// <summary>Gives the streams' graphics the new page size.</summary>
        internal void UpdatePageSize(SizeF size)
        {
            foreach (var s in this)
                s?.SetCanvasSize(size);
        }
    }

    /// <summary>The article beads on a page (/B).</summary>
    public class PageArticleBeadCollection : PdfOwnedCollectionBase<ArticleBead>
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static PageArticleBeadCollection LoadFromObject(EldeRaDocument doc, IPdfObject obj, Page page, bool async)
            => CreateOwnedCollection<PageArticleBeadCollection, ArticleBead, IPdfDict, Page>(doc, obj, page, true, async, ArticleBead.FromDict);

        internal static PageArticleBeadCollection ReadArticleBeads(EldeRaDocument doc, IPdfDict dict, PdfName name, Page page, bool async)
            => GetOrCreateOwnedCollection<PageArticleBeadCollection, Page>(doc, dict, name, page, async, LoadFromObject);

        private protected override PdfCollection<ArticleBead> CreateEmpty(MergeDocumentsData data) => new PageArticleBeadCollection();

        /// <summary>An empty list is not written.</summary>
        private protected override bool Empty => Count == 0 || base.Empty;
    }
}
