using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a reference to a comment.
    /// </summary>
    public class CommentReference : ContentMark
    {
        static readonly Type[] _commentReferenceParents =  new Type[] { typeof(Run) } ;

        Comment _comment;

        internal CommentReference(Body body, Comment comment) : base(body, comment)
        {
            // The reference and the comment link to each other both ways; a null comment leaves a
            // bare reference.
            Comment = comment;
            if(comment!=null) comment.Reference = this;
        }

        /// <summary>
        /// Refers to the <see cref="Comment"/> that this CommentReference refers to.
        /// </summary>
        public Comment Comment
        {
            get { return _comment; }
            internal set { _comment = value; }
        }

        /// <summary>
        /// Public delete does not throw on failure.
        /// </summary>
        public override void Delete() { Remove(false); }

        /// <summary>
        /// The parent <see cref="Run"/> of this CommentReference object.
        /// </summary>
        [Navigation]
        public Run ParentRun => ParentContent as Run;


        internal override ContentKind ContentKind => ContentKind.CommentReference;

        internal override Type[] AllowedParentTypes => _commentReferenceParents;

        /// <summary>
        /// Removing a linked reference removes the whole comment, which unlinks this reference
        /// first and then removes it.
        /// </summary>
        internal override void Remove(bool throws)
        {
            if (this.Comment != null) this.Comment.Remove(true);
            else base.Remove(true);
        }

        /// <summary>
        /// The reference is not anchored, unlike content marks that track a range.
        /// </summary>
        internal override bool IsAnchored => false;

        /// <summary>
        /// Returns a string that represents the current <see cref="CommentReference"/>.
        /// </summary>
        /// <returns>A string that represents the current <see cref="CommentReference"/>.</returns>
        public override string ToString()
        {
            // Throws when the reference has no comment.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "{0}: {1}: {2}", this.GetType().Name, this.Guid, this.Comment.ID);
        }
    }
}
