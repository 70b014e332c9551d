using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents the range that ends a comment.
    /// </summary>
    public class CommentEnd : ContentMark
    {
        internal CommentEnd(Body body, Comment owner) : base(body, owner) { }

        /// <summary>
        /// The end mark is identified by its kind, not by the owner it points to.
        /// </summary>
        internal override ContentKind ContentKind => ContentKind.CommentEnd;

        /// <summary>
        /// Clones have no owner, so ToString on a clone would fail when casting the null owner.
        /// </summary>
        internal override ContentObject Clone(Body body)
        {
            return new CommentEnd(body, null);
        }

        /// <summary>
        /// Returns a string that represents the current <see cref="CommentEnd"/>.
        /// </summary>
        /// <returns>A string that represents the current <see cref="CommentEnd"/>.</returns>
        public override string ToString()
        {
            // Assumes Owner is a Comment; an ownerless end mark throws here.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "{0}: {1}: {2}", this.GetType().Name, this.Guid, ((Comment)Owner).ID);
        }
    }
}
