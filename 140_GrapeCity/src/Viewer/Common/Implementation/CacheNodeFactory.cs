/*
 * Wraps each key and value in a new cache node; derived factories may override CreateNew.
 */
namespace GrapeCity.Viewer.Common.Implementation
{
    public abstract class CacheNodeFactory<TKey, TValue>
    {
        public virtual CacheNode<TKey, TValue> CreateNew(TKey key, TValue node)
        {
            return new CacheNode<TKey, TValue>(key, node);
        }
    }
}
