namespace GrapeCity.QuaveRen.Core.Document.ResourceStorage
{
	/// <summary>
	/// <see cref="Cache{TKey,TValue}"/>.
	/// </summary>
	internal abstract class CacheNodeFactory<TKey, TValue>
	{
		/// <summary>
		/// Overwrite the method to create custom cache nodes.
		/// </summary>
		/// <seealso cref="CacheNode{TKey,TValue}"/>
		public virtual CacheNode<TKey, TValue> CreateNew(TKey key, TValue node)
		{
			return new CacheNode<TKey, TValue>(key, node);
		}
	}
}
