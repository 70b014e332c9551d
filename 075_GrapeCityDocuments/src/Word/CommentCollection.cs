using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Represents the collection of <see cref="Comment"/>.
	/// </summary>
	public class CommentCollection : ContentRangeCollection<Comment>
	{
        internal CommentCollection(RangeBase range) : base(range) { }

		/// <summary>
		/// Returns a <see cref="Comment"/> by ID.
		/// </summary>
		/// <param name="id">The ID of the comment.</param>
		/// <returns>A <see cref="Comment"/> that matches the specified ID.</returns>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">Thrown if a <see cref="Comment"/> with the specified ID is not found.</exception>
		public Comment GetByID(long id)
        {
            // Throws KeyNotFoundException when the id is not registered in the document.
            var ret = Range.Document.CommentStore.Comments[id];
            // The registry is document-wide, so the comment is also checked to belong to this
            // collection's range.
            foreach (var comment in this)
            {
                if (comment.ID == ret.ID)
                {
                    return ret;
                }
            }
            throw new KeyNotFoundException();
        }

		/// <summary>
		/// Determines whether a <see cref="Comment"/> with the specified ID is in the collection.
		/// </summary>
        /// <param name="id">A <see cref="Comment"/> ID.</param>
        /// <returns>true if <see cref="Comment"/> is found in the collection; otherwise false.</returns>
		public bool Contains(long id)
        {
            // The registry check runs first as a cheap rejection before scanning the range.
            if (!Range.Document.CommentStore.Comments.ContainsKey(id))
            {
                return false;
            }
            foreach (var comment in this)
            {
                if (comment.ID == id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds a new comment.
        /// </summary>
        /// <param name="text">The text of the comment. If the text is null or empty, the comment will contain only a <see cref="CommentReference"/>.</param>
        /// <param name="author">The author of the comment.</param>
        /// <returns>A <see cref="Comment"/> value that indicated the inserted comment.</returns>
        public Comment Add(string text = null, string author = null)
        {
            return Insert(text, author, RangeLocation.Content);
        }

        /// <summary>
        /// Inserts a new comment.
        /// </summary>
        /// <param name="location">The location at which the comment will be inserted.</param>
        /// <returns>A <see cref="Comment"/> value that indicated the inserted comment.</returns>
        public Comment Insert(RangeLocation location)
        {
            return Insert(null, null, DateTime.Now, null, location);
        }

        /// <summary>
        /// Inserts a new comment.
        /// </summary>
        /// <param name="text">The text of the comment. If the text is null or empty, the comment will contain only a <see cref="CommentReference"/>.</param>
        /// <param name="author">The author of the comment.</param>
        /// <param name="location">The location at which the comment will be inserted.</param>
        /// <returns>A <see cref="Comment"/> value that indicated the inserted comment.</returns>
        public Comment Insert(string text, string author, RangeLocation location)
        {
            return Insert(text, author, DateTime.Now, null, location);
        }

        /// <summary>
        /// Adds a new comment.
        /// </summary>
        /// <param name="text">The text of the comment. If the text is null or empty, the comment will contain only a <see cref="CommentReference"/>.</param>
        /// <param name="author">The author of the comment.</param>
        /// <param name="date">The <see cref="DateTime"/> the comment was created in UTC timezone.</param>
        /// <returns>A <see cref="Comment"/> value that indicated the inserted comment.</returns>
        public Comment Add(string text, string author, DateTime date)
        {
            return Insert(text, author, date, RangeLocation.Content);
        }

        /// <summary>
        /// Inserts a new comment.
        /// </summary>
        /// <param name="text">The text of the comment. If the text is null or empty, the comment will contain only a <see cref="CommentReference"/>.</param>
        /// <param name="author">The author of the comment.</param>
        /// <param name="date">The <see cref="DateTime"/> the comment was created in UTC timezone.</param>
        /// <param name="location">The location at which the comment will be inserted.</param>
        /// <returns>A <see cref="Comment"/> value that indicated the inserted comment.</returns>
        public Comment Insert(string text, string author, DateTime date, RangeLocation location)
        {
            return Insert(text, author, date, null, location);
        }

        /// <summary>
        /// Adds a new comment.
        /// </summary>
        /// <param name="text">The text of the comment. If the text is null or empty, the comment will contain only a <see cref="CommentReference"/>.</param>
        /// <param name="author">The author of the comment.</param>
        /// <param name="date">The <see cref="DateTime"/> the comment was created in UTC timezone.</param>
        /// <param name="initials">The initials of the comment.</param>
        /// <returns>A <see cref="Comment"/> value that indicated the inserted comment.</returns>
        public Comment Add(string text, string author, DateTime date, string initials)
        {
            return Insert(text, author, date, initials, RangeLocation.Content);
        }

        /// <summary>
        /// Inserts a new comment.
        /// </summary>
        /// <param name="text">The text of the comment. If the text is null or empty, the comment will contain only a <see cref="CommentReference"/>.</param>
        /// <param name="author">The author of the comment.</param>
        /// <param name="date">The <see cref="DateTime"/> the comment was created in UTC timezone.</param>
        /// <param name="initials">The initials of the comment.</param>
        /// <param name="location">The location at which the comment will be inserted.</param>
        /// <returns>A <see cref="Comment"/> value that indicated the inserted comment.</returns>
        public Comment Insert(string text, string author, DateTime date, string initials, RangeLocation location)
        {
            // The id is generated before anything is inserted, so ids are unique in the document's
            // registry.
            var comment = new Comment(Range.OwnerBody, GetID());
            comment.Author = author;
            comment.Date = date;
            comment.Initials = initials;
            var styles = Range.Document.Styles;
            // Null text skips the body entirely, leaving a comment with only its reference; empty
            // text still builds a body.
            if (text != null)
            {
                var commentBody = comment.Body;
                Text.InsertAtEnd(commentBody, text, styles[BuiltInStyleId.CommentText]);
                var run = commentBody.Paragraphs.First.GetRange().Runs.Insert(
                    styles[BuiltInStyleId.CommentReference], InsertLocation.Start);
                // The comment body's first paragraph starts with a reference-styled run holding
                // the CommentInfo mark.
                new CommentInfo(commentBody).Insert(run, InsertLocation.End, false, false);
            }

            var runBefore = Range.ConvertRangeLocation(location, true);
            // The reference run is placed at the insert location before the range marks are
            // computed, because the end marker depends on it.
            var crRun = Range.Runs.Insert4(new Run(Range.OwnerBody), runBefore);
            crRun.Style =
                styles[BuiltInStyleId.CommentReference];
            new CommentReference(Range.OwnerBody, comment).Insert(crRun, InsertLocation.End, false, false);

            Marker start = null, end = null;
            switch (location)
            {
                case RangeLocation.Whole:
                    start = Range.Start;
                    // For Whole the comment ends just before the reference run, so the reference
                    // stays outside the commented range.
                    end = crRun.Start.ListNode.Previous.Value;
                    break;
                case RangeLocation.Content:
                    start = Range.Start;
                    end = crRun.Start;
                    break;
                // Any other location collapses the comment to the reference run's start and is
                // treated as Before.
                default:
                    start = crRun.Start;
                    end = crRun.Start;
                    location = RangeLocation.Before;
                    break;
            }

            try
            {
                var replyPersistentRange = new Range(Range.OwnerBody, start, end);
                InsertAtLocation(comment, location, replyPersistentRange);
            }
            catch (Exception e)
            {
                // Removes the already inserted reference run so a failed insert leaves no orphan
                // reference behind.
                crRun.Delete();
                throw e;
            }

            // Only a successfully inserted comment is registered and flagged as inserted.
            comment.ClearState();
            comment.Inserted = true;

            return comment;
        }

        internal bool TryRemove(RangeLocation location, out Exception e)
        {
            var insertLocation = Range.ConvertRangeLocation(location, true);
            if (!Range.Runs.TryInsert(insertLocation, out e))
            {
                return false;
            }
            // Uses a throwaway comment with id 0 only to test whether insertion would succeed; it
            // is never registered.
            return CanInsertAtLocation(new Comment(Range.OwnerBody, 0), location, Range, out e);
        }

        private long GetID()
        {
            return Range.Document.CommentStore.GenerateCommentID();
        }
    }
}
