/*
 * Gives each source index the position of an equal value in a growing list of distinct values, so
 * several source indices holding equal items share one position. Add searches that list linearly
 * with the comparer, so each call costs time in proportion to the number of distinct values so
 * far. Remove drops only the mapping and leaves the value in the list, while Clear resets both.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Serialization.Optimizer
{
	internal class UniqueIndexMapper<TValue> where TValue : class
	{
		private readonly IEqualityComparer<TValue> _comparer;
		private readonly List<TValue> _uniqueValues = new List<TValue>();
		private readonly Dictionary<int, int> _indexMapping = new Dictionary<int, int>();

		public UniqueIndexMapper(IEqualityComparer<TValue> comparer)
		{
			_comparer = comparer;
		}

		/// <summary>
		/// A negative index or null item returns -1 and records nothing. For example, adding equal
		/// items under 5 and 9 maps both to position 0, and a third, distinct item gets position 1.
		/// Adding under an index that is already mapped overwrites its mapping.
		/// </summary>
		public int Add(int index, TValue item)
		{
			if (index < 0)
				return -1;

			if (item is null)
				return -1;

			int itemIndex = _uniqueValues.FindIndex(i => _comparer.Equals(i, item));
			if (itemIndex == -1)
			{
				_uniqueValues.Add(item);
				itemIndex = _uniqueValues.Count - 1;
			}

			_indexMapping[index] = itemIndex;

			return itemIndex;
		}

		public void Remove(int index)
		{
			_indexMapping.Remove(index);
		}

		public void Clear()
		{
			_uniqueValues.Clear();
			_indexMapping.Clear();
		}

		/// <summary>
		/// An index that was never added, or was removed, reads as -1.
		/// </summary>
		public int this[int index] => _indexMapping.ContainsKey(index) ? _indexMapping[index] : -1;

		/// <summary>
		/// An unmapped index gives null, because TValue is restricted to reference types.
		/// </summary>
		public TValue GetAt(int index) => _indexMapping.ContainsKey(index) ? _uniqueValues[_indexMapping[index]] : default(TValue);

		public ICollection<TValue> UniqueValues => _uniqueValues;
	}
}
