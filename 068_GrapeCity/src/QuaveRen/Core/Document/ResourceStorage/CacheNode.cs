using System;
using System.Security.Cryptography;
using System.Threading;

namespace GrapeCity.QuaveRen.Document.Section.ResourceStorage
{
	/// <summary>
	/// Cache node implementing Least-Recently-Used semantics.
	/// </summary>
	/// <typeparam name="TKey">Type of the key</typeparam>
	/// <typeparam name="TValue">Type of the value</typeparam>
	class CacheNode<TKey, TValue> : IComparable<CacheNode<TKey, TValue>>
	{
		private readonly TKey _key;
		private readonly TValue _value;
		private int _usageCount;
		private Int64 _timeStamp;
		/// <summary>
		/// This is shared by every node with the same type arguments, so touches across the cache
		/// get one increasing order of stamps.
		/// </summary>
		private static Int64 __ticksSource;

		/// <summary>
		/// Creates the new node.
		/// </summary>
		public CacheNode(TKey key, TValue value)
		{
			// A new node counts as used once. Its time stamp stays 0 until the first Touch, so
			// among equal counts an untouched node sorts oldest.
			this._usageCount = 1;
			this._key = key;
			this._value = value;
		}

		/// <summary>
		/// Gets the key for this node.
		/// </summary>
		public TKey Key
		{
			get { return this._key; }
		}

		/// <summary>
		/// Gets the value for this node.
		/// </summary>
		public TValue Value
		{
			get { return this._value; }
		}

		/// <summary>
		/// Returns the space estimate for the value.
		/// Note: This is a default implementation. Provide a concrete implementation for your value type.
		/// </summary>
		public virtual Int64 SpaceUsed { get { return 1; } }

		/// <summary>
		/// Touch's the cached node, in effect updating its LRU position.
		/// </summary>
		public virtual void Touch()
		{
			// The stamp comes from a global counter, not the clock, so two touches never tie even
			// within one tick.
			Interlocked.Exchange(ref _timeStamp, Interlocked.Increment(ref __ticksSource));
			Interlocked.Increment(ref _usageCount);
		}
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
		public int CompareTo(CacheNode<TKey, TValue> other)
		{
			// Nodes sort by usage count first and last touch second. The smallest node is the
			// least used and, among equals, the least recently touched. A null other sorts before
			// this node.
			return (other == null ? 1 : _usageCount != other._usageCount ? _usageCount.CompareTo(other._usageCount)
				: _timeStamp.CompareTo(other._timeStamp));
		}
	}
}
