/*
 * Models a cell comment that carries a thread of replies. A top-level comment is held by its
 * CommentStorage through the base class, while each reply sits in its parent's _replies list and
 * points back through _parent. AddReply builds a timestamped reply, picks an id that no comment in
 * the storage already uses, and links it through Reply. Edits, deletes, resolve changes and new
 * replies each call the UI manager's Invalidate with an action tuple for the comment's cell.
 * Import fills one comment from an XML element and returns its parent id so the caller can attach
 * replies, and CompareTo orders comments by date, then by id.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Runtime.CompilerServices;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Represents a threaded comment.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class ThreadedComment : CommentBase, IComparable<ThreadedComment>, ICommentsThreaded, ICommentThreaded
    {
        /// <summary>
        /// Identity of the comment; Find, CompareTo and the uniqueness checks against the storage
        /// all compare this value.
        /// </summary>
        internal Guid _id;
        /// <summary>
        /// Null for a top-level comment; set by Reply and cleared when a reply is deleted.
        /// </summary>
        internal ThreadedComment _parent;
        string _text;
        List<Mention> _mentions;
        /// <summary>
        /// Stays null until the first reply is linked, so readers such as Count and Find check for
        /// null first.
        /// </summary>
        internal List<ThreadedComment> _replies;
        /// <summary>
        /// Nullable; CompareTo sorts an undated comment before any dated one.
        /// </summary>
        internal DateTime? _dateTime;
        internal bool _resolved;

        private protected override CommentBase CreateInstance()
        {
            return new ThreadedComment();
        }

        internal override CommentBase Clone(Worksheet targetWorksheet)
        {
            // Id, text, resolved flag and date are copied, and the mentions list is assigned by
            // reference, so the clone and the source hold the same list.
            var clone = (ThreadedComment)base.Clone(targetWorksheet);
            clone._id = _id;
            clone._text = _text;
            if (_mentions != null)
                clone._mentions = _mentions;
            clone._resolved = _resolved;
            if (_replies != null)
            {
                // Replies are cloned one by one against the same target worksheet and re-parented
                // to the clone, so the copied thread links to the copy and not to the source.
                var replies = new List<ThreadedComment>();
                for (int i = 0, cnt = _replies.Count; i < cnt; i++)
                {
                    var reply = (ThreadedComment)_replies[i].Clone(targetWorksheet);
                    reply._parent = clone;
                    replies.Add(reply);
                }
                clone._replies = replies;
            }
            clone._dateTime = _dateTime;
            return clone;
        }

        /// <summary>
        /// Find the reply comment with the specified ID.
        /// </summary>
        /// <param name="id">An ID of reply commnet.</param>
        internal ThreadedComment Find(Guid id)
        {
            // Searches only the direct replies, in order, and returns the first match, or null
            // when there are no replies or none matches; deeper levels are not visited.
            var list = _replies;
            if (list != null)
            {
                for (int i = list.Count, j = 0; j < i; j++)
                {
                    var cmt = list[j];
                    if (cmt._id.Equals(id)) return cmt;
                }
            }
            return null;
        }

        /// <summary>
        /// Delete the current comment.
        /// </summary>
        public override void Delete()
        {
            // Storage, worksheet and cell are captured first, because unlinking below clears
            // _commentStorage and the Invalidate call at the end still needs them.
            var cmtStorage = _commentStorage;
            int row = Row, col = Column;
            var ws = cmtStorage?._worksheet;
            var uiMgr = ws?._workbookSet?._uiManager;
            if (cmtStorage != null && ws != null)
            {
                // The workbook is notified before anything is removed, while the comment is still
                // attached.
                ws.Workbook?.OnBeforeTheadedCommentChanged(cmtStorage._worksheet, this);
            }
            // A reply is unlinked from its parent's list and redrawn at the parent's cell; a
            // top-level comment is removed by the base class instead.
            if (_parent != null)
            {
                row = _parent.Row;
                col = _parent.Column;
                _parent._replies.Remove(this);
                _parent = null;
                _commentStorage = null;
            }
            else
                base.Delete();

            if (uiMgr != null)
            {
                uiMgr.Invalidate(ws, row, col, row, col, ActionCategory.ThreadedComment, new Tuple<ThreadedCommandAction, ICommentThreaded>(ThreadedCommandAction.Delete, this));
            }
        }

        /// <summary>
        /// Indicates whether the threaded comment is marked as resolved.
        /// </summary>
        bool ICommentThreaded.Resolved
        {
            get { return _resolved; }
            set
            {
                // The setter reaches the UI manager through _commentStorage with no null check, so
                // it expects the comment to be attached to a storage.
                _resolved = value;
                
                _commentStorage._worksheet._workbookSet._uiManager?.Invalidate(
                    _commentStorage._worksheet, Row, Column, Row, Column, 
                    ActionCategory.ThreadedComment, new Tuple<ThreadedCommandAction, ICommentThreaded>(ThreadedCommandAction.Resolved, this));
            }
        }

        /// <summary>
        /// Gets the date on which the threaded comment was created.
        /// </summary>
        public override DateTime? Date => _dateTime;

        internal override string GetText()
        {
            return _text;
        }
        /// <summary>
        /// Gets the parent comment.
        /// </summary>
        public override ICommentThreaded Parent => _parent;
        /// <summary>
        /// Gets a ICommentsThreaded object that those representing this comment replies.
        /// </summary>
        public override ICommentsThreaded Replies => this;
        /// <summary>
        /// Gets the number of the threaded comment replies.
        /// </summary>
        public int Count
        {
            get
            {
                // A comment with no reply list reports zero.
                if (_replies == null)
                    return 0;
                return _replies.Count;
            }
        }
        /// <summary>
        /// Gets the threaded comment reply at the specified index.
        /// </summary>
        ICommentThreaded ICommentsThreaded.this[int index] => _replies[index];

        /// <summary>
        /// Only meaningful for a reply; it uses a linear IndexOf on the parent's list.
        /// </summary>
        int ReplyIndex => _parent._replies.IndexOf(this);

        /// <summary>
        ///  Gets the threaded comment after the current threaded comment.
        /// </summary>
        public override ICommentThreaded Next
        {
            get
            {
                // A top-level comment defers to the base class; a reply returns its next sibling,
                // or null at the end, so for replies [A, B, C] B gives C and C gives null.
                if (_parent == null)
                    return base.Next;
                int index = ReplyIndex + 1;
                if (index < _parent._replies.Count)
                    return _parent._replies[index];
                return null;
            }
        }
        /// <summary>
        ///  Gets the threaded comment before the current threaded comment.
        /// </summary>
        public override ICommentThreaded Previous
        {
            get
            {
                // Mirrors Next: for replies [A, B, C] B gives A and A gives null.
                if (_parent == null)
                    return base.Previous;
                int index = ReplyIndex;
                if (index > 0)
                    return _parent._replies[index - 1];
                return null;
            }
        }

        /// <summary>
        /// When newGuid is false the id is left as Guid.Empty and the caller must assign one; the
        /// date defaults to the current local time.
        /// </summary>
        internal static ThreadedComment CreateThreadedComment(string text, CommentStorage commentStorage, bool newGuid = true, DateTime? dateTime = null)
        {
            var threadedComment = new ThreadedComment();
            if (newGuid)
                threadedComment._id = Guid.NewGuid();
            threadedComment._text = text;
            threadedComment._dateTime = dateTime ?? DateTime.Now;
            threadedComment.FetchUserName(commentStorage);
            return threadedComment;
        }

        /// <summary>
        /// Add a new threaded comment reply to the collection with the specified text.
        /// </summary>
        /// <param name="text">The comment text.</param>
        public override ICommentThreaded AddReply(string text)
        {
            CommentStorage commentStorage = _commentStorage;
            var replies = _replies;
            // With no replies lastIndex is -1, and the short-circuit in the next test keeps
            // replies[lastIndex] from being read.
            var lastIndex = Count - 1;

            var now = DateTime.Now;
            // keepIndex is true only when the last reply's date is strictly earlier than now; an
            // equal or later date, or a null one (the lifted comparison gives false), takes the
            // else branch.
            var keepIndex = lastIndex == -1 || replies[lastIndex]._dateTime < now;
            var reply = CreateThreadedComment(text, _commentStorage, keepIndex, now);
            if (keepIndex)
            {
                ThreadedComment existing;
                // A random id is re-rolled until no comment in the storage already uses it.
                while (commentStorage.TryGetThreadedComment(reply._id, out existing))
                {
                    reply._id = Guid.NewGuid();
                }
            }
            else
            {
                // When dates tie, CompareTo falls back to the id, so here the id is derived from
                // the last reply's id and not drawn at random.
                ReGenerateGuid(reply, commentStorage, replies[lastIndex]._id);
            }
            // Without keepOrder the reply is appended after the existing replies.
            reply.Reply(this);

            _commentStorage._worksheet._workbookSet._uiManager?.Invalidate(_commentStorage._worksheet, Row, Column, Row, Column, ActionCategory.ThreadedComment, new Tuple<ThreadedCommandAction, ICommentThreaded>(ThreadedCommandAction.Add, reply));
            return reply;
        }

        /// <summary>
        /// Returns or sets text of threaded comment.
        /// </summary>
        public override string Text(string text, int start, bool? overwrite)
        {
            // When text or overwrite is given, a negative start is clamped to 0; with both null
            // and a negative start nothing changes and the current text is returned, which serves
            // as the getter.
            if (text != null || overwrite != null)
            {
                if (start < 0) start = 0;
            }
            if (start >= 0)
            {
                // A reply is redrawn at its parent's cell, so row and column are taken from the
                // parent when there is one.
                int row = Row, col = Column;
                if (Parent != null)
                {
                    var cmt = Parent as ThreadedComment;
                    if (cmt != null)
                    {
                        row = cmt.Row;
                        col = cmt.Column;
                    }
                }
                if (overwrite != null && !overwrite.Value)
                {
                    // With overwrite false the text is inserted at start, so "abc" with "X" at 1
                    // becomes "aXbc".
                    _text = _text.Insert(start, text);
                    
                    _commentStorage?._worksheet._workbookSet._uiManager?.Invalidate(_commentStorage._worksheet, row, col, row, col, ActionCategory.ThreadedComment, new Tuple<ThreadedCommandAction, ICommentThreaded>(ThreadedCommandAction.Edit, this));

                    return _text;
                }
                else
                {
                    // Otherwise the length passed runs from start to the end of the current text,
                    // so for "abcdef" and start 2 it is 4; for null text it is 0.
                    _text = RichText.Overwrite(_text, start, _text == null ? 0 : _text.Length - start, text);
                    
                    _commentStorage?._worksheet._workbookSet._uiManager?.Invalidate(_commentStorage._worksheet, row, col, row, col, ActionCategory.ThreadedComment, new Tuple<ThreadedCommandAction, ICommentThreaded>(ThreadedCommandAction.Edit, this));
                    return _text;
                }
            }
            return _text;
        }

        internal void Reply(ThreadedComment parentCmt, bool keepOrder = false)
        {
            // find where to insert
            var replies = parentCmt._replies;
            if (replies == null)
            {
                // The reply list is created on first use.
                parentCmt._replies = replies = new List<ThreadedComment>();
            }
            int index;
            if (keepOrder)
            {
                // Sorted insertion relies on CompareTo; a negative result is the complement of the
                // insertion point, so with replies dated [t1, t3] a reply dated t2 gets ~1 and is
                // inserted at index 1.
                index = replies.BinarySearch(this);
                if (index < 0)
                    index = ~index;
            }
            else
                index = replies.Count;
            replies.Insert(index, this);

            _parent = parentCmt;
            // A reply shares its parent's storage, which later id checks and Invalidate calls go
            // through.
            _commentStorage = parentCmt._commentStorage;
        }

        internal void ReGenerateGuid(
            ThreadedComment threadedComment,
            CommentStorage commentStorage, 
            Guid previous)
        {
            // Takes the two bytes at offset 6 of the previous id as a ushort counter, so a
            // previous value of 5 makes the first candidate store 6 there, low byte at 6 and high
            // byte at 7.
            byte[] buffer = previous.ToByteArray();
            ushort value = BitConverter.ToUInt16(buffer, 6);
            bool note = false;
            Guid guid;
            ThreadedComment cmtFind;
            do
            {
                // Once the counter reaches 0xFFFF it cannot be raised, so a random id is used
                // instead, and on the first such round only the date is moved 10 ms later, or set
                // to now if it was null.
                if (value == 0xFFFF)
                {
                    if (!note)
                    {
                        threadedComment._dateTime = threadedComment._dateTime == null ? DateTime.Now : threadedComment._dateTime.Value.AddMilliseconds(10);
                        note = true;
                    }
                    guid = Guid.NewGuid();
                }
                else
                {
                    buffer[6] = (byte)++value;
                    buffer[7] = (byte)(value >> 8);
                    guid = new Guid(buffer);
                }
            } while (commentStorage.TryGetThreadedComment(guid, out cmtFind));
            threadedComment._id = guid;
        }

        internal Guid Import(XmlReader reader, IO.OpenXml.ImportContext context, out int row, out int column)
        {
            var parentId = Guid.Empty;
            // IsEmptyElement must be read while the reader is still on the element, because moving
            // onto attributes changes what it reports.
            bool isEmpty = reader.IsEmptyElement;
            // Row and column stay -1 when there is no ref attribute or it does not parse as an A1
            // reference.
            row = column = -1;
            if (reader.MoveToFirstAttribute())
            {
                RangeReference r = new RangeReference();
                do
                {
                    switch (reader.LocalName)
                    {
                        case "personId":
                            // Ids use the braced "B" format, and Guid.ParseExact throws on any
                            // other form; the author is looked up among the workbook's authors by
                            // that id.
                            _author = context.Workbook.Authors.Get(Guid.ParseExact(reader.Value, "B"));
                            break;
                        case "id":
                            _id = Guid.ParseExact(reader.Value, "B");
                            break;
                        case "parentId":
                            parentId = Guid.ParseExact(reader.Value, "B");
                            break;
                        case "done":
                            _resolved = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case "dT":
                            // The timestamp is read as UTC and stored in local time, matching the
                            // DateTime.Now values used for new replies.
                            _dateTime = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Utc).ToLocalTime();
                            break;
                        case "ref":
                            if (GrapeCity.CalcEngine.FormulaEngine.TryParseA1ReferenceInternal(reader.Value, 0, 0, ref r))
                            {
                                row = r.Row;
                                column = r.Column;
                            }
                            break;
                        default:
                            // ignore attribute
                            break;
                    }
                }
                while (reader.MoveToNextAttribute());
            }
            if (!isEmpty)
            {
                bool done = false;
                // Reading stops at the first end tag, which is this element's own end, because
                // every child element is consumed whole by the helpers below.
                while (!done && reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.EndElement:
                            done = true;
                            break;
                        case XmlNodeType.Element:
                            switch (reader.LocalName)
                            {
                                case "text":
                                    _text = OpenXmlHelper.ReadContentText(reader);
                                    break;
                                case "mentions":
                                    if (!reader.IsEmptyElement)
                                    {
                                        var mentions = new List<Mention>();
                                        bool endOfMentions = false;
                                        while (!endOfMentions && reader.Read())
                                        {
                                            switch (reader.NodeType)
                                            {
                                                case XmlNodeType.Element:
                                                    if (reader.LocalName == "mention")
                                                    {
                                                        Mention mention = new Mention();
                                                        mention.Import(reader);
                                                        mentions.Add(mention);
                                                    }
                                                    else
                                                        OpenXmlHelper.IgnoreReadingElement(reader);
                                                    break;
                                                case XmlNodeType.EndElement:
                                                    endOfMentions = true;
                                                    break;
                                            }
                                        }
                                        // Mentions are kept only when at least one mention element
                                        // was read, so an empty block leaves _mentions unchanged.
                                        if (mentions.Count > 0)
                                            _mentions = mentions;
                                    }
                                    break;
                                default:
                                    OpenXmlHelper.IgnoreReadingElement(reader);
                                    break;
                            }
                            break;
                    }
                }
            }
            // Guid.Empty is returned when no parentId attribute was present, which marks a
            // top-level comment.
            return parentId;
        }

        /// <summary>
        /// Compares two threaded comments.
        /// </summary>
        /// <param name="other">The other one threaded comments.</param>
        public int CompareTo(ThreadedComment other)
        {
            // A dated comment sorts after an undated one; two dated comments compare by date, and
            // equal dates or two null dates fall through to the id comparison.
            if (_dateTime != null)
            {
                if (other._dateTime != null)
                {
                    int result = _dateTime.Value.CompareTo(other._dateTime.Value);
                    if (result != 0)
                        return result;
                }
                else
                    return 1;
            }
            else if (other._dateTime != null)
                return -1;
            return _id.CompareTo(other._id);
        }

        /// <summary>
        /// Whether the comment is a regular comment.
        /// </summary>
        /// <returns>False here, because object is a threaded comment.</returns>
        public override bool IsLegacyComment()
        {
            return false;
        }
    }
}
