/*
 * Lists, finds, adds and deletes note-style comments on one worksheet. The comments live in the
 * sheet's Pictures store, while deletion goes through the sheet's Shapes and matches each comment
 * shape by its note bounds. Each lookup returns a new CommentAdapter. Adding is refused where a
 * threaded comment already sits in the range.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    internal class CommentCollection : IComments, IEnumerable
    {
        readonly ICommentCollection _cc;
        readonly Worksheet2 _ss;

        public int Count
        {
            get
            {
                return _cc.Comments.Comments.Count;
            }
        }
        public IComment this[int index]
        {
            get
            {
                // An out-of-range index returns null instead of throwing.
                if (index < 0 || index >= _cc.Comments.Comments.Count)
                    return null;
                // The lookup goes by range through FindComment, so if two notes share a range,
                // both indexes return the first of them.
                return FindComment(_cc.Comments.Comments[index].Range);
            }
        }

        public CommentCollection(Worksheet2 ss)
        {
            _cc = ss.Core.Pictures;
            _ss = ss;
        }

        /// <summary>
        /// Comments shares Drawings with other comments.
        /// In the case of delete, delete only comments in the relevant array range
        /// </summary>
        public void DeleteAt(CellRange4 address)
        {
            // The loop walks backwards so that removing a shape does not shift the shapes still to
            // be visited.
            for (int n = _ss.Shapes.Count - 1; n >= 0; n--)
            {
                var shape = _ss.Shapes[n] as CommentShape2;
                if (shape == null)
                    continue;
                CommentShape s = shape.Core;
                // The note's whole bounds must lie inside address; a note that only partly
                // overlaps is kept.
                if (address.Contains(s.Note.Bounds))
                    s.Delete(true);
            }
        }

        public IEnumerator GetEnumerator()
        {
            // Count is read once, so the loop visits the comments that existed when enumeration
            // started.
            int count = Count;
            for (int n = 0; n < count; n++)
                yield return this[n];
        }

        internal IComment AddComment(CellRange4 a, string text)
        {
            // A threaded comment located inside a blocks the add, so a cell never holds both kinds
            // of comment.
            for (int i = 0; i < _ss.CommentsThreaded.Count; i++)
            {
                var tcomment = ((CommentThreadAdapter)_ss.CommentsThreaded[i]);
                if (a.Contains(tcomment.Location))
                    throw new System.ArgumentException(ResourceStrings.ExceptionCommentAddFail2);
            }
            ShapeBase sp = _ss.Core.Pictures.Add(a, text, null);
            // A null result means the store refused the add, and it is reported with the same
            // exception.
            if (sp == null)
                throw new System.ArgumentException(ResourceStrings.ExceptionCommentAddFail2);

            return new CommentAdapter(_ss, (sp as CommentShape).Note as Comment2);
        } 

        internal IComment FindComment(CellRange4 a)
        {
            for (int i = 0; i < _ss.Core.Pictures.Comments.Comments.Count; i++)
            {
                Comment2 x = _ss.Core.Pictures.Comments.Comments[i];
                // A match needs an exact range match, and the first match wins.
                if (x.Range.Equals(a))
                    return new CommentAdapter(_ss, x);
            }
            return null;
        }

        internal void DeleteInRanges(IEnumerable<CellRange4> ranges)
        {
            foreach (var r in ranges)
            {
                for (int n = _ss.Shapes.Count - 1; n >= 0; n--)
                {
                    var shape = _ss.Shapes[n] as CommentShape2;
                    if (shape == null)
                        continue;
                    var address = shape.Core.Note.Bounds;
                    // For each range, comments inside it are removed except one anchored exactly
                    // at the range's top-left single cell. For example, for a range starting at
                    // row 2, column 1, a note at (2,1) is kept and a note at (3,2) is removed.
                    if (r.Contains(address) && (!address.Equals(new CellRange4(r.Row, r.Column, 1, 1))))
                        DeleteAt(address);
                }
            }
        }

        internal void DeleteRanges(IEnumerable<CellRange4> ranges)
        {
            foreach (var r in ranges)
            {
                // Unlike DeleteInRanges, this also removes the comment at each range's top-left
                // cell.
                DeleteAt(r);
            }
        }
    }
}
