using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents the mark that is placed in the first run of a comment's body.
    /// </summary>
    public class CommentInfo : ContentObject, IBrowsable<CommentInfo>
    {
        /// <summary>
        /// A CommentInfo may only be placed inside a Run.
        /// </summary>
        static readonly System.Type[] _commentInfoParents = new System.Type[] { typeof(Run) };

        internal CommentInfo(Body body) : base(body, true)
        {
        }

        [Navigation]
        public CommentInfo Previous
        {
            get
            {
                return ParentBody.findPreviousContentByDoubleLinkedList<CommentInfo>(Start);
            }
        }

        [Navigation]
        public CommentInfo Next
        {
            get { return ParentBody.findNextContentByDoubleLinkedList<CommentInfo>(End); }
        }

        /// <summary>
        /// The parent <see cref="Run"/> of this CommentInfo object.
        /// </summary>
        [Navigation]
        public Run ParentRun => ParentContent as Run;

        /// <summary>
        /// Reports the Comment kind, which lets the comment body's info mark be found like a
        /// comment.
        /// </summary>
        internal override ContentKind ContentKind => ContentKind.Comment;

        internal override System.Type[] AllowedParentTypes
        {
            get { return _commentInfoParents; }
        }

        internal override ContentObject Clone(Body body)
        {
            return new CommentInfo(body);
        }
    }
}
