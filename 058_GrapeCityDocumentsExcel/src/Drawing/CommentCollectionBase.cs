namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The sheet's comments as Worksheet3.Comments hands them out (CommentCollection2 derives from it).
    /// Callers read the comments and authors through CommentCollection2.
    /// </summary>
    internal abstract class CommentCollectionBase
    {
    }

    /// <summary>
    /// The sheet's threaded comments as Worksheet3.CommentsThreaded hands them out
    /// (ThreadedCommentCollection derives from it).
    /// </summary>
    internal abstract class ThreadedCommentCollectionBase
    {
    }
}
