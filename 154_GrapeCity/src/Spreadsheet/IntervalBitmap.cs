using System;
using System.ComponentModel;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
	/// <summary>
	/// A set of positions kept as sorted, disjoint runs [_startIndexes[i], _endIndexes[i]],
	/// i &lt; _elementCount. Derived arrays give each run a value: they move it along in CopyIntervals,
	/// copy it in OnSplitted, and allow touching runs to join only where CanMerge says so. The layout
	/// uses a plain bitmap for hidden rows and columns; the gaps between its runs are the visible
	/// blocks, gap i lying just before run i (gap _elementCount runs after the last one).
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class IntervalBitmap
	{
		internal int[] _startIndexes = EmptyArray<int>.Instance;
		internal int[] _endIndexes = EmptyArray<int>.Instance;
		internal int _elementCount;
		/// <summary>The run the last search found, tried first by the next one.</summary>
		internal int _lastFoundIndex;

		public IntervalBitmap()
		{
		}

		internal IntervalBitmap(int[] startIndexes, int[] endIndexes, int elementCount)
		{
			_startIndexes = startIndexes;
			_endIndexes = endIndexes;
			_elementCount = elementCount;
		}

		public int ElementCount => _elementCount;

		public bool IsEmpty() => _elementCount == 0;

		internal virtual void EnsureCapacity(int capacity)
		{
			int size = GrapeCity.CalcEngine.ArrayHelper.GrowSize(capacity, int.MaxValue, _startIndexes.Length);
			Array.Resize(ref _startIndexes, size);
			Array.Resize(ref _endIndexes, size);
		}

		/// <summary>Moves length runs from position from to position to, growing the arrays when needed.</summary>
		internal virtual void CopyIntervals(int from, int to, int length)
		{
			if (to + length > _startIndexes.Length)
				EnsureCapacity(to + length);
			Array.Copy(_startIndexes, from, _startIndexes, to, length);
			Array.Copy(_endIndexes, from, _endIndexes, to, length);
			MoveIntervals(from, to, length);
		}

		internal virtual void MoveIntervals(int fromIndex, int toIndex, int count)
		{
		}

		/// <summary>Called after run beforeIndex was cut in two and its right part put at afterIndex.</summary>
		internal virtual void OnSplitted(int beforeIndex, int afterIndex)
		{
		}

		internal virtual bool CanMerge(int beforeIndex, int afterIndex) => true;

		/// <summary>A copy of array, grown to hold to + length items, with length items moved from from to to.</summary>
		internal static T[] CopyAndResizeIntervals<T>(T[] array, int from, int to, int length)
		{
			T[] result = new T[GrapeCity.CalcEngine.ArrayHelper.GrowSize(to + length, int.MaxValue, array.Length)];
			Array.Copy(array, result, Math.Min(from, to));
			Array.Copy(array, from, result, to, length);
			return result;
		}

		public virtual void Clear()
		{
			_startIndexes = EmptyArray<int>.Instance;
			_endIndexes = EmptyArray<int>.Instance;
			_elementCount = 0;
			_lastFoundIndex = 0;
		}

		/// <summary>The run that holds index, or the complement of the first run after it.</summary>
		internal int BinarySearch(int index)
		{
			int count = _elementCount;
			int last = _lastFoundIndex;
			if (last < count && _startIndexes[last] <= index && index <= _endIndexes[last])
				return last;
			int low = 0, high = count - 1;
			while (low <= high)
			{
				int middle = low + ((high - low) >> 1);
				if (_endIndexes[middle] < index)
					low = middle + 1;
				else if (_startIndexes[middle] > index)
					high = middle - 1;
				else
					return _lastFoundIndex = middle;
			}
			return ~low;
		}

		public int GetQuickAccessKey(int index) => BinarySearch(index);

		/// <summary>
		/// The run holding index, or else the first run after it: its element number and its last
		/// index. False when no run lies at or after index.
		/// </summary>
		internal bool FindNextBlock(int index, out int block, out int endIndex)
		{
			int key = BinarySearch(index);
			block = key >= 0 ? key : ~key;
			if (block >= _elementCount)
			{
				endIndex = -1;
				return false;
			}
			endIndex = _endIndexes[block];
			return true;
		}

		/// <summary>
		/// Makes target's indexes targetIndex..targetIndex + length - 1 equal to source's from
		/// sourceIndex (source and target may be the same bitmap).
		/// </summary>
		internal static void Copy(IntervalBitmap source, int sourceIndex, IntervalBitmap target, int targetIndex, int length)
		{
			if (length <= 0)
				return;
			int sourceEnd = sourceIndex + length - 1;
			int offset = targetIndex - sourceIndex;
			// The runs are read before the target is cleared, which matters when both are one bitmap.
			var runs = new System.Collections.Generic.List<int>();
			int key = source.BinarySearch(sourceIndex);
			for (int i = key >= 0 ? key : ~key; i < source._elementCount && source._startIndexes[i] <= sourceEnd; i++)
			{
				int start = Math.Max(source._startIndexes[i], sourceIndex);
				int end = Math.Min(source._endIndexes[i], sourceEnd);
				runs.Add(start + offset);
				runs.Add(end - start + 1);
			}
			target.Clear(targetIndex, length);
			for (int i = 0; i < runs.Count; i += 2)
				target.Fill(runs[i], runs[i + 1]);
		}

		public bool Get(int index) => BinarySearch(index) >= 0;

		public void Set(int index) => Fill(index, 1);

		public int LastNonEmptyIndex() => _elementCount == 0 ? -1 : _endIndexes[_elementCount - 1];

		public int FirstNonEmptyIndex() => _elementCount == 0 ? -1 : _startIndexes[0];

		/// <summary>One past the last set position; 0 when nothing is set.</summary>
		public int DataLength => _elementCount == 0 ? 0 : _endIndexes[_elementCount - 1] + 1;

		/// <summary>How many positions from index to index2 are set.</summary>
		public int GetItemCount(int index, int index2)
		{
			int run = BinarySearch(index);
			if (run < 0)
				run = ~run;
			int count = 0;
			for (; run < _elementCount && _startIndexes[run] <= index2; run++)
				count += Math.Min(_endIndexes[run], index2) - Math.Max(_startIndexes[run], index) + 1;
			return count;
		}

		/// <summary>Whether no position from index to index2 is set.</summary>
		public bool IsEmpty(int index, int index2) => GetItemCount(index, index2) == 0;

		/// <summary>Whether some position from index to index2 is not set.</summary>
		public bool ContainsEmpty(int index, int index2) => GetItemCount(index, index2) < index2 - index + 1;

		/// <summary>Adds the length positions from index on, joining the runs they touch.</summary>
		public virtual void Fill(int index, int length)
		{
			if (length <= 0)
				return;
			int index2 = index + length - 1;
			ClearInternal(index, length);
			int position = ~BinarySearch(index);
			InsertRun(position, index, index2);
			if (position + 1 < _elementCount && _startIndexes[position + 1] == index2 + 1 && CanMerge(position, position + 1))
			{
				_endIndexes[position] = _endIndexes[position + 1];
				RemoveRuns(position + 1, 1);
			}
			if (position > 0 && _endIndexes[position - 1] == index - 1 && CanMerge(position - 1, position))
			{
				_endIndexes[position - 1] = _endIndexes[position];
				RemoveRuns(position, 1);
			}
		}

		/// <summary>Sets every index in [index, index2] that other has set.</summary>
		public void Or(IntervalBitmap other, int index, int index2)
		{
			for (int i = 0, count = other._elementCount; i < count; i++)
			{
				int start = Math.Max(other._startIndexes[i], index), end = Math.Min(other._endIndexes[i], index2);
				if (start <= end)
					Fill(start, end - start + 1);
			}
		}

		/// <summary>Adds a run after all others, stretching the last one when they touch.</summary>
		public void Append(int index, int index2)
		{
			int count = _elementCount;
			if (count > 0 && _endIndexes[count - 1] >= index - 1)
			{
				if (_endIndexes[count - 1] < index2)
					_endIndexes[count - 1] = index2;
				return;
			}
			InsertRun(count, index, index2);
		}

		public void Append(int index) => Append(index, index);

		/// <summary>
		/// Removes the length positions from index on, cutting the runs at both edges; returns the
		/// complement of the position where a run starting at index now goes.
		/// </summary>
		internal int ClearInternal(int index, int length)
		{
			if (length <= 0 || _elementCount == 0)
				return BinarySearch(index);
			int index2 = index + length - 1;
			int first = BinarySearch(index);
			if (first < 0)
				first = ~first;
			else if (_startIndexes[first] < index)
			{
				if (_endIndexes[first] > index2)
				{
					// The cleared block lies inside one run: cut it in two.
					InsertRun(first + 1, index2 + 1, _endIndexes[first]);
					OnSplitted(first, first + 1);
					_endIndexes[first] = index - 1;
					return ~(first + 1);
				}
				_endIndexes[first] = index - 1;
				first++;
			}
			int last = first;
			while (last < _elementCount && _endIndexes[last] <= index2)
				last++;
			if (last < _elementCount && _startIndexes[last] <= index2)
				_startIndexes[last] = index2 + 1;
			RemoveRuns(first, last - first);
			return ~first;
		}

		/// <summary>Removes the length positions from index on, as ClearInternal does.</summary>
		public void Clear(int index, int length) => ClearInternal(index, length);

		/// <summary>Inserts count positions at index: later runs move on, a run across index grows.</summary>
		public void InsertRange(int index, int count)
		{
			if (count <= 0)
				return;
			for (int i = _elementCount - 1; i >= 0 && _endIndexes[i] >= index; i--)
			{
				if (_startIndexes[i] >= index)
					_startIndexes[i] += count;
				_endIndexes[i] += count;
			}
		}

		/// <summary>Removes count positions at index: their runs are cut and later runs move back.</summary>
		public void RemoveRange(int index, int count)
		{
			if (count <= 0)
				return;
			ClearInternal(index, count);
			int position = BinarySearch(index);
			if (position < 0)
				position = ~position;
			for (int i = position; i < _elementCount; i++)
			{
				_startIndexes[i] -= count;
				_endIndexes[i] -= count;
			}
			if (position > 0 && position < _elementCount && _endIndexes[position - 1] == _startIndexes[position] - 1 && CanMerge(position - 1, position))
			{
				_endIndexes[position - 1] = _endIndexes[position];
				RemoveRuns(position, 1);
			}
		}

		/// <summary>
		/// The visible block at or after index (forward) or at or before it (backward), clipped at index;
		/// returns the block number for NextVisibleBlock/PreviousVisibleBlock. With no such block start
		/// is int.MaxValue (forward) or -1 (backward).
		/// </summary>
		public int FirstVisibleBlock(bool forward, int index, out int start, out int end)
		{
			int key = BinarySearch(index);
			int block = key >= 0 ? (forward ? key + 1 : key) : ~key;
			GetVisibleBlock(block, out start, out end);
			if (key < 0)
			{
				if (forward)
					start = index;
				else
					end = index;
			}
			return block;
		}

		public int NextVisibleBlock(int block, out int start, out int end)
		{
			GetVisibleBlock(++block, out start, out end);
			return block;
		}

		public int PreviousVisibleBlock(int block, out int start, out int end)
		{
			GetVisibleBlock(--block, out start, out end);
			return block;
		}

		private void GetVisibleBlock(int block, out int start, out int end)
		{
			if (block < 0)
			{
				start = end = -1;
				return;
			}
			if (block > _elementCount)
			{
				start = end = int.MaxValue;
				return;
			}
			start = block == 0 ? 0 : _endIndexes[block - 1] + 1;
			end = block < _elementCount ? _startIndexes[block] - 1 : int.MaxValue - 1;
			// A run at 0 leaves gap 0 empty: nothing is visible before it.
			if (end < start)
				start = end = -1;
		}

		private void InsertRun(int position, int index, int index2)
		{
			if (_elementCount + 1 > _startIndexes.Length)
				EnsureCapacity(_elementCount + 1);
			CopyIntervals(position, position + 1, _elementCount - position);
			_startIndexes[position] = index;
			_endIndexes[position] = index2;
			_elementCount++;
			_lastFoundIndex = 0;
		}

		private void RemoveRuns(int position, int count)
		{
			if (count <= 0)
				return;
			CopyIntervals(position + count, position, _elementCount - position - count);
			_elementCount -= count;
			_lastFoundIndex = 0;
		}
	}
}
