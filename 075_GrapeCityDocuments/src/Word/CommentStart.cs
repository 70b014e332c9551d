using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents the range that starts a comment.
    /// </summary>
    public class CommentStart : ContentMark
    {
        internal CommentStart(Body body, Comment owner) : base(body, owner) { }

        /// <summary>
        /// The start mark is identified by its kind, not by the owner it points to.
        /// </summary>
        internal override ContentKind ContentKind => ContentKind.CommentStart;

        /// <summary>
        /// Like CommentEnd, the clone has no owner, so its ToString would fail.
        /// </summary>
        internal override ContentObject Clone(Body body)
        {
            return new CommentStart(body, null);
        }

        /// <summary>
        /// Returns a string that represents the current <see cref="CommentStart"/>.
        /// </summary>
        /// <returns>A string that represents the current <see cref="CommentStart"/>.</returns>
        public override string ToString()
        {
            // Assumes Owner is a Comment; an ownerless start mark throws here.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "{0}: {1}: {2}", this.GetType().Name, this.Guid, ((Comment)Owner).ID);
        }
    }
}
