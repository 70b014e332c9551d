/*
 * Disk cache that stores nothing: Add, Remove and Dispose do nothing, Contains is always false,
 * and Count and Size are zero.
 */
using System;
using GrapeCity.QuaveRen.Core.Document.Support;

namespace GrapeCity.QuaveRen.Document.Section.ResourceStorage
{
  internal sealed class NullDiskCache<TKey, TValue> : IDiskCache<TKey, TValue>, IDisposable
  {
    public void Dispose() {}

    public void Add(TKey id, TValue objectToCache) {}

    public void Remove(TKey key) {}

    /// <summary>
    /// Throws because no entry can ever exist, so callers are expected to check Contains first.
    /// </summary>
    public void Get(TKey id, out TValue objectToCache)
    {
      throw new InvalidOperationException(ResourceStrings.GetString(33584));
    }

    public bool Contains(TKey id)
    {
      return false;
    }

    public int Count
    {
      get { return 0; }
    }

    public long Size
    {
      get { return 0; }
    }
  }
}
