using System.Security.Cryptography;

namespace GrapeCity.QuaveRen.Document.Section.ResourceStorage
{
	/// <summary>
	/// Abstract cache node factory that can be used to create a concrete new node depending on certain behavior.
	/// </summary>
	abstract class CacheNodeFactory<TKey, TValue>
	{
		/// <summary>
		/// Creates the new caching node given the key and value.
		/// </summary>
		public virtual CacheNode<TKey, TValue> CreateNew(TKey key, TValue node)
		{
			// Derived factories override this to return a CacheNode subclass, for example one
			// whose SpaceUsed reports a real size instead of 1.
			return new CacheNode<TKey, TValue>(key, node);
		}
	}
}
