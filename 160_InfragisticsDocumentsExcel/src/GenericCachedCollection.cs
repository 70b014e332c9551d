using System;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// An element that a workbook keeps once for all its users, such as a cell format or a font:
	/// equal elements are shared through a <see cref="GenericCachedCollection{T}"/> and each user
	/// holds a reference counted on the element.
	/// </summary>
	internal abstract class GenericCacheElement
	{
		private Workbook _workbook;
		private int _referenceCount;

		protected GenericCacheElement(Workbook workbook)
		{
			_workbook = workbook;
		}

		internal Workbook Workbook
		{
			get { return _workbook; }
			set { _workbook = value; }
		}

		/// <summary>The number of users holding the element.</summary>
		internal int ReferenceCount { get { return _referenceCount; } }

		internal void IncrementReferenceCount()
		{
			_referenceCount++;
		}

		internal void DecrementReferenceCount()
		{
			if (_referenceCount > 0)
				_referenceCount--;
		}

		/// <summary>True where the other element holds the same settings, so one can stand for both.</summary>
		internal abstract bool HasSameData(GenericCacheElement other);

		internal abstract int GetDataHashCode();
	}

	/// <summary>
	/// A cache element that knows the collection sharing it: releasing the last reference takes
	/// it out of the collection.
	/// </summary>
	internal abstract class GenericCacheElementEx : GenericCacheElement
	{
		private object _collection;

		protected GenericCacheElementEx(Workbook workbook)
			: base(workbook)
		{
		}

		/// <summary>The collection the element is shared through; null for an element of its own.</summary>
		internal object Collection
		{
			get { return _collection; }
			set { _collection = value; }
		}

		/// <summary>Releases a reference held on the element.</summary>
		internal static GenericCachedCollection<T> ReleaseEx<T>(T element) where T : GenericCacheElementEx
		{
			return element == null ? null : element.ReleaseEx<T>();
		}

		/// <summary>
		/// Releases one reference; the element leaves its collection with the last one. Returns
		/// the collection the element was shared through.
		/// </summary>
		internal GenericCachedCollection<T> ReleaseEx<T>() where T : GenericCacheElementEx
		{
			GenericCachedCollection<T> collection = _collection as GenericCachedCollection<T>;
			this.DecrementReferenceCount();

			if (collection != null && this.ReferenceCount == 0)
				collection.RemoveFromCache((T)this);

			return collection;
		}

		/// <summary>
		/// The element as the collection shares it: an equal element already in the collection,
		/// or this one, added. A reference is counted on the element returned.
		/// </summary>
		internal T FindExistingOrAddToCacheEx<T>(GenericCachedCollection<T> collection) where T : GenericCacheElementEx
		{
			T element = (T)this;
			if (collection == null)
			{
				element.IncrementReferenceCount();
				return element;
			}

			T existing = collection.FindOrAdd(element);
			existing.IncrementReferenceCount();
			return existing;
		}
	}

	/// <summary>
	/// The elements of one kind that a workbook shares, by their settings. The default element
	/// stands for the settings that hold where none are set.
	/// </summary>
	internal class GenericCachedCollection<T> where T : GenericCacheElement
	{
		private T _defaultElement;
		private readonly Workbook _workbook;
		private readonly int _maxCount;
		internal readonly ElementCache cache;

		internal GenericCachedCollection(T defaultElement, Workbook workbook, int maxCount)
		{
			_defaultElement = defaultElement;
			_workbook = workbook;
			_maxCount = maxCount;
			this.cache = new ElementCache(this);
		}

		/// <summary>A new element with the default settings, not yet shared.</summary>
		internal T DefaultElement
		{
			get { return (T)this.CloneElement(_defaultElement); }
			set { _defaultElement = value; }
		}

		internal T DefaultElementInternal { get { return _defaultElement; } }

		internal Workbook Workbook { get { return _workbook; } }

		internal int MaxCount { get { return _maxCount; } }

		internal int Count { get { return this.cache.Count; } }

		internal IEnumerable<T> Elements { get { return this.cache.Elements; } }

		/// <summary>The shared element equal to the one given; the given one, added, where none is.</summary>
		internal T FindOrAdd(T element)
		{
			T existing;
			this.cache.AddIfItemDoesntExist(element, out existing);
			return existing ?? element;
		}

		internal void RemoveFromCache(T element)
		{
			this.cache.Remove(element);
		}

		protected virtual GenericCacheElement CloneElement(T element)
		{
			WorksheetCellFormatData format = element as WorksheetCellFormatData;
			if (format != null)
				return format.CloneInternal();

			WorkbookFontData font = element as WorkbookFontData;
			if (font != null)
				return font.Clone();

			return element;
		}

		/// <summary>The shared elements, found by their settings.</summary>
		internal sealed class ElementCache
		{
			private readonly GenericCachedCollection<T> _owner;
			private readonly Dictionary<int, List<T>> _elementsByHash = new Dictionary<int, List<T>>();
			private int _count;

			internal ElementCache(GenericCachedCollection<T> owner)
			{
				_owner = owner;
			}

			internal int Count { get { return _count; } }

			internal IEnumerable<T> Elements
			{
				get
				{
					foreach (List<T> list in _elementsByHash.Values)
					{
						foreach (T element in list)
							yield return element;
					}
				}
			}

			/// <summary>
			/// Adds the element unless an equal one is held, which is then handed back. Returns
			/// true when the element was added.
			/// </summary>
			internal bool AddIfItemDoesntExist(T element, out T existing)
			{
				int hash = element.GetDataHashCode();
				List<T> list;
				if (_elementsByHash.TryGetValue(hash, out list))
				{
					foreach (T item in list)
					{
						if (object.ReferenceEquals(item, element) || item.HasSameData(element))
						{
							existing = item;
							return false;
						}
					}
				}
				else
				{
					list = new List<T>(1);
					_elementsByHash.Add(hash, list);
				}

				if (_count >= _owner.MaxCount)
					throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_MaxCellFormats", _owner.MaxCount));

				list.Add(element);
				_count++;

				GenericCacheElementEx elementEx = element as GenericCacheElementEx;
				if (elementEx != null)
					elementEx.Collection = _owner;

				existing = null;
				return true;
			}

			internal void Remove(T element)
			{
				foreach (KeyValuePair<int, List<T>> pair in _elementsByHash)
				{
					if (pair.Value.Remove(element))
					{
						_count--;
						if (pair.Value.Count == 0)
							_elementsByHash.Remove(pair.Key);

						GenericCacheElementEx elementEx = element as GenericCacheElementEx;
						if (elementEx != null)
							elementEx.Collection = null;
						return;
					}
				}
			}
		}
	}

	/// <summary>A collection whose elements know it, so they can leave it when no longer used.</summary>
	internal class GenericCachedCollectionEx<T> : GenericCachedCollection<T> where T : GenericCacheElementEx
	{
		internal GenericCachedCollectionEx(T defaultElement, Workbook workbook, int maxCount)
			: base(defaultElement, workbook, maxCount)
		{
		}
	}
}
