using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a comment.
    /// </summary>
    public class Comment : ContentRange, IBrowsable<Comment>
    {
        /// <summary>
        /// Created lazily by EnsureReplies; null means no reply has been added or linked yet.
        /// </summary>
        List<Comment> _replies;
        CommentReference _reference;
        ReadOnlyCollection<Comment> _replyCollection;
        readonly long _id;
        string _author;
        DateTime _date;
        string _initials;
        /// <summary>
        /// The comment's own text lives in a separate comment-type body, distinct from the parent
        /// body where the comment is anchored.
        /// </summary>
        readonly Body _body;
        bool _done = false;
        Comment _ancestor = null;
        DisplacedByCustomXml _startHorizontallyDisplacedByCustomXml = DisplacedByCustomXml.None, _endHorizontallyDisplacedByCustomXml = DisplacedByCustomXml.None;


        /// <summary>
        /// The id is fixed for the life of the object and is the key used in the document's comment
        /// registry.
        /// </summary>
        internal Comment(Body body, long id) : base(body)
        {
            _id = id;
            _body = new Body(body.Document, BodyType.Comment);
        }

        /// <summary>
        /// Gets the previous <see cref="Comment"/> in the document.
        /// </summary>
        public Comment Previous
        {
            get
            {
                // Navigation goes by comment references in document order, so it needs a
                // Reference; a comment without one cannot navigate.
                return ParentBody.findPreviousContentByDoubleLinkedList<CommentReference>(Reference.Start)?.Comment;
            }
        }

        /// <summary>
        /// Gets the next <see cref="Comment"/> in the document.
        /// </summary>
        public Comment Next
        {
            get
            {
                return ParentBody.findNextContentByDoubleLinkedList<CommentReference>(Reference.Start)?.Comment;
            }
        }

        /// <summary>
        /// Returns the ID of this comment.
        /// </summary>
        public long ID => _id;

        /// <summary>
        /// The author of this comment.
        /// </summary>
        public string Author
        {
            get { return _author; }
            set { _author = value; }
        }

        /// <summary>
        /// The date of this comment.
        /// </summary>
        public DateTime Date
        {
            get { return _date; }
            set { _date = value; }
        }

        /// <summary>
        /// The author initials of this comment.
        /// </summary>
        public string Initials
        {
            get { return _initials; }
            set { _initials = value; }
        }

        /// <summary>
        /// Gets the <see cref="Body"/> of this comment.
        /// </summary>
        public Body Body => _body;

        /// <summary>
        /// Returns the <see cref="CommentReference"/> of this comment.
        /// </summary>
        public CommentReference Reference
        {
            get { return _reference; }
            internal set { _reference = value; }
        }

        /// <summary>
        /// Gets or sets whether this comment is in the resolved status.
        /// </summary>
        public bool Done
        {
            get { return _done; }
            set { _done = value; }
        }

        /// <summary>
        /// Returns the parent (ancestor) <see cref="Comment"/> of this comment.
        /// </summary>
        public Comment Ancestor
        {
            get { return _ancestor; }
            internal set { _ancestor = value; }
        }

        /// <summary>
        /// Returns the collection of <see cref="Comment"/> that replied to this comment.
        /// </summary>
        public IReadOnlyList<Comment> Replies
        {
            get
            {
                EnsureReplies();
                return this._replyCollection;
            }
        }

        /// <summary>
		/// Adds a reply to this comment, to the end (after all the <see cref="Replies"/>) of the replies. 
		/// The new reply is added as the last valid Document item in the parent thread of comments
		/// (i.e. one of all the comments that are marked as replies to this Comment using the comment resolution 
        /// that occurs via extended comments part).
		/// This means that the new comment is inserted after the last such comment in the thread and before 
        /// any Comments that are not marked as replies to the last comment from that reply thread 
        /// (this Comment if no <see cref="Replies"/> exist).
		/// </summary>
		/// <param name="text">The text to add.</param>
		/// <param name="author">The author of the reply to be added.</param>
		/// <returns>A <see cref="Comment"/> value that represents the added reply comment.</returns>
		public Comment Reply(string text, string author)
        {
            return Reply(text, author, DateTime.Now, null);
        }

        /// <summary>
		/// Adds a reply to this comment, to the end (after all the <see cref="Replies"/>) of the replies. 
        /// For more details see <see cref="Reply(string,string)"/>
		/// </summary>
		/// <param name="text">The text to add.</param>
		/// <param name="author">The author of the reply to be added.</param>
        /// <param name="date">The date of the reply to be added.</param>
		/// <returns>A <see cref="Comment"/> value that represents the added reply comment.</returns>
        public Comment Reply(string text, string author, DateTime date)
        {
            return Reply(text, author, date, null);
        }

        /// <summary>
		/// Adds a reply to this comment, to the end (after all the <see cref="Replies"/>) of the replies. 
        /// For more details see <see cref="Reply(string,string)"/>
		/// </summary>
		/// <param name="text">The text to add.</param>
		/// <param name="author">The author of the reply to be added.</param>
        /// <param name="date">The date of the reply to be added.</param>
        /// <param name="initials">The initials of the reply to be added.</param>
		/// <returns>A <see cref="Comment"/> value that represents the added reply comment.</returns>
        public Comment Reply(string text, string author, DateTime date, string initials)
        {
            // Replies are anchored after the last reply of the thread so that replies stay in
            // order; with no replies the anchor is this comment.
            var replies = EnsureReplies();
            var lastReplyInThread = _replies.Count == 0 ? this : _replies[_replies.Count - 1];
            // Finds the first content object after the start mark of the last thread item, bounded
            // by its end mark.
            var lastInLastThread = ParentBody.findNextContentByDoubleLinkedList<ContentObject>(lastReplyInThread.Start.End, lastReplyInThread.End.Start);
            // The reply covers from that object to the end of the run holding the last item's
            // reference, and is inserted as a whole-range comment.
            using (var pr = new PersistentRange(ParentBody, lastInLastThread.Start, lastReplyInThread.Reference.ParentContent.End))
            {
                var reply = pr.Comments.Insert(text, author, date, initials, RangeLocation.Whole);
                // Ancestor is set and the reply appended only after a successful insert, so a
                // failed insert leaves the thread unchanged.
                reply.Ancestor = this;
                replies.Add(reply);
                return reply;
            }
        }

        /// <summary>
        /// With a reference, deleting the run that holds it removes the whole comment through the
        /// reference; otherwise the comment is removed directly.
        /// </summary>
        public override void Delete()
        {
            if (Reference != null)
            {
                Reference.ParentContent.Delete();
                return;
            }
            Remove(true);
        }

		/// <summary>
		/// Deletes this <see cref="Comment"/>, and optionally its <see cref="Replies"/> (recursively).
		/// </summary>
		public void Delete(bool includeReplies)
		{
			if (includeReplies && _replies != null)
			{
                // Iterates backwards because each deleted reply removes itself from this list.
                for (int i = _replies.Count - 1; i >= 0; i--)
                {
                    _replies[i].Delete(true);
                }
			}
			Delete();
		}

        public DisplacedByCustomXml StartDisplacedByCustomXml
        {
            get { return _startHorizontallyDisplacedByCustomXml; }
            set { _startHorizontallyDisplacedByCustomXml = value; }
        }
        public DisplacedByCustomXml EndDisplacedByCustomXml
        {
            get { return _endHorizontallyDisplacedByCustomXml; }
            set { _endHorizontallyDisplacedByCustomXml = value; }
        }
    
        internal override ContentMark CreateStartMark(Body body)
        {
            return new CommentStart(body, this);
        }

        internal override ContentMark CreateEndMark(Body body)
        {
            return new CommentEnd(body, this);
        }

        internal override void Insert(ContentObject comparison, InsertLocation location)
        {
            // Registers the comment under its id after every insert so id lookups find it.
            base.Insert(comparison, location);
            ClearState();
        }

        internal override void Insert(Section comparison, InsertLocation location)
        {
            base.Insert(comparison, location);
            ClearState();
        }

        /// <summary>
        /// The reference is unlinked before removal so that its own Remove does not call back into
        /// this comment again.
        /// </summary>
        internal override void Remove(bool throws)
        {
            if (Reference != null)
            {
                Reference.Comment = null;
                Reference.Remove(true);
            }
            base.Remove(throws);
            if (_replies != null)
            {
                // Orphaned replies keep their content but lose their Ancestor link.
                foreach (var reply in _replies)
                {
                    reply.Ancestor = null;
                }
            }
            // Drops this comment from its parent's reply list so the parent's Replies stays
            // accurate.
            if (Ancestor?._replies != null)
            {
                Ancestor._replies.Remove(this);
            }
            ResetState();
        }

        /// <summary>
        /// The clone gets a newly generated id from the target document rather than this comment's
        /// id, and has no reference, replies or ancestor.
        /// </summary>
        internal Comment CloneTo(Body toBody, FormattingCopyStrategy copyStrategy)
        {
            var comment = new Comment(toBody, toBody.Document.CommentStore.GenerateCommentID());
            comment.Author = Author;
            comment.Date = Date;
            comment.Initials = Initials;
            comment.Done = Done;
            CopyService cs = new CopyService(copyStrategy);
            using (var cPersistentRange = Body.GetPersistentRange(Body.Start, Body.End))
            {
                cs.CopyTo(cPersistentRange, comment.Body, InsertLocation.End);
            }
            return comment;
        }

        internal List<Comment> EnsureReplies()
        {
            if (_replies == null)
            {
                _replies = new List<Comment>();
                _replyCollection = new ReadOnlyCollection<Comment>(_replies);
            }
            return _replies;
        }

        internal bool Inserted { get; set; } = false;

        internal override void ClearState()
        {
            // Adding or replacing by id; a second comment with the same id replaces the first
            // entry.
            Document.CommentStore.Comments[this.ID] = this;
        }

        internal override void ResetState()
        {
            if (Document.CommentStore.Comments.ContainsKey(this.ID))
            {
                Document.CommentStore.Comments.Remove(this.ID);
            }
        }

        /// <summary>
        /// Returns a string that represents the current <see cref="Comment"/>.
        /// </summary>
        /// <returns>A string that represents the current <see cref="Comment"/>.</returns>
        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "{0}: {1}: {2}", this.GetType().Name, this.Label, _id);
        }
    }
}
