using System;
using System.Threading;

namespace GrapeCity.QuaveRen.Core.Document.ResourceStorage
{
	/// <summary>
	/// Simple node to storage your data on cache. <see cref="Cache{TKey,TValue}"/>.
	/// </summary>
	internal class CacheNode<TKey, TValue> : IComparable<CacheNode<TKey, TValue>>
	{
		private readonly TKey _key;
		private readonly TValue _value;
		private int _usageCount;
		long _timeStamp;

		static long __ticksSource;

		/// <summary>
		/// Initializes new cache node.
		/// </summary>
		/// <param name="key">Value key</param>
		/// <param name="value">Value.</param>
		public CacheNode(TKey key, TValue value)
		{
			_usageCount = 1;
			_key = key;
			_value = value;
		}

		/// <summary>
		///  The key of this node value.
		/// </summary>
		public TKey Key
		{
			get { return _key; }
		}

		/// <summary>
		/// Value to storage in cache.
		/// </summary>
		public TValue Value
		{
			get { return _value; }
		}

		/// <summary>
		/// How much space this node wold consume on cache.
		/// Default value is 1.
		/// </summary>
		public virtual long SpaceUsed
		{
			get { return 1; }
		}

		/// <summary>
		/// Update node properties. This method is used to define nodes to delete.
		/// </summary>
		public virtual void Touch()
		{
			Interlocked.Exchange(ref _timeStamp, Interlocked.Increment(ref __ticksSource));
			Interlocked.Increment(ref _usageCount);
		}

		/// <summary>
		/// Use to define nodes to delete.
		/// </summary>
		///<seealso cref="Touch()"/>
		public int CompareTo(CacheNode<TKey, TValue> other)
		{
			if (other == null)
			{
				return 1;
			}

			var result = _usageCount.CompareTo(other._usageCount);
			if (result == 0)
			{
				result = _timeStamp.CompareTo(other._timeStamp);
			}

			return result;
		}
	}
}
