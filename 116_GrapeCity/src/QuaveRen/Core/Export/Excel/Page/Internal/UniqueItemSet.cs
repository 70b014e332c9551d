/*
 * Keeps distinct items, giving each factory call the current count so that a new item can take the
 * next index. Equality comes from T's Equals and GetHashCode.
 */
using System;
using System.Collections;
using System.Collections.Generic;

#nullable enable

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  internal class UniqueItemSet<T> : IReadOnlyCollection<T>, IEnumerable<T>, IEnumerable
  {
    private readonly Dictionary<T, T> list = new Dictionary<T, T>();

    public IEnumerator<T> GetEnumerator() => this.list.Keys.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

    public int Count => this.list.Count;

    public T Add(Func<int, T> createItem)
    {
      T key = createItem(this.list.Count);
      // Dictionary.Add throws when an equal item is already stored.
      this.list.Add(key, key);
      return key;
    }

    public T GetOrCreate(Func<int, T> createItem)
    {
      T key = createItem(this.list.Count);
      T obj;
      // If an equal item already exists, the stored instance is returned, the candidate is dropped
      // and the count stays the same.
      if (this.list.TryGetValue(key, out obj))
        return obj;
      this.list.Add(key, key);
      return key;
    }
  }
}
