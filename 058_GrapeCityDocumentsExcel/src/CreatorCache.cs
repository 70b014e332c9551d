/*
 * Memoises a creator function per key in a thread-safe dictionary; on concurrent first calls the
 * creator may run more than once, but only one value is kept.
 */
using System;
using System.Collections.Concurrent;
namespace GrapeCity.Documents.Excel
{
  internal class CreatorCache<TKey, TValue>
  {
    private readonly ConcurrentDictionary<TKey, TValue> cache;
    private readonly Func<TKey, TValue> creator;
    public CreatorCache(Func<TKey, TValue> creator)
    {
      Guard.ThrowIfNull((object) creator, "creator");
      this.creator = creator;
      this.cache = new ConcurrentDictionary<TKey, TValue>();
    }
    public TValue GetOrCreate(TKey key)
    {
      return this.cache.GetOrAdd(key, this.creator);
    }
  }
}
