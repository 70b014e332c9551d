/*
 * Wraps one threaded comment record (DrawingObject), which is either a top-level thread or a
 * reply. A null Tag marks a top-level thread, while a reply's Tag holds its parent's Id, and the
 * parent is looked up in the sheet's thread list from Groups. A thread's replies are kept in its
 * Format collection and share its location. Once a thread is resolved, editing its text or a
 * reply's text, adding replies and deleting replies all throw. Authors are workbook cache entries
 * found by display name. Deleting a thread also removes the cache entry named by the thread's Name
 * when no remaining thread or reply on any worksheet uses that name.
 */
using System;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    internal class CommentThreadAdapter : ICommentThreaded, IPivotNote
    {
        readonly Worksheet2 _ss;
        readonly INoteCollection _cc;
        private readonly DrawingObject _x;

        public CommentThreadAdapter(Worksheet2 ss, DrawingObject x)
        {
            _ss = ss;
            _cc = ss.Core.Groups;
            _x = x;
        }
        
        public bool IsResolved
        {
            get
            {
                // The resolved state is stored in IsEnabled. For a reply, the checks elsewhere use
                // the parent's flag instead of this one.
                return _x.IsEnabled;
            }
            set
            {
                _x.IsEnabled = value;
            }
        }
        public string Text
        {
            get
            {
                return _x.Text;
            }
            set
            {
                // A top-level thread checks its own flag, and a reply checks its parent's flag.
                if ((_x.Tag == null && IsResolved) ||
                    (_x.Tag != null && this.Parent.IsResolved))
                    throw new System.InvalidOperationException(ResourceStrings.ExceptionCommentThreadedModifyWhenResolved2);
                _x.Text = value;
            }
        }
        public ICommentsThreaded Replies
        {
            get
            {
                // A reply has no replies of its own, so this returns null.
                if (_x.Tag != null)
                    return null;
                // Each read wraps the thread's Format reply list in a new collection.
                var r = _x.Format;
                return new CommentThreadCollection(_ss, r);
            }
        }
        public IAuthor Author
        {
            get
            {
                // The author is looked up in the workbook cache by display name, and each read
                // builds a new adapter.
                string d = _x.DisplayName;
                return new AuthorAdapter(((WorkbookDocument)_ss.Book.WorkbookModel).Cache.FindEntry(d));
            }
        }
        public DateTime Date
        {
            get
            {
                return _x.CreatedTime;
            }
        }
        public ICommentThreaded Parent
        {
            get
            {
                string parentId = _x.Tag;
                if (parentId == null)
                    return null;
                else
                    return new CommentThreadAdapter(_ss, _cc.Threads.FindById(parentId));
            }
        }
        public IShape Shape
        {
            get
            {
                return ((ShapeCollection3)_ss.Shapes).GetLinkedShapeAt(_x.Location.Row, _x.Location.Column);
            }
        }

        public CellRange4 Location
        {
            get
            {
                return _x.Location;
            }
        }
        public INoteCollection ThreadStore
        {
            get
            {
                return _cc;
            }
        }

        public ICommentThreaded AddReply(string text, string authorId = null)
        {
            if ((_x.Tag == null && IsResolved) ||
                (_x.Tag != null) && this.Parent.IsResolved)
                throw new System.InvalidOperationException(ResourceStrings.ExceptionCommentThreadedModifyWhenResolved2);
            // Whitespace-only or empty text adds nothing and returns null.
            if (string.IsNullOrEmpty(text.Trim()))
                return null;

            // The author entry comes from the workbook cache, and its Id is stored on the new
            // reply.
            NamedEntry a = ((Worksheet3)_ss.Core).Workbook2.Cache.AddEntry(authorId);

            DrawingObject b;

            // A reply to a reply goes into the same owner list with the same parent Tag, so
            // replies stay one level deep under the top-level thread.
            if (_x.Tag != null)
            {
                b = new DrawingObject(text, _x.Location, _x.Owner, a.Id);
                b.Tag = _x.Tag;
                _x.Owner.Add(b);
            }
            else
            {
                // A reply to a top-level thread goes into its Format list, with Tag set to the
                // thread's Id.
                b = new DrawingObject(text, _x.Location, _x.Format, a.Id);
                b.Tag = _x.Id;
                _x.Format.Add(b);
            }

            return new CommentThreadAdapter(_ss, b);
        }

        public void Delete()
        {
            // Only replies are checked here; a resolved top-level thread can still be deleted.
            if ((_x.Tag != null && this.Parent.IsResolved))
                throw new System.InvalidOperationException(ResourceStrings.ExceptionCommentThreadedModifyWhenResolved2);
            
            if (_x.Tag != null)
            {
                // A reply is only removed from its owner list.
                _x.RemoveFromOwner();
            }
            else
            {
                ((CommentThreadCollection)_ss.CommentsThreaded).DeleteAt(_x.Address);
                // This runs after the thread's shapes are deleted, and a thread or reply still
                // present with this Name stops the cache entry from being removed.
                RemoveCommentId(_x.Name);
            }
        }

        public ICommentThreaded Next()
        {
            // A top-level thread moves among the sheet's threads, and a reply moves among its
            // siblings in the owner list. Both return null at either end.
            if (_x.Tag == null)
            {
                int idx = this.ThreadStore.Threads.Threads.IndexOf(_x);
                if (idx >= _cc.Threads.Threads.Count - 1)
                    return null;
                return new CommentThreadAdapter(_ss, _cc.Threads.Threads[idx + 1]);
            }
            else
            {
                int idx = _x.Owner.Threads.IndexOf(_x);
                if (idx >= _x.Owner.Threads.Count - 1)
                    return null;
                return new CommentThreadAdapter(_ss, _x.Owner.Threads[idx + 1]);
            }
        }

        public ICommentThreaded Previous()
        {
            if (_x.Tag == null)
            {
                int idx = this.ThreadStore.Threads.Threads.IndexOf(_x);
                if (idx <= 0)
                    return null;
                return new CommentThreadAdapter(_ss, _cc.Threads.Threads[idx - 1]);
            }
            else
            {
                int idx = _x.Owner.Threads.IndexOf(_x);
                if (idx <= 0)
                    return null;
                return new CommentThreadAdapter(_ss, _x.Owner.Threads[idx - 1]);
            }
        }

        public string ToJson()
        {
            JsonStreamWriter2 writer = JsonWriterFactory.CreateString();
            RangeMap<double> first = new RangeMap<double>();
            RangeMap<double> second = new RangeMap<double>();
            StyleWriter.ApplyChartSizes(_ss.Core as Worksheet3, first, second);
            ThreadedCommentWriter.WriteThreadedCommentShape((Shape as ThreadedCommentShape2).Core, writer, second, first, Shape.ZOrderPosition);
            return writer.ToString();
        }

        public void RemoveCommentId(string id)
        {
            // Every worksheet's threads and their replies are scanned. The first match on id
            // returns without touching the cache; only when nothing matches is the entry deleted.
            for (int n = 0; n < _ss.Book.WorkbookModel.Worksheets.Count; n++)
            {
                foreach (DrawingObject thread in ((Worksheet3)_ss.Book.WorkbookModel.Worksheets[n]).Groups.Threads.Threads)
                {
                    if (thread.Name.Equals(id))
                        return;
                    foreach (DrawingObject reply in thread.Format.Threads)
                    {
                        if (reply.Name.Equals(id))
                            return;
                    }
                }
            }
            ((WorkbookDocument)_ss.Book.WorkbookModel).Cache.DeleteByName(id);
        }
    }
}
