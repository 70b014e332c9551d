using System.Collections;

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The sheet's comments as Worksheet3.Comments hands them out (CommentCollection2 implements it):
    /// callers walk them; the comments and authors are read through CommentCollection2.
    /// </summary>
    internal interface CommentCollectionBase : IEnumerable
    {
    }

    /// <summary>
    /// The sheet's threaded comments as Worksheet3.CommentsThreaded hands them out
    /// (ThreadedCommentCollection implements it); callers walk them as IThreadedCommentData.
    /// </summary>
    internal interface ThreadedCommentCollectionBase : IEnumerable
    {
    }

    /// <summary>
    /// One threaded comment as the comment shapes see it (DrawingObject implements it).
    /// </summary>
    internal interface IThreadedCommentData
    {
        /// <summary>The cell the comment belongs to.</summary>
        CellRange4 Address { get; }

        CellRange4 Location { get; }

        /// <summary>The author's name, written in bold before the text.</summary>
        string DisplayName { get; }

        /// <summary>Takes the comment out of its collection (when its shape is deleted).</summary>
        void RemoveFromOwner();

        IThreadedCommentData cl();
    }
}
