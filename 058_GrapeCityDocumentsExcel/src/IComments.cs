/*
 * Non-generic enumerable of notes with a count and an indexer.
 */
using System;
using System.Collections;

namespace GrapeCity.Documents.Excel
{
  public interface IComments : IEnumerable
  {
    IComment this[int Index] { get; }

    int Count { get; }
  }
}
