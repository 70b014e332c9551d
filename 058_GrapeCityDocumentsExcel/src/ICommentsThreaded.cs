/*
 * Non-generic enumerable of threaded comments, such as a comment's replies, with a count and an
 * indexer.
 */
using System;
using System.Collections;

namespace GrapeCity.Documents.Excel
{
  public interface ICommentsThreaded :  IEnumerable
  {
    ICommentThreaded this[int Index] { get; }

    int Count { get; }
  }
}
