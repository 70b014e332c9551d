/*
 * Models a PDF article thread whose beads form a circular doubly linked ring: the thread
 * dictionary's F entry points at the first bead, and the beads' NextBead and PreviousBead links
 * close back on it. LoadThread builds that ring from the stored N links. The merge overrides copy
 * a thread only when one of its bead pages needs mapping, and they rebuild the ring from the
 * cloned beads. ThreadArticleBeadCollection exposes the ring as an IList without storing items of
 * its own; every count, lookup, insert and remove walks the ring from FirstBead, so the ring and
 * the F entry are the only shared state.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
namespace GrapeCity.Documents.Pdf.Articles
{
    /// <summary>
    /// A thread of articles represented by the <see cref="ArticleBead"/> class.
    /// </summary>
    /// <example> 
    /// <code>
    /// // Renders beads of article threads on a EldeRaGraphics.
    /// // The beads are rendered at aproppriate locations on the page with a red border indicating which thread
    /// // a bead beongs to.
    /// static void RenderArticleThreads(EldeRaDocument pdf, EldeRaGraphics g)
    /// {
    ///     Pen redPen = new Pen(Color.Red);
    ///     foreach (ArticleThread thread in pdf.ArticleThreads)
    ///     {
    ///         if (thread.Beads.Count == 0)
    ///             continue;
    ///         foreach (ArticleBead bead in thread.Beads)
    ///         {
    ///             if (bead.Page == null)
    ///                 continue;
    ///             // transform the page from the PDF coordinate system
    ///             // to the EldeRaGraphics coordinate system:
    ///             var state = g.SaveState();
    /// 
    ///             g.TranslateTransform(0, g.PageSize.Height);
    ///             g.ScaleTransform(1, -1);
    /// 
    ///             PdfPage pdfPage = pdf.Pages[bead.Page.PageIndex];
    ///             g.DrawPdfPage(pdfPage);
    ///             g.DrawString(thread.ToString(), new Font("Helvetica", 16), Brushes.Blue, bead.Rect);
    ///             g.DrawRectangle(redPen, bead.Rect);
    ///             g.RestoreState(state);
    ///         }
    ///     }
    /// 
    ///     g.DrawString("To see beads, zoom into the rendering", new Font("Helvetica", 24), Brushes.Black, new PointF(10, 10));
    /// }
    /// </code> 
    /// </example> 
    [EditorBrowsable]
    public class ArticleThread : PdfDictWrapper, IOwnedObject
    {
        /// <summary>
        /// Document identifier returned by DocID and assigned by SetDocId together with every
        /// bead's.
        /// </summary>
        int _docID;

        /// <summary>
        /// Wraps an existing thread dictionary; the bead collection is a view onto this thread, not
        /// a copy of its beads.
        /// </summary>
        internal ArticleThread(IPdfDict dict)
        :base(dict)
        { 
            _threadArticleBeads = new ThreadArticleBeadCollection(this);
        }

        /// <summary>
        /// Creates a thread backed by a new empty dictionary, so FirstBead is null and Beads is
        /// empty until a bead is added.
        /// </summary>
        public ArticleThread()
        :base(new PdfDictObject())
        {
            _threadArticleBeads = new ThreadArticleBeadCollection(this);
        }

        internal static ArticleThread LoadThread(EldeRaDocument doc, IPdfDict thrd)
        {
            ArticleThread ret = new ArticleThread(thrd);
            // Without an F dictionary the thread is returned with no beads.
            if(thrd.TryGet(PdfName.Std.F, out IPdfDict dictBead))
            {
                var head = ret.FirstBead;
                if (head != null)
                {
                    head.ThreadLink = ret;
                    // Object IDs already visited; a stored N chain that loops back to any earlier
                    // bead ends the walk instead of cycling forever.
                    HashSet<PdfObjID> hs = new HashSet<PdfObjID>();
                    hs.Add(dictBead.ObjID);


                    ArticleBead prev = head;
                    // The walk stops at the first bead with no N entry, with an N pointing to an
                    // already visited object, or with a reference that does not resolve to a
                    // dictionary.
                    while(dictBead.TryGet(PdfName.Std.N, out IPdfRef refNext)
                        && !hs.Contains(refNext.Ref.ObjID)
                        && refNext.TryResolve(out IPdfDict dictNext))
                    {
                        hs.Add(refNext.Ref.ObjID);
                        // Wraps the next dictionary as an ArticleBead and links it after prev in
                        // both directions.
                        var nextBead = PdfResolveHelpers.ResolveWrapperInline<ArticleBead, IPdfDict>(doc, dictNext, ArticleBead.FromDict);
                        prev.NextBead = nextBead;
                        nextBead.PreviousBead = prev;
                        prev = nextBead;

                        dictBead = dictNext;
                    }

                    // Closes the ring: the last bead reached links back to head, and for a
                    // one-bead thread head links to itself.
                    prev.NextBead = head;
                    head.PreviousBead = prev;
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns null to leave the thread out of the merge when no bead's page needs mapping; a
        /// thread with no beads is always kept.
        /// </summary>
        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
        {
            var head = FirstBead;
            if(head != null)
            {
                bool found = false;
                var bead = head;
                do
                {
                    if (data.NeedsMapping(bead.Page))
                    {
                        found = true;
                        break;
                    }
                    // The loop ends on a null NextBead or on returning to the head, so both an
                    // open chain and a closed ring are walked once.
                    bead = bead.NextBead;
                } while (bead != null && bead != head);

                if (!found)
                    return null;
            }
            // The copy starts with no dictionary; CopyFromForMerge assigns it.
            return new ArticleThread(null);
        }

        private protected override void CopyFromForMerge(PdfWrapperBase wfrom, MergeDocumentsData data)
        {
            var threadFrom = (ArticleThread)wfrom;
            // The F entry is excluded so the source beads are not copied as a chain; the ring is
            // rebuilt below from individually cloned beads.
            m_PdfObject = threadFrom.m_PdfObject.CopyForMerge(data, (name, obj) => 
                                name != PdfName.Std.F      // exclude the beads collection
                                );

            var head = threadFrom.FirstBead;
            
            if (head != null)
            {
                ArticleBead newHead = null;
                ArticleBead prev = null;
                var bead = head;
                do
                {
                    // Beads for which CloneMergedObject returns null are skipped and their
                    // neighbours are linked directly: for source beads A, B, C with no clone of B,
                    // the new ring is A', C'.
                    var bcopy = data.CloneMergedObject<ArticleBead>(bead);
                    if (bcopy != null)
                    {
                        if (prev == null)
                        {
                            prev = bcopy;
                            newHead = bcopy;
                        }
                        else
                        {
                            bcopy.PreviousBead = prev;
                            prev.NextBead = bcopy;
                            prev = bcopy;
                        }
                    }

                    bead = bead.NextBead;
                } while (bead != null && bead != head);

                // After the walk prev is the last clone; linking it back to newHead closes the new
                // ring, and only newHead gets its Thread set to this copy.
                FirstBead = newHead;
                newHead.Thread = this;
                prev.NextBead = newHead;
                newHead.PreviousBead = prev;
            }
        }

        
        internal override int DocID
        {
            get { return _docID; }
        }
        internal void SetDocId(int nextDocID)
        {
            _docID = nextDocID;
            // FindBead visits every bead here because the callback always returns true.
            this.Beads.FindBead(b => { b.SetDocId(nextDocID); return true; });
        }

        internal ArticleBead FirstBead
        {
            get{
                // Reads the F entry as an ArticleBead wrapper on each access; this object keeps no
                // field for it.
                return PdfResolveHelpers.GetDictWrapperInline<ArticleBead, IPdfDict>(this, PdfName.Std.F, Doc, ArticleBead.FromDict);
            }
            set {
                // Assigning the current head again writes nothing.
                if (ReferenceEquals(FirstBead, value))
                    return;

                m_PdfObject.Set(PdfName.Std.F, value);
            }
        }

        /// <summary>
        /// Gets the <see cref="EldeRaDocument"/> this object belongs to.
        /// </summary>
        /// <remarks>
        /// If the object does not belong to a document, the value is <see langword="null"/>.
        /// </remarks>
        public EldeRaDocument Doc => _owner?.Doc;

        /// <summary>
        /// Document holder assigned through IOwnedObject.Owner; Doc is null until it is set.
        /// </summary>
        OwnerDocumentHolder _owner;

        /// <summary>
        /// Gets the collection of the thread beads.
        /// </summary>
        public ThreadArticleBeadCollection Beads => _threadArticleBeads;

        /// <summary>
        /// Created once in each constructor and not reassigned, so Beads always returns the same
        /// view.
        /// </summary>
        ThreadArticleBeadCollection _threadArticleBeads;


        /// <summary>
        /// Gets or sets the document information for the thread.
        /// </summary>
        /// <exception cref="ArgumentException">The value being assigned  already belongs to
        /// another <see cref="ArticleThread"/>.
        /// </exception>
        public DocumentInfo Info
        {
            get
            {
                return PdfResolveHelpers.GetDictWrapperInline<DocumentInfo, IPdfDict>(m_PdfObject, PdfName.Std.I, Doc, DocumentInfo.Wrap);
            }
            set
            {
                if (ReferenceEquals(Info, value))
                    return;

                m_PdfObject.Set(PdfName.Std.I, value);
            }
        }

        /// <summary>
        /// Gets or sets the metadata for the thread.
        /// </summary>
        /// <exception cref="ArgumentException">The value being assigned  already belongs to
        /// another <see cref="ArticleThread"/>.
        /// </exception>
        public Metadata Metadata
        {
            get
            {
                // The Metadata entry is wrapped as a stream-backed object through Metadata.Create.
                return PdfResolveHelpers.GetDictWrapperInline<Metadata, DocumentStreamObject>(m_PdfObject, PdfName.Std.Metadata, Doc, GrapeCity.Documents.Pdf.Metadata.Create);
            }
            set
            {
                if (ReferenceEquals(Metadata, value))
                    return;

                m_PdfObject.Set(PdfName.Std.Metadata, value);
            }
        }


        object IOwnedObject.Owner
        {
            get { return _owner; }
            // The cast makes any owner other than an OwnerDocumentHolder or null throw
            // InvalidCastException.
            set { _owner = (OwnerDocumentHolder)value; }
        }
    }


    /// <summary>
    /// Every member gets its answer by walking the ring from the thread's FirstBead, so Count, the
    /// indexer, IndexOf and Insert each cost up to one pass over the beads.
    /// </summary>
    public class ThreadArticleBeadCollection : IList<ArticleBead>
    {
        ArticleThread _thread;

        internal ThreadArticleBeadCollection(ArticleThread thread)
        {
            this._thread = thread;
        }

        /// <summary>
        /// Calls action on each bead from the head forward and returns the first bead for which it
        /// returns false; null means the thread is empty or every bead was accepted.
        /// </summary>
        internal ArticleBead FindBead(Func<ArticleBead, bool> action)
        {
            var first = _thread.FirstBead;

            var bead = first;
            if (bead == null)
                return null;

            do
            {
                if (!action(bead))
                    return bead;
                // Stops at a null link or on coming back to the head.
                bead = bead.NextBead;
            } while (bead != null && bead != first);
            return null;
        }


        /// <summary>
        /// Writes beads in ring order from array[index] onward; an array too short throws
        /// IndexOutOfRangeException from the array access partway through.
        /// </summary>
        public void CopyTo(ArticleBead[] array, int index)
        {
            FindBead(b =>
                {
                    array[index] = b;
                    index++;
                    return true;
                });
        }


        public int Count
        {
            get
            {
                // Counted by walking the whole ring, since no size is stored.
                int count = 0;
                FindBead(b =>
                    {
                        count++;
                        return true;
                    });
                return count;
            }
        }

        /// <summary>
        /// Gets or sets an item at the specified zero-based index.
        /// </summary>
        /// <exception cref="IndexOutOfRangeException">Index is out of range</exception>
        /// <exception cref="ArgumentNullException">Value is null</exception>
        /// <exception cref="ArgumentException">Value already belongs to an other <see cref="ArticleThread"/></exception>
        public ArticleBead this[int index]
        {
            get {
                // Each visited bead decrements idx, and the bead that takes it below zero sits at
                // position index. For index 2 the first two beads leave idx at 1 then 0, and the
                // third makes it -1 and is returned.
                int idx = index;
                var found = FindBead(b =>
                    {
                        if (--idx < 0)
                        {
                            return false;
                        }
                        return true;
                    });
                if(found != null)
                {
                    return found;
                }
                // Running past the last bead makes FindBead return null, reported as
                // IndexOutOfRangeException.
                throw new IndexOutOfRangeException();
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                // A bead whose Thread is set, this thread included, is rejected before anything
                // changes.
                if (value.Thread != null)
                    throw new Exception(string.Format(Strings.ItemAlreadyHasOwner, value.GetType().Name, typeof(ArticleThread)));

                // The lookup throws IndexOutOfRangeException before any link changes when index is
                // out of range.
                var bead = this[index];
                if (ReferenceEquals(bead, value))
                    return;
                // A bead linked to itself is the only one in the ring, so the replacement links to
                // itself instead of to neighbours.
                if (ReferenceEquals(bead.NextBead, bead))
                {
                    value.PreviousBead = value;
                    value.NextBead = value;
                }
                else
                {
                    // The new bead takes the old one's neighbours and both neighbours are pointed
                    // at it, keeping the ring closed.
                    value.PreviousBead = bead.PreviousBead;
                    value.NextBead = bead.NextBead;
                    bead.PreviousBead.NextBead = value;
                    bead.NextBead.PreviousBead = value;
                }
                // When the head is replaced, the F entry and the Thread marker move to the new
                // bead.
                if(ReferenceEquals(_thread.FirstBead, bead))
                {
                    value.Thread = _thread;
                    _thread.FirstBead = value;
                    bead.Thread = null;
                }
                // The replaced bead is left with no links so it no longer reaches into this ring.
                bead.PreviousBead = null;
                bead.NextBead = null;
            }
        }

        

        public void Clear()
        {
            // Clearing drops the F entry and the head's Thread marker; the remaining beads can no
            // longer be reached from the thread.
            if(_thread.FirstBead != null)
            {
                _thread.FirstBead.Thread = null;
                _thread.FirstBead = null;
            }
        }

        public void Add(ArticleBead item)
        {
            if (item == null)
                throw new ArgumentNullException();
            if (item.Thread != null)
                throw new Exception(string.Format(Strings.ItemAlreadyHasOwner, item.GetType().Name, typeof(ArticleThread)));

            var first = _thread.FirstBead;
            // An empty thread takes the item as head, linked to itself both ways and marked with
            // this thread.
            if(first == null)
            {
                _thread.FirstBead = item;
                item.NextBead = item;
                item.PreviousBead = item;
                item.Thread = _thread;
            }
            else
            {
                // The tail is the head's PreviousBead, so appending splices the item between tail
                // and head: with ring A, B the new C gets PreviousBead B and NextBead A, then
                // B.NextBead and A.PreviousBead become C.
                var prev = first.PreviousBead;
                item.PreviousBead = prev;
                item.NextBead = first;
                prev.NextBead = item;
                first.PreviousBead = item;
            }
        }

        public void Insert(int index, ArticleBead item)
        {
            if (item == null)
                throw new ArgumentNullException();
            if (item.Thread != null)
                throw new Exception(string.Format(Strings.ItemAlreadyHasOwner, item.GetType().Name, typeof(ArticleThread)));

            var first = _thread.FirstBead;
            // In an empty thread any index inserts the item as the single head bead.
            if(first == null)
            {
                _thread.FirstBead = item;
                item.NextBead = item;
                item.PreviousBead = item;
                item.Thread = _thread;
                return;
            }

            // Finds the bead now at index with the same countdown as the indexer; the item goes in
            // front of it.
            int idx = index;
            var before = FindBead(b =>
                    {
                        if (--idx < 0)
                        {
                            return false;
                        }
                        return true;
                    });
            // No bead at index leaves idx at index minus Count, so 0 means index equals Count and
            // the item is appended at the tail; anything else throws. With two beads, index 2
            // counts idx down to 0 and appends, while index 3 leaves 1 and throws.
            if(before == null)
            {
                if (idx != 0)
                    throw new ArgumentOutOfRangeException();

                item.PreviousBead = first.PreviousBead;
                item.NextBead = first;
                first.PreviousBead.NextBead = item;
                first.PreviousBead = item;
            }
            else
            {
                item.NextBead = before;
                item.PreviousBead = before.PreviousBead;
                before.PreviousBead.NextBead = item;
                before.PreviousBead = item;

                // Inserting in front of the head makes the item the new head, so F and the Thread
                // marker move to it.
                if (ReferenceEquals(before, first))
                {
                    item.Thread = _thread;
                    _thread.FirstBead = item;
                    before.Thread = null;
                }
            }
        }

        public bool Remove(ArticleBead item)
        {
            // Only a bead whose Thread is this thread is handled; any other returns false with no
            // links changed.
            if (!ReferenceEquals(item.Thread, _thread))
                return false;

            var first = _thread.FirstBead;
            if (ReferenceEquals(first, item))
            {
                // A head linked to itself is the last bead, so removing it empties the thread.
                if (ReferenceEquals(item.NextBead, item))
                {
                    _thread.FirstBead = null;
                }
                else
                {
                    // A head with neighbours is spliced out and its NextBead becomes the head with
                    // the Thread marker.
                    item.PreviousBead.NextBead = item.NextBead;
                    item.NextBead.PreviousBead = item.PreviousBead;
                    _thread.FirstBead = item.NextBead;
                    item.NextBead.Thread = _thread;
                }
                item.Thread = null;
            }
            else
            {
                // A bead other than the head is unlinked between its neighbours.
                item.PreviousBead.NextBead = item.NextBead;
                item.NextBead.PreviousBead = item.PreviousBead;
            }

            // The removed bead's links are cleared in every case so it no longer points into the
            // ring.
            item.NextBead = null;
            item.PreviousBead = null;


            return true;
        }

        /// <summary>
        /// The indexer lookup throws IndexOutOfRangeException for an out-of-range index before
        /// Remove unlinks the bead.
        /// </summary>
        public void RemoveAt(int index)
        {
            var item = this[index];
            Remove(item);
        }

        /// <summary>
        /// Determines whether the collection contains a specific value.
        /// </summary>
        /// <param name="item"></param>
        /// <returns> <see langword="true" /> if <paramref name="item" /> is found in the the collection; 
        /// otherwise, <see langword="false" />.</returns>
        public bool Contains(ArticleBead item)
        {
            // Membership is decided by the bead's Thread reference, not by walking the ring.
            return item != null && ReferenceEquals(item.Thread, _thread);
        }

        /// <summary>
        /// Searches the collection for a specific object and returns the zero-based
        /// index of the first occurrence within the entire collection.
        /// </summary>
        /// <param name="item"></param>
        /// <returns>The zero-based index of the first occurrence of <paramref name="item" />
        /// within the entire collection, if found; otherwise, –1.</returns>
        public int IndexOf(ArticleBead item)
        {
            if (item == null)
                return -1;

            // idx starts at -1 and is incremented before each comparison, so it holds the position
            // of the bead FindBead stops at; for the third bead that is 2.
            int idx = -1;
            var found = FindBead(b =>
                {
                    idx++;
                    return !ReferenceEquals(b, item);
                });
            // A null result means the walk accepted every bead, so the item is not in this ring.
            if (found == null)
                return -1;

            return idx;
        }

        /// <summary>
        /// Gets a value indicating whether the collection is a read - only
        /// </summary>
        bool ICollection<ArticleBead>.IsReadOnly => false;

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns></returns>
        IEnumerator<ArticleBead> IEnumerable<ArticleBead>.GetEnumerator()
        {
            return new BeadEnumerator(this);
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return new BeadEnumerator(this);
        }

        /// <summary>
        /// Walks the live ring rather than a snapshot: each MoveNext rereads FirstBead, so changes
        /// made during enumeration are seen.
        /// </summary>
        private class BeadEnumerator : IEnumerator<ArticleBead>
        {
            ThreadArticleBeadCollection _owner;
            ArticleBead _current;

            public BeadEnumerator(ThreadArticleBeadCollection owner)
            {
                _owner = owner;
            }

            public ArticleBead Current => _current;

            object IEnumerator.Current => _current;

            public void Dispose()
            {
            }

            public bool MoveNext()
            {
                var first = _owner._thread.FirstBead;
                // A null current means enumeration has not started or was reset, so this call
                // yields the head, or false for an empty thread.
                if(_current == null)
                {
                    _current = first;
                    return _current != null;
                }
                // Enumeration ends when the next link leads back to the head, so each bead of a
                // closed ring is returned once.
                if (ReferenceEquals(_current.NextBead, first))
                    return false;
                
                _current = _current.NextBead;
                return true;
            }

            public void Reset()
            {
                // Clearing current makes the next MoveNext start again from the head.
                _current = null;
            }
        }

    }

}
