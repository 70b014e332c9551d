/*
 * Presents the beads of one article thread as a list, while the beads themselves form a ring
 * linked through NextBead and PrevBead, starting at the thread's FirstBead. No separate storage or
 * count is kept, so indexing, counting and searching all walk the ring with Find. The thread is
 * reached through the bead that is FirstBead; when another bead takes that place, its Thread is
 * set and the old first bead's is cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Articles
{
    public class ThreadArticleBeadCollection : IList<ArticleBead>
    {
        private ArticleThread _thread;

        internal ThreadArticleBeadCollection(ArticleThread thread)
        {
            _thread = thread;
        }

        // func should return false to exit
        internal ArticleBead Find(Func<ArticleBead, bool> func)
        {
            ArticleBead first = _thread.FirstBead;
            ArticleBead bead = first;
            if (bead == null)
                return null;

            do
            {
                if (!func(bead))
                    return bead;
                bead = bead.NextBead;
            } while (bead != null && bead != first);

            return null;
        }

        #region IList<ArticleBead> members

        public void CopyTo(ArticleBead[] array, int index)
        {
            Find(bead =>
            {
                array[index++] = bead;
                return true;
            });
        }

        /// <summary>
        /// Counted by a full walk on each read, so cost grows with the number of beads.
        /// </summary>
        public int Count
        {
            get
            {
                int res = 0;
                Find(bead =>
                {
                    res++;
                    return true;
                });
                return res;
            }
        }

        public ArticleBead this[int index]
        {
            get
            {
                // Each visit decrements index and the walk stops once it goes negative: for index
                // 2, the beads yield 1, 0, then -1, so the third bead is returned.
                var res = Find(bead => --index >= 0);
                if (res != null)
                    return res;
                throw new IndexOutOfRangeException();
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                // A bead that already has a Thread is refused.
                if (value.Thread != null)
                    throw new Exception(string.Format(Localization.Strings.Beads1, value.GetType().Name,
                        typeof(ArticleThread)));
                ArticleBead oldBead = this[index];
                if (oldBead == value)
                    return;
                // replace oldBead with value
                if (oldBead.NextBead == oldBead)
                {
                    value.PrevBead = value;
                    value.NextBead = value;
                }
                else
                {
                    value.PrevBead = oldBead.PrevBead;
                    value.NextBead = oldBead.NextBead;
                    oldBead.PrevBead.NextBead = value;
                    oldBead.NextBead.PrevBead = value;
                }
                if (_thread.FirstBead == oldBead)
                {
                    value.Thread = _thread;
                    _thread.FirstBead = value;
                    oldBead.Thread = null;
                }

                // The replaced bead is detached from the ring.
                oldBead.PrevBead = null;
                oldBead.NextBead = null;
            }
        }

        public void Clear()
        {
            // Only the first bead's Thread and the thread's start are cleared.
            if (_thread.FirstBead != null)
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
                throw new Exception(string.Format(Localization.Strings.Beads1, item.GetType().Name,
                    typeof(ArticleThread)));
            // An empty thread makes the item the first bead and a ring of its own.
            ArticleBead first = _thread.FirstBead;
            if (first == null)
            {
                _thread.FirstBead = item;
                item.NextBead = item;
                item.PrevBead = item;
                item.Thread = _thread;
            }
            else
            {
                // The bead before first is the last one, so linking between them appends at the
                // end.
                ArticleBead prev = first.PrevBead;
                item.PrevBead = prev;
                item.NextBead = first;
                prev.NextBead = item;
                first.PrevBead = item;
            }
        }

        public void Insert(int index, ArticleBead item)
        {
            if (item == null)
                throw new ArgumentNullException();
            if (item.Thread != null)
                throw new Exception(string.Format(Localization.Strings.Beads1, item.GetType().Name,
                    typeof(ArticleThread)));
            ArticleBead first = _thread.FirstBead;
            if (first == null)
            {
                _thread.FirstBead = item;
                item.NextBead = item;
                item.PrevBead = item;
                item.Thread = _thread;
            }
            else
            {
                // If the walk runs out, index holds what is left after counting all beads: with 3
                // beads and index 3 it ends at 0 and the item is appended; with index 5 it ends at
                // 2 and is out of range.
                ArticleBead bead = Find(b => --index >= 0);
                if (bead == null)
                {
                    if (index != 0)
                        throw new ArgumentOutOfRangeException();
                    item.PrevBead = first.PrevBead;
                    item.NextBead = first;
                    first.PrevBead.NextBead = item;
                    first.PrevBead = item;
                }
                else
                {
                    item.NextBead = bead;
                    item.PrevBead = bead.PrevBead;
                    bead.PrevBead.NextBead = item;
                    bead.PrevBead = item;
                    // Inserting before the first bead makes the item the new start of the thread.
                    if (bead == first)
                    {
                        item.Thread = _thread;
                        _thread.FirstBead = item;
                        bead.Thread = null;
                    }
                }
            }
        }

        public bool Remove(ArticleBead item)
        {
            if (item.Thread != this._thread)
                return false;
            ArticleBead first = _thread.FirstBead;
            if (first == item)
            {
                // A bead linked to itself is the only one, so the thread becomes empty.
                if (item.NextBead == item)
                {
                    _thread.FirstBead = null;
                }
                else
                {
                    item.PrevBead.NextBead = item.NextBead;
                    item.NextBead.PrevBead = item.PrevBead;
                    // The next bead becomes the start and takes over the link to the thread.
                    _thread.FirstBead = item.NextBead;
                    item.NextBead.Thread = _thread;
                }

                item.Thread = null;
            }
            else
            {
                item.PrevBead.NextBead = item.NextBead;
                item.NextBead.PrevBead = item.PrevBead;
            }

            item.NextBead = null;
            item.PrevBead = null;
            return true;
        }

        public void RemoveAt(int index)
        {
            var item = this[index];
            Remove(item);
        }

        public bool Contains(ArticleBead item)
        {
            return item != null && item.Thread == this._thread;
        }

        public int IndexOf(ArticleBead item)
        {
            if (item == null)
                return -1;

            // res starts at -1 and rises once per visited bead, so a match on the first bead gives
            // 0; a walk with no match gives -1.
            int res = -1;
            if (Find(bead =>
            {
                res++;
                return bead != item;
            }) == null)
                return -1;
            return res;
        }

        #endregion

        #region ICollection<ArticleBead> members

        bool ICollection<ArticleBead>.IsReadOnly => false;

        private class ArticleBeadEnumerator : IEnumerator<ArticleBead>
        {
            ThreadArticleBeadCollection _coll;
            ArticleBead _current;

            public ArticleBeadEnumerator(ThreadArticleBeadCollection coll) { _coll = coll; }

            public ArticleBead Current => _current;

            object IEnumerator.Current => _current;

            public void Dispose() { }

            /// <summary>
            /// The first call yields FirstBead; later calls follow NextBead until the next bead
            /// would be the first one again. The first bead is read on each call, so a change to it
            /// during enumeration is seen.
            /// </summary>
            public bool MoveNext()
            {
                ArticleBead first = _coll._thread.FirstBead;
                if (_current == null)
                {
                    _current = first;
                    return _current != null;
                }

                if (_current.NextBead == first)
                    return false;
                _current = _current.NextBead;
                return true;
            }

            public void Reset()
            {
                // Clearing the current bead makes the next MoveNext start again from FirstBead.
                _current = null;
            }
        }

        IEnumerator<ArticleBead> IEnumerable<ArticleBead>.GetEnumerator()
        {
            return new ArticleBeadEnumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new ArticleBeadEnumerator(this);
        }

        #endregion
    }
}
