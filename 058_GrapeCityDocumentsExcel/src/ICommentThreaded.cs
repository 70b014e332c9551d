/*
 * A threaded comment node: AddReply takes an optional author, plus a resolved flag, text, date,
 * replies, moves to siblings through Next and Previous, and a Parent link.
 */
using System;

namespace GrapeCity.Documents.Excel
{
  public interface ICommentThreaded
  {
    ICommentThreaded AddReply(string text, string author = null);

    void Delete();

    bool IsResolved { get; set; }

    string Text { get; set; }

    ICommentsThreaded Replies { get; }

    IAuthor Author { get; }

    DateTime Date { get; }

    ICommentThreaded Next();

    ICommentThreaded Previous();

    ICommentThreaded Parent { get; }
  }
}
