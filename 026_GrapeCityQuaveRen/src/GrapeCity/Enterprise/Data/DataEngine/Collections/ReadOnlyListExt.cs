/*
 * Converts any sequence to an IReadOnlyList<T>. A sequence that already implements the interface
 * is returned as is. An IList<T> is wrapped without copying, and any other sequence is first
 * materialized with ToList. The adapter forwards Count, the indexer and enumeration to the wrapped
 * list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataEngine.Collections
{
  static class ReadOnlyListExt
  {
    public static IReadOnlyList<T> ToReadOnlyList<T>(this IEnumerable<T> list)
    {
      return list as IReadOnlyList<T>
          ?? new ReadOnlyListAdapter<T>(list as IList<T> ?? list.ToList());
    }

    private class ReadOnlyListAdapter<T> : IReadOnlyList<T>
    {
      private readonly IList<T> _list;

      public ReadOnlyListAdapter(IList<T> list)
      {
        _list = list;
      }

      public IEnumerator<T> GetEnumerator()
      {
        return _list.GetEnumerator();
      }
      
      IEnumerator IEnumerable.GetEnumerator()
      {
        return GetEnumerator();
      }

      public int Count => _list.Count;
      
      public T this[int index] => _list[index];
    }
  }
}
