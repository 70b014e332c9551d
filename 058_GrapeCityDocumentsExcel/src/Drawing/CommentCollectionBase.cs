using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The sheet's comments as Worksheet3.Comments hands them out (CommentCollection2 implements it):
    /// callers walk them; the comments and authors are read through CommentCollection2.
    /// </summary>
    internal interface CommentCollectionBase : IEnumerable
    {
        /// <summary>Adds a comment (a copied shape's comment goes to its new sheet so).</summary>
        void Add(Comment2 comment);
    }

    /// <summary>
    /// One note as the comment shapes see it (GrapeCity.Documents.Excel.Comment2 implements it).
    /// </summary>
    internal interface Comment2
    {
        CellRange4 Range { get; set; }

        IList<DefaultRichTextFormat> TextRuns { get; set; }

        string AuthorName { get; }

        IShapeProperties Properties { get; }

        CellRange4 Bounds { get; }

        void RemoveFromOwner();

        /// <summary>A copy with its own text runs.</summary>
        Comment2 bz();
    }

    /// <summary>
    /// The sheet's threaded comments as Worksheet3.CommentsThreaded hands them out
    /// (ThreadedCommentCollection implements it); callers walk them as IThreadedCommentData.
    /// </summary>
    internal interface ThreadedCommentCollectionBase : IEnumerable
    {
        /// <summary>Adds a threaded comment (a copied shape's comment goes to its new sheet so).</summary>
        void Add(IThreadedCommentData comment);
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

        /// <summary>The comment's id (its shape's envelope keys by it).</summary>
        string Id { get; }

        /// <summary>Takes the comment out of its collection (when its shape is deleted).</summary>
        void RemoveFromOwner();

        IThreadedCommentData cl();
    }
}
