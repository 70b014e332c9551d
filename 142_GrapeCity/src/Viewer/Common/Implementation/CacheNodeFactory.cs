/*
 * Builds a plain CacheNode from a key and value; subclasses override CreateNew.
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
