/*
 * Holds one cached key/value pair with a usage count that starts at 1, rises atomically on each
 * Touch, and orders nodes by that count.
 */
using System;
using System.Threading;

namespace GrapeCity.Viewer.Common.Implementation
{
	public class CacheNode<TKey, TValue> : IComparable<CacheNode<TKey,TValue>>
	{
		private int _usageCount;

		public CacheNode(TKey key, TValue value)
		{
			_usageCount = 1;
			Key = key;
			Value = value;
		}

		public TKey Key { get; private set; }
		
		public TValue Value { get; private set; }

		public virtual int SpaceUsed { get { return 1; } }

		public int CompareTo(CacheNode<TKey, TValue> other)
		{
			// A null other counts as 0, so a fresh node with count 1 compares greater than null.
			return _usageCount.CompareTo(other != null ? other._usageCount : 0);
		}

		public virtual void Touch()
		{
			Interlocked.Increment(ref _usageCount);
		}
	}
}
