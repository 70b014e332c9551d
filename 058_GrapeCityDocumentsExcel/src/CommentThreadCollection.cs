/*
 * Lists, finds, adds and deletes threaded comments. An instance built from a worksheet indexes the
 * sheet's top-level threads from Groups. An instance built with a ThreadedCommentCollection wraps
 * that reply list in SheetThreadedCommentManager and indexes those replies instead. Adding,
 * finding and deleting always work on the sheet-level threads and shapes, whichever list the
 * instance indexes. Adding is refused where a note-style comment sits in the range.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    internal class CommentThreadCollection : ICommentsThreaded, IEnumerable
    {
        readonly INoteCollection _cc;
        readonly Worksheet2 _ss;

        public ICommentThreaded this[int Index]
        {
            get
            {
                // An out-of-range index returns null, and each valid read builds a new adapter.
                if (Index < 0 || Index >= _cc.Threads.Threads.Count)
                    return null;
                return new CommentThreadAdapter(_ss, _cc.Threads.Threads[Index]);
            }
        }
        public int Count
        {
            get
            {
                return _cc.Threads.Threads.Count;
            }
        }

        public CommentThreadCollection(Worksheet2 ss)
        {
            _ss = ss;
            _cc = ss.Core.Groups;
        }

        public CommentThreadCollection(Worksheet2 ss, ThreadedCommentCollection cc)
        {
            _ss = ss;
            // The wrapped collection here is a thread's reply list.
            _cc = new SheetThreadedCommentManager(cc);
        }

        /// <summary>
        /// commentsThreaded shares Drawings with other comments.
        /// In the case of delete, delete only commentsThreaded in the relevant array range
        /// </summary>
        public void DeleteAt(CellRange4 address)
        {
            // The loop walks backwards so that removing a shape does not shift the shapes still to
            // be visited.
            for (int n = _ss.Shapes.Count - 1; n >= 0; n--)
            {
                var shape = _ss.Shapes[n] as ThreadedCommentShape2;
                if (shape == null)
                    continue;
                ThreadedCommentShape s = shape.Core;
                // The thread's location must lie wholly inside address.
                if (address.Contains(s.ThreadedComment.Location))
                    s.Delete(true);
            }
        }

        public IEnumerator GetEnumerator()
        {
            int count = Count;
            for (int n = 0; n < count; n++)
                yield return this[n];
        }

        internal ICommentThreaded AddThread(CellRange4 a, string text, string authorId = null)
        {
            // Blank text returns null before any other check runs.
            if (string.IsNullOrEmpty(text.Trim()))
                return null;
            for (int i = 0; i< _ss.Comments.Count; i++)
            {
                CommentAdapter comment = ((CommentAdapter)_ss.Comments[i]);
                // A note-style comment inside a blocks the add, so a cell never holds both kinds
                // of comment.
                if (a.Contains(comment.Location))
                {
                    throw new System.InvalidOperationException(ResourceStrings.ExceptionCommentThreadedAlreadyExistWhenAdding2);
                }
            }
            ShapeBase sp = _ss.Core.Groups.Add(a, text, authorId);
            // A null result from Groups.Add is reported with the same exception.
            if (sp == null)
                throw new System.InvalidOperationException(ResourceStrings.ExceptionCommentThreadedAlreadyExistWhenAdding2);

            return new CommentThreadAdapter(_ss, (sp as ThreadedCommentShape).ThreadedComment as DrawingObject);
        }
        internal ICommentThreaded FindThread(CellRange4 address)
        {
            for (int i = 0; i < _ss.Core.Groups.Threads.Threads.Count; i++)
            {
                DrawingObject x = _ss.Core.Groups.Threads.Threads[i];
                // A match needs an exact location match, and the first match wins.
                if (x.Location.Equals(address))
                    return new CommentThreadAdapter(_ss, x);
            }
            return null;
        }

        internal void DeleteInRanges(IEnumerable<CellRange4> ranges)
        {
            foreach (var r in ranges)
            {
                for (int n = _ss.Shapes.Count - 1; n >= 0; n--)
                {
                    var shape = _ss.Shapes[n] as ThreadedCommentShape2;
                    if (shape == null)
                        continue;
                    var address = shape.Core.ThreadedComment.Location;
                    // The thread anchored exactly at the range's top-left single cell is kept. For
                    // a range starting at row 5, column 2, a thread at (5,2) stays and a thread at
                    // (6,3) is removed.
                    if (r.Contains(address) && (!address.Equals(new CellRange4(r.Row, r.Column, 1, 1))))
                        DeleteAt(address);
                }
            }
        }

        internal void DeleteRanges(IEnumerable<CellRange4> ranges)
        {
            foreach (var r in ranges)
            {
                // Unlike DeleteInRanges, this also removes the thread at each range's top-left
                // cell.
                DeleteAt(r);
            }
        }
    }
}
