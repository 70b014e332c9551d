using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// A thread-safe list which allows indexed access with the minimum of locking.
	/// </summary>
	/// <typeparam name="T">The type of items in the list.</typeparam>
	/// <remarks><para>
	/// Provides the simplest and most efficient interface for accessing the items in such a way that 
	///   the count and indexed accesses are guaranteed to be consistent.
	/// </para><para>
	/// Also notes that sometimes after a loop has terminated before Dispose() is called
	/// (as opposed to foreach/using/etc.). Ensure that Dispose() is called, typically with a using statement (using(var en = ...) {...}).
	/// </para></remarks>
	internal sealed class SyncPageCollection<T> : IReadOnlyCollection<T>
	{
		/// <summary>
		/// Every access to this list goes through _syncRoot, so the caller-supplied lock also
		/// guards it against other code using that object.
		/// </summary>
		private readonly IList<T> _items;
		private readonly object _syncRoot;

		/// <summary>
		/// Creates an instance of the SyncPageCollection class.
		/// </summary>
		/// <param name="syncRoot">The object to be used as the lock for synchronizing the list.</param>
		/// <remarks>It is important that the object used for the lock is the same one that is being synchronized
		/// because sometimes other code or threads may want to access the list through the same lock object.
		/// </remarks>
		public SyncPageCollection(object syncRoot)
		{
			_syncRoot = syncRoot;
			_items = new List<T>();
		}

		/// <summary>
		/// Adds an item to the end of the thread-safe list and locks the list once while doing so.
		/// </summary>
		/// <param name="page"></param>
		public void Add(T page)
		{
			lock (_syncRoot)
			{
				_items.Add(page);
			}
		}

		/// <summary>
		/// Gets an item by index and locks the list once while doing so.
		/// </summary>
		public T this[int index]
		{
			get
			{
				lock (_syncRoot)
				{
					return this._items[index];
				}
			}
		}

		/// <summary>
		/// Gets the number of items in the list and locks the list once while doing so.
		/// </summary>
		public int Count
		{
			get
			{
				lock (_syncRoot)
				{
					return this._items.Count;
				}
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new SyncPageEnumerator(_items, _syncRoot);
		}

		/// <summary>
		/// Allows foreach/using/etc. over the list.
		/// </summary>
		/// <returns>The enumerator.</returns>
		/// <remarks>
		/// Also note that sometimes after a loop has terminated before Dispose() is called
		/// (as opposed to foreach/using/etc.). Ensure that Dispose() is called, typically with a using statement (using(var en = ...) {...}).
		/// </remarks>
		public IEnumerator<T> GetEnumerator()
		{
			return new SyncPageEnumerator(_items, _syncRoot);
		}

		/// <summary>
		/// A forward enumerator for the thread-safe list and locks the list once while doing so.
		/// </summary>
		private sealed class SyncPageEnumerator : IEnumerator<T>
		{
			private readonly IList<T> _pages;
			private readonly object _syncRoot;
			private int _index = -1;

			public SyncPageEnumerator(IList<T> pages, object syncRoot)
			{
				_pages = pages;
				_syncRoot = syncRoot;
			}

			public bool MoveNext()
			{
				lock (_syncRoot)
				{
					// Checks and advances in one step under the lock: with 3 items, indexes -1, 0
					// and 1 give true, and index 2 gives false.
					return _pages.Count - 1 > _index++;
				}
			}

			public void Reset()
			{
				// Reset takes no lock, unlike the other members.
				_index = -1;
			}

			/// <summary>
			/// Each read locks on its own, so an item added between MoveNext and Current is
			/// visible, but the index is not checked again.
			/// </summary>
			public T Current { get { lock (_syncRoot) { return _pages[_index]; } } }

			object IEnumerator.Current { get { lock (_syncRoot) { return _pages[_index]; } } }

			/// <summary>
			/// Setting the index to Int32.MaxValue makes any later read of Current throw instead of
			/// returning a stale item.
			/// </summary>
			public void Dispose()
			{
				// forces anything that uses the indexer beyond the range of the list to throw an ArgumentOutOfRangeException
				_index = Int32.MaxValue;
			}
		}
	}
}
