/*
 * Stores a sparse sequence of T as runs: block i covers the inclusive range
 * _startIndexes[i].._endIndexes[i] and holds _values[i], with blocks sorted by start and
 * _elementCount of them in use. Reads binary-search the blocks. Writes through the indexer,
 * InsertInternal, Append and Fill split blocks or join neighbours holding equal values, so equal
 * adjacent runs tend to become one. Copy, CopyIgnoredEmpty, Move and Swap move ranges within one
 * array or between two, using a temporary array when the ranges overlap. The sealed overrides
 * resize or shift _values together with the index arrays, so the three arrays stay parallel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class IntervalArray<T> : IntervalBitmap, IList<T>, ICollection<T>, IEnumerable<T>, IEnumerable, IEquatable<IntervalArray<T>>, ICloneable where T : IEquatable<T>
	{
		/// <summary>
		/// Computed once per closed type. When true, setting null through the indexer removes that
		/// index instead of storing null, and the triple merge clears freed value slots.
		/// </summary>
		private static bool isObjectOrString;

		/// <summary>
		/// Parallel to _startIndexes and _endIndexes. Only the first _elementCount slots are
		/// meaningful, and EnsureCapacity resizes it together with them.
		/// </summary>
		internal T[] _values;

		static IntervalArray()
		{
			TypeCode typeCode = Type.GetTypeCode(typeof(T));
			// Value types such as int or double report their own type codes, so a null write never
			// means removal for them.
			isObjectOrString = typeCode == TypeCode.String || typeCode == TypeCode.Object;
		}

		/// <summary>
		/// Counts runs, not covered positions: blocks [0..99] and [200..200] give 2.
		/// </summary>
		internal int BlockCount => _elementCount;

		internal T GetBlockValue(int blockIndex)
		{
			return _values[blockIndex];
		}

		/// <summary>
		/// Resizes all three arrays to the same ArrayHelper.GrowSize result, so a slot number stays
		/// valid in each of them.
		/// </summary>
		internal sealed override void EnsureCapacity(int capacity)
		{
			int num = ArrayHelper.GrowSize(capacity, int.MaxValue, _startIndexes.Length);
			Array.Resize(ref _startIndexes, num);
			Array.Resize(ref _endIndexes, num);
			Array.Resize(ref _values, num);
		}

		/// <summary>
		/// Shifts length blocks from slot from to slot to in all three arrays. For example,
		/// CopyIntervals(3, 4, count - 3) opens a free slot at 3. When the destination runs past
		/// capacity, new larger arrays replace the fields. Callers holding local array references
		/// must re-read them afterwards.
		/// </summary>
		internal sealed override void CopyIntervals(int from, int to, int length)
		{
			int num = to + length;
			int[] startIndexes = _startIndexes;
			if (num > startIndexes.Length)
			{
				_startIndexes = CopyAndResizeIntervals(startIndexes, from, to, length);
				_endIndexes = CopyAndResizeIntervals(_endIndexes, from, to, length);
				_values = CopyAndResizeIntervals(_values, from, to, length);
				return;
			}
			// Array.Copy handles overlapping source and destination in the same array, so shifting
			// up or down in place is correct.
			Array.Copy(startIndexes, from, startIndexes, to, length);
			Array.Copy(_endIndexes, from, _endIndexes, to, length);
			Array.Copy(_values, from, _values, to, length);
		}

		/// <summary>
		/// The key is a block slot, such as one returned by NextNonEmptyBlock, not an element
		/// index. The value read or written applies to the whole run.
		/// </summary>
		public T GetValueFromQuickAccessKey(int key)
		{
			return _values[key];
		}

		/// <summary>
		/// Writes the run's value directly, with no merge with equal neighbours and no null
		/// removal.
		/// </summary>
		internal void SetValueWithQuickAccessKey(int key, T value)
		{
			_values[key] = value;
		}

		/// <summary>
		/// Steps to the block after blockIndex, so pass -1 to start at the first block. Returns -1
		/// with length 0 past the last one. For blocks [2..4], [7..7], starting from -1 gives slot
		/// 0 with blockLength 3.
		/// </summary>
		internal int NextNonEmptyBlock(int blockIndex, out int blockLength, out T value)
		{
			if (++blockIndex < _elementCount)
			{
				blockLength = _endIndexes[blockIndex] - _startIndexes[blockIndex] + 1;
				value = _values[blockIndex];
				return blockIndex;
			}
			value = default(T);
			blockLength = 0;
			return -1;
		}

		internal int NextNonEmptyBlock(int blockIndex, out int startIndex, out int endIndex, out T value)
		{
			if (++blockIndex < _elementCount)
			{
				startIndex = _startIndexes[blockIndex];
				endIndex = _endIndexes[blockIndex];
				value = _values[blockIndex];
				return blockIndex;
			}
			value = default(T);
			startIndex = (endIndex = 0);
			return -1;
		}

		/// <summary>
		/// Finds the first run at or after index + 1. When index + 1 lies inside a block,
		/// startIndex stays clipped to index + 1. For block [5..9] and index 6 it reports 7..9.
		/// When index + 1 falls in a gap, the next whole block is reported, or -1 with both bounds
		/// -1 when none follows.
		/// </summary>
		internal int NextNonEmptyBlockByIndex(int index, out int startIndex, out int endIndex, out T value)
		{
			int num = BinarySearch(startIndex = index + 1);
			if (num >= 0)
			{
				endIndex = _endIndexes[num];
				value = _values[num];
			}
			else
			{
				// The complemented search result is the slot of the first block starting after the
				// gap.
				num = ~num;
				if (num < _elementCount)
				{
					startIndex = _startIndexes[num];
					endIndex = _endIndexes[num];
					value = _values[num];
				}
				else
				{
					value = default(T);
					startIndex = (endIndex = -1);
					num = -1;
				}
			}
			return num;
		}

		/// <summary>
		/// Mirror of NextNonEmptyBlockByIndex: it looks at index - 1 and clips endIndex there when
		/// that position is covered. For block [5..9] and index 8 it reports 5..7.
		/// </summary>
		internal int PreviousNonEmptyBlockByIndex(int index, out int startIndex, out int endIndex, out T value)
		{
			int num = BinarySearch(endIndex = index - 1);
			if (num >= 0)
			{
				startIndex = _startIndexes[num];
				value = _values[num];
			}
			else
			{
				// ~num is the slot after the gap, so subtracting 1 selects the block ending before
				// it, or -1 when the gap precedes every block.
				num = ~num - 1;
				if (num != -1 && num < _elementCount)
				{
					startIndex = _startIndexes[num];
					endIndex = _endIndexes[num];
					value = _values[num];
				}
				else
				{
					value = default(T);
					startIndex = (endIndex = -1);
					num = -1;
				}
			}
			return num;
		}

		/// <summary>
		/// Steps back one block and returns -1 with bounds -1 once it passes slot 0.
		/// </summary>
		internal int PreviousNonEmptyBlock(int blockIndex, out int startIndex, out int endIndex, out T value)
		{
			if (--blockIndex != -1 && blockIndex < _elementCount)
			{
				startIndex = _startIndexes[blockIndex];
				endIndex = _endIndexes[blockIndex];
				value = _values[blockIndex];
			}
			else
			{
				value = default(T);
				startIndex = (endIndex = -1);
				blockIndex = -1;
			}
			return blockIndex;
		}

		/// <summary>
		/// Returns false only for positions in gaps. A run that stores default(T) still yields
		/// true, which the indexer getter cannot tell apart.
		/// </summary>
		public bool TryGet(int index, out T value)
		{
			if (_elementCount == 0)
			{
				value = default(T);
				return false;
			}
			index = BinarySearch(index);
			if (index < 0)
			{
				value = default(T);
				return false;
			}
			value = _values[index];
			return true;
		}

		public T this[int index]
		{
			get
			{
				if (_elementCount == 0)
				{
					return default(T);
				}
				index = BinarySearch(index);
				if (index < 0)
				{
					return default(T);
				}
				return _values[index];
			}
			set
			{
				// First write into an empty array creates a single one-cell block.
				if (_elementCount == 0)
				{
					EnsureCapacity(1);
					_endIndexes[0] = (_startIndexes[0] = index);
					_values[0] = value;
					_elementCount = 1;
					return;
				}
				int num = BinarySearch(index);
				if (num >= 0)
				{
					// Remember the hit slot for the base class's later lookups.
					_lastFoundIndex = num;
					// A null string or object write removes the position. There are four cases:
					// the position is the whole block, the block's start, the block's end, or
					// strictly inside the block.
					if (isObjectOrString && value == null)
					{
						int[] endIndexes = _endIndexes;
						if (_startIndexes[num] == index)
						{
							if (endIndexes[num] == index)
							{
								// Single-cell block: drop it by shifting the later blocks down one
								// slot.
								int num2 = num + 1;
								if (num2 < _elementCount)
								{
									CopyIntervals(num2, num, _elementCount - num2);
								}
								_elementCount--;
							}
							else
							{
								_startIndexes[num]++;
							}
						}
						else if (endIndexes[num] == index)
						{
							endIndexes[num]--;
						}
						else
						{
							// Strictly inside: split into two blocks that keep the old value. For
							// example, [3..8] with index 5 set to null becomes [3..4] and [6..8].
							int num3 = num + 1;
							if (num3 < _elementCount)
							{
								CopyIntervals(num3, num3 + 1, _elementCount - num3);
								// CopyIntervals or EnsureCapacity may have replaced the arrays, so
								// the local reference is refreshed.
								endIndexes = _endIndexes;
							}
							else if (_elementCount == _startIndexes.Length)
							{
								EnsureCapacity(_elementCount + 1);
								endIndexes = _endIndexes;
							}
							endIndexes[num3] = endIndexes[num];
							endIndexes[num] = index - 1;
							_startIndexes[num3] = index + 1;
							T[] values = _values;
							values[num3] = values[num];
							_elementCount++;
						}
					}
					else
					{
						T[] values2 = _values;
						// Writing the value a block already holds changes nothing.
						if (!value.Equals(values2[num]))
						{
							int[] endIndexes2 = _endIndexes;
							int[] startIndexes = _startIndexes;
							if (_startIndexes[num] == index)
							{
								if (endIndexes2[num] == index)
								{
									if (num > 0)
									{
										int num4;
										// A single-cell block whose value changes is joined to an
										// adjacent equal previous block. That join shifts the
										// tail, so it is done only when there are at most 32
										// blocks or at most one 256th of them follow. Otherwise
										// the cell keeps its own block.
										if (endIndexes2[num4 = num - 1] + 1 == index && (_elementCount <= 32 || _elementCount - num <= (_elementCount >> 8)) && value.Equals(values2[num4]))
										{
											int i;
											// The next block is also adjacent and equal, so three
											// blocks collapse into one. For example, [1..2]=A,
											// [3..3]=B, [4..6]=A with 3 set to A gives [1..6]=A.
											if ((i = num + 1) < _elementCount && startIndexes[i] - 1 == index && value.Equals(values2[i]))
											{
												// Copying end indexes from slot i into slot num4
												// gives the previous block the next block's end and
												// shifts the later ends down two. The next lines
												// shift the later starts and values down two into
												// slot num.
												Array.Copy(endIndexes2, i, endIndexes2, num4, _elementCount - i);
												if ((i = i + 1) < _elementCount)
												{
													int num5 = _elementCount - i;
													Array.Copy(startIndexes, i, startIndexes, num, num5);
													Array.Copy(values2, i, values2, num, num5);
												}
												_elementCount -= 2;
												if (isObjectOrString)
												{
													Array.Clear(values2, _elementCount, 2);
												}
												return;
											}
											// Only the previous block matches: it absorbs the
											// cell, and the now-empty block num is removed.
											endIndexes2[num4] = index;
											if (i < _elementCount)
											{
												CopyIntervals(i, num, _elementCount - i);
											}
											_elementCount--;
											return;
										}
									}
									int num6;
									// Otherwise the cell can join the next block by lowering that
									// block's start, under the same size limit.
									if ((num6 = num + 1) < _elementCount && startIndexes[num6] - 1 == index && (_elementCount <= 32 || _elementCount - num <= (_elementCount >> 8)) && value.Equals(values2[num6]))
									{
										startIndexes[num6]--;
										CopyIntervals(num6, num, _elementCount - num6);
										_elementCount--;
									}
									else
									{
										values2[num] = value;
									}
									return;
								}
								// The position starts a longer block: trim that block's start and
								// insert a one-cell block before it. InsertInternal may then merge
								// it with the previous block.
								startIndexes[num]++;
								InsertInternal(num, index, value);
								return;
							}
							// The position ends a longer block: trim that block and insert after
							// it.
							if (endIndexes2[num] == index)
							{
								endIndexes2[num]--;
								InsertInternal(num + 1, index, value);
								return;
							}
							// Strictly inside: split into three. For example, [3..8]=A with 5 set
							// to B gives [3..4]=A, [5..5]=B, [6..8]=A. Two slots are opened after
							// num.
							int num7 = num + 1;
							if (num7 < _elementCount)
							{
								CopyIntervals(num7, num7 + 2, _elementCount - num7);
								endIndexes2 = _endIndexes;
								startIndexes = _startIndexes;
								values2 = _values;
							}
							else if (_elementCount + 2 > startIndexes.Length)
							{
								EnsureCapacity(_elementCount + 2);
								endIndexes2 = _endIndexes;
								startIndexes = _startIndexes;
								values2 = _values;
							}
							endIndexes2[num + 2] = endIndexes2[num];
							endIndexes2[num] = index - 1;
							endIndexes2[num7] = index;
							startIndexes[num7] = index;
							startIndexes[num + 2] = index + 1;
							values2[num7] = value;
							values2[num + 2] = values2[num];
							_elementCount += 2;
						}
					}
					return;
				}
				// Null written into a gap: there is nothing to remove.
				if (isObjectOrString && value == null)
				{
					return;
				}
				// A negative search result complements to the insertion slot for a new one-cell
				// block.
				InsertInternal(~num, index, value);
			}
		}

		/// <summary>
		/// Clears the positions in [start, end] covered by a chain of blocks whose value equals the
		/// given one. It stops at the first block in range holding a different value, or when the
		/// next block starts past end.
		/// </summary>
		internal void ClearIfEquals(int start, int end, T rowStyleDataId)
		{
			while (true)
			{
				int num = BinarySearch(start);
				if (num < 0)
				{
					num = ~num;
					if (num >= _elementCount || _startIndexes[num] > end)
					{
						break;
					}
				}
				if (_values[num].Equals(rowStyleDataId))
				{
					if (num + 1 >= _elementCount)
					{
						ClearInternal(start, Math.Min(end, _endIndexes[num]) - start + 1);
						break;
					}
					// The next block's start is read before clearing, because ClearInternal may
					// remove or shift block num.
					int num2 = _startIndexes[num + 1];
					ClearInternal(start, Math.Min(end, _endIndexes[num]) - start + 1);
					if (num2 > end)
					{
						break;
					}
					start = num2;
				}
				else
				{
					break;
				}
			}
		}

		/// <summary>
		/// Inserts one position, key, at block slot index, which is the insertion point from a
		/// search. It extends an adjacent equal neighbour when possible. For example, [1..2]=A and
		/// [4..5]=A with key 3 set to A become [1..5]=A.
		/// </summary>
		private void InsertInternal(int index, int key, T value)
		{
			int[] endIndexes = _endIndexes;
			int[] startIndexes = _startIndexes;
			T[] values = _values;
			int elementCount = _elementCount;
			if (index != 0)
			{
				int num = index - 1;
				if (endIndexes[num] + 1 == key && value.Equals(values[num]))
				{
					// Extending the previous block always happens. The size limit only gates also
					// absorbing the next block, since that removes a slot and shifts the tail.
					if (index < elementCount && (elementCount <= 32 || elementCount - index <= (elementCount >> 8)) && key + 1 == startIndexes[index] && value.Equals(values[index]))
					{
						endIndexes[num] = endIndexes[index];
						if (index < elementCount)
						{
							CopyIntervals(index + 1, index, elementCount - index - 1);
						}
						_elementCount--;
					}
					else
					{
						endIndexes[num] = key;
					}
					return;
				}
			}
			if (index < elementCount)
			{
				// Otherwise an adjacent equal next block is extended downward instead of adding a
				// block.
				if (elementCount != 0 && startIndexes[index] - 1 == key && value.Equals(values[index]))
				{
					startIndexes[index] = key;
					return;
				}
				CopyIntervals(index, index + 1, elementCount - index);
			}
			else if (elementCount == startIndexes.Length)
			{
				EnsureCapacity(elementCount + 1);
			}
			_endIndexes[index] = (_startIndexes[index] = key);
			_values[index] = value;
			_elementCount++;
		}

		/// <summary>
		/// Fast path for writing in ascending order past the last block, with no search. It extends
		/// the last run when index follows it with an equal value. Callers must pass an index above
		/// the last block's end, because this is not checked.
		/// </summary>
		internal void Append(int index, T value)
		{
			int[] endIndexes = _endIndexes;
			int num2 = _elementCount;
			if (num2 == 0)
			{
				EnsureCapacity(_elementCount = 1);
				_startIndexes[0] = (_endIndexes[0] = index);
				_values[0] = value;
			}
			else if (endIndexes[num2 - 1] + 1 == index && value.Equals(_values[num2 - 1]))
			{
				endIndexes[num2 - 1]++;
			}
			else
			{
				// Capacity is checked against _values.Length, which EnsureCapacity keeps equal to
				// the index arrays' length.
				if (num2 == _values.Length)
				{
					EnsureCapacity(++_elementCount);
					endIndexes = _endIndexes;
				}
				else
				{
					_elementCount++;
				}
				_startIndexes[num2] = (endIndexes[num2] = index);
				_values[num2] = value;
			}
		}

		public IntervalArray()
		{
			_values = EmptyArray<T>.Instance;
		}

		/// <summary>
		/// The values array is stored as given, not copied, so the caller must not reuse it.
		/// </summary>
		internal IntervalArray(int[] startIndexes, int[] endIndexes, T[] values, int elementCount)
			: base(startIndexes, endIndexes, elementCount)
		{
			_values = values;
		}

		/// <summary>
		/// Returns the slot of the first block holding an equal value, not an element position.
		/// Remove turns it into a position through _startIndexes.
		/// </summary>
		public int IndexOf(T item)
		{
			return Array.IndexOf(_values, item, 0, _elementCount);
		}

		public sealed override void Clear()
		{
			base.Clear();
			_values = EmptyArray<T>.Instance;
		}

		internal sealed override void OnSplitted(int beforeIndex, int afterIndex)
		{
			_values[afterIndex] = _values[beforeIndex];
		}

		public bool Contains(T item)
		{
			return Array.IndexOf(_values, item, 0, _elementCount) >= 0;
		}

		/// <summary>
		/// Expands the runs into a dense array from position 0 up to the last block's end. Gaps are
		/// written as default(T) through Array.Clear. For block [2..3]=A, it writes default,
		/// default, A, A starting at arrayIndex.
		/// </summary>
		public void CopyTo(T[] array, int arrayIndex)
		{
			int[] startIndexes = _startIndexes;
			int[] endIndexes = _endIndexes;
			T[] values = _values;
			int num2;
			int num;
			for (int i = (num = 0); i < _elementCount; i++)
			{
				T val = values[i];
				int num3 = startIndexes[i];
				int num4 = endIndexes[i];
				if (num < num3)
				{
					num2 = num3 - num;
					Array.Clear(array, arrayIndex, num3 - num);
					arrayIndex += num2;
				}
				num = num4 + 1;
				num2 = num - num3;
				for (int j = 0; j < num2; j++)
				{
					array[arrayIndex++] = val;
				}
			}
		}

		/// <summary>
		/// Writes positions index..index + length - 1 to array[arrayIndex..]. Destination cells
		/// that fall under gaps are left as they were.
		/// </summary>
		public void CopyTo(T[] array, int arrayIndex, int index, int length)
		{
			int elementCount = _elementCount;
			int[] startIndexes = _startIndexes;
			int[] endIndexes = _endIndexes;
			T[] values = _values;
			int num = index + length - 1;
			int i = BinarySearch(index);
			if (i < 0)
			{
				i = ~i;
				if (i >= elementCount)
				{
					return;
				}
			}
			else
			{
				// index lies inside a block, so that block is written from index up to its end or
				// the range end, whichever comes first.
				int num2 = arrayIndex;
				int num3 = Math.Min(endIndexes[i], num);
				T val = values[i];
				for (int j = index; j <= num3; j++)
				{
					array[num2++] = val;
				}
				if (++i >= elementCount)
				{
					return;
				}
			}
			int k;
			while (i < elementCount)
			{
				if ((k = startIndexes[i]) > num)
				{
					break;
				}
				// Each later block lands at its offset from index, so gaps between blocks are
				// skipped in the destination.
				int num4 = arrayIndex + (k - index);
				int num5 = Math.Min(endIndexes[i], num);
				T val2 = values[i];
				for (int j = k; j <= num5; j++)
				{
					array[num4++] = val2;
				}
				i++;
			}
		}

		/// <summary>
		/// Yields only covered positions, run by run. Gaps are skipped, so the count of items
		/// yielded does not tell you their indexes.
		/// </summary>
		public IEnumerator<T> GetEnumerator()
		{
			int num = 0;
			while (num < _elementCount)
			{
				T val = _values[num];
				int num2 = _startIndexes[num];
				int num3 = _endIndexes[num];
				while (num2 <= num3)
				{
					yield return val;
					num2++;
				}
				val = default(T);
				num++;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// The list is addressed by position without a fixed end, so it reports the largest int as
		/// its count.
		/// </summary>
		int ICollection<T>.Count => int.MaxValue;

		bool ICollection<T>.IsReadOnly => false;

		void IList<T>.Insert(int index, T item)
		{
			InsertRange(index, 1);
			this[index] = item;
		}

		void IList<T>.RemoveAt(int index)
		{
			RemoveRange(index, 1);
		}

		void ICollection<T>.Add(T item)
		{
			// Appends right after the last covered position, opening a slot there first.
			int index = LastNonEmptyIndex() + 1;
			InsertRange(index, 1);
			this[index] = item;
		}

		bool ICollection<T>.Remove(T item)
		{
			int num = IndexOf(item);
			if (num >= 0)
			{
				// Removes one position at the start of the first block holding item.
				RemoveRange(_startIndexes[num], 1);
				return true;
			}
			return false;
		}

		internal sealed override bool CanMerge(int beforeIndex, int afterIndex)
		{
			T[] values = _values;
			return values[beforeIndex].Equals(values[afterIndex]);
		}

		/// <summary>
		/// Only _values is moved here, within the same array.
		/// </summary>
		internal sealed override void MoveIntervals(int fromIndex, int toIndex, int count)
		{
			Array.Copy(_values, fromIndex, _values, toIndex, count);
		}

		/// <summary>
		/// Copies only the covered runs of source[sourceIndex, sourceIndex + length) to the shifted
		/// positions in target. Target cells under source gaps keep their content, unlike Copy. For
		/// example, source [3..6]=A with sourceIndex 5, length 4 and targetIndex 20 fills 20..21
		/// with A.
		/// </summary>
		public static void CopyIgnoredEmpty(IntervalArray<T> source, int sourceIndex, IntervalArray<T> target, int targetIndex, int length)
		{
			int num = sourceIndex + length - 1;
			// When copying within one array and the source range ends at or after targetIndex, the
			// range is first snapshotted, so filling cannot read already-overwritten runs.
			if (source == target && num >= targetIndex)
			{
				source = new IntervalArray<T>();
				Copy(target, sourceIndex, source, sourceIndex, length);
			}
			int num2 = targetIndex - sourceIndex;
			int num3;
			int num5;
			T value;
			for (int num6 = source.NextNonEmptyBlockByIndex(sourceIndex - 1, out num3, out num5, out value); num6 >= 0 && num3 <= num; num6 = source.NextNonEmptyBlock(num6, out num3, out num5, out value))
			{
				if (num5 > num)
				{
					num5 = num;
				}
				target.Fill(num3 + num2, num5 - num3 + 1, value);
			}
		}

		/// <summary>
		/// Copies a range exactly: source gaps clear the target, and runs are placed at targetIndex
		/// + (position - sourceIndex). For example, source [0..9]=A with sourceIndex 2, length 3
		/// into an empty target at 10 gives one block [10..12]=A. Target blocks cut by the range
		/// are trimmed or split, and those wholly inside it are replaced.
		/// </summary>
		public static void Copy(IntervalArray<T> source, int sourceIndex, IntervalArray<T> target, int targetIndex, int length)
		{
			int num = source.BinarySearch(sourceIndex);
			int num2 = sourceIndex + length - 1;
			int num3 = source.BinarySearch(num2);
			// Both ends fall in the same source gap, so the whole target range is simply cleared.
			if (num3 == num && num3 < 0)
			{
				target.ClearInternal(targetIndex, length);
				return;
			}
			// Overlapping copy within one array goes through a temporary array at offset 0, so
			// source runs are read before they are overwritten.
			if (target == source && sourceIndex + length > targetIndex)
			{
				IntervalArray<T> intervalArray = new IntervalArray<T>();
				Copy(source, sourceIndex, intervalArray, 0, length);
				Copy(intervalArray, 0, source, targetIndex, length);
				return;
			}
			int[] startIndexes = source._startIndexes;
			int[] endIndexes = source._endIndexes;
			T[] values = source._values;
			// Leading source gap: clear the matching target stretch and narrow the range to start
			// at the first source block.
			if (num < 0)
			{
				num = ~num;
				int num4 = Math.Min(startIndexes[num] - sourceIndex, length);
				target.ClearInternal(targetIndex, num4);
				if (num4 == length)
				{
					return;
				}
				sourceIndex += num4;
				targetIndex += num4;
				length -= num4;
			}
			if (num3 < 0)
			{
				// Trailing gap: ~num3 - 1 is the last source block before the range end, and the
				// stretch after it is cleared in the target.
				num3 = ~num3 - 1;
				int num5 = Math.Min(num2 - endIndexes[num3], length);
				target.ClearInternal(targetIndex + length - num5, num5);
				if (num5 == length)
				{
					return;
				}
				length -= num5;
			}
			// num..num3 are the source slots to copy, so num6 counts them.
			int num6 = num3 - num + 1;
			int num7 = targetIndex + length - 1;
			int num8 = target.BinarySearch(targetIndex);
			bool flag = false;
			if (num8 < 0)
			{
				num8 = ~num8;
			}
			else if (target._startIndexes[num8] < targetIndex)
			{
				if (target._endIndexes[num8] > num7)
				{
					// One source run equal to the surrounding target block's value would change
					// nothing.
					if (num == num3 && target._values[num8].Equals(values[num]))
					{
						return;
					}
					int num9 = num8 + 1;
					target.CopyIntervals(num8, num9, target._elementCount - num8);
					target._elementCount++;
					target._startIndexes[num9] = num7 + 1;
					target._endIndexes[num9] = target._endIndexes[num8];
					target._values[num9] = target._values[num8];
					target._endIndexes[num8] = targetIndex - 1;
					num8++;
					flag = true;
				}
				else
				{
					target._endIndexes[num8] = targetIndex - 1;
					num8++;
				}
			}
			int num24;
			if (flag)
			{
				num24 = num8 - 1;
			}
			else
			{
				// num24 is the last target block touching the range. A block extending past the
				// range end keeps only its outer part and is excluded.
				num24 = target.BinarySearch(num7);
				if (num24 < 0)
				{
					num24 = ~num24 - 1;
				}
				else if (target._endIndexes[num24] > num7)
				{
					target._startIndexes[num24] = num7 + 1;
					num24--;
				}
			}
			// num10 counts target blocks lying wholly inside the range, which will be overwritten
			// or removed.
			int num10 = num24 - num8 + 1;
			// The first source run adjoins an equal target block ending at targetIndex - 1, so
			// that block is extended instead of copying the run.
			if (num8 > 0 && startIndexes[num] <= sourceIndex && targetIndex - 1 == target._endIndexes[num8 - 1] && values[num].Equals(target._values[num8 - 1]))
			{
				target._endIndexes[num8 - 1] = Math.Min(endIndexes[num] + targetIndex - sourceIndex, num7);
				num++;
				num6--;
			}
			if (num6 > 0)
			{
				// Likewise, the last source run joins an equal target block starting right after
				// the range.
				if (num24 + 1 < target._elementCount && endIndexes[num3] >= num2 && num7 + 1 == target._startIndexes[num24 + 1] && values[num3].Equals(target._values[num24 + 1]))
				{
					target._startIndexes[num24 + 1] = Math.Max(startIndexes[num3], sourceIndex) + targetIndex - sourceIndex;
					num3--;
					num6--;
				}
				if (num6 > 0)
				{
					// The tail after num24 is shifted by the difference between blocks copied and
					// blocks replaced. For example, 3 runs replacing 1 block moves the tail up by
					// 2.
					int num11 = num6 - num10;
					if (num11 != 0)
					{
						int num12 = target._elementCount + num11;
						if (num12 > target._startIndexes.Length)
						{
							int num13 = ArrayHelper.GrowSize(num12, int.MaxValue, target._startIndexes.Length);
							Array.Resize(ref target._startIndexes, num13);
							Array.Resize(ref target._endIndexes, num13);
							Array.Resize(ref target._values, num13);
						}
						int num14 = num24 + 1;
						int num15 = target._elementCount - num14;
						if (num15 > 0)
						{
							int num16 = num14 + num11;
							Array.Copy(target._startIndexes, num14, target._startIndexes, num16, num15);
							Array.Copy(target._endIndexes, num14, target._endIndexes, num16, num15);
							Array.Copy(target._values, num14, target._values, num16, num15);
						}
						// When capacity is at least double the new count, and the count is at
						// least 16, the arrays are resized to ArrayHelper.GrowSize's result for
						// that count.
						if (num12 >= 16 && num12 << 1 <= target._startIndexes.Length)
						{
							int num17 = ArrayHelper.GrowSize(num12, int.MaxValue, target._startIndexes.Length);
							Array.Resize(ref target._startIndexes, num17);
							Array.Resize(ref target._endIndexes, num17);
							Array.Resize(ref target._values, num17);
						}
						target._elementCount = num12;
					}
					Array.Copy(values, num, target._values, num8, num6);
					int[] startIndexes2 = target._startIndexes;
					int[] endIndexes2 = target._endIndexes;
					if (targetIndex != sourceIndex)
					{
						int num19;
						int num18 = num19 = targetIndex - sourceIndex;
						int num20 = num8 + num6;
						// Index translation can run in place unless this is the same array and the
						// source and target slot ranges overlap. In that case it goes through
						// temporary arrays.
						if (target != source || num >= num20 || num8 >= num + num6)
						{
							// The first copied run is clipped to start at sourceIndex and the last
							// to end at num2, then shifted by the offset.
							startIndexes2[num8] = Math.Max(sourceIndex, startIndexes[num]) + num18;
							endIndexes2[num8] = Math.Min(endIndexes[num], num2) + num19;
							num++;
							num8++;
							num20--;
							while (num8 < num20)
							{
								startIndexes2[num8] = startIndexes[num] + num18;
								endIndexes2[num8] = endIndexes[num] + num19;
								num++;
								num8++;
							}
							if (num8 == num20)
							{
								startIndexes2[num8] = startIndexes[num] + num18;
								endIndexes2[num8] = Math.Min(endIndexes[num], num2) + num19;
							}
						}
						else
						{
							int num21 = num6;
							int[] array = new int[num21];
							int[] array2 = new int[num21];
							for (int i = 0; i < num21; i++)
							{
								array[i] = startIndexes[num] + num18;
								array2[i] = endIndexes[num] + num19;
								num++;
							}
							Array.Copy(array, 0, startIndexes2, num8, num6);
							Array.Copy(array2, 0, endIndexes2, num8, num6);
						}
					}
					else
					{
						// A zero offset keeps the index values. Only the first start and the last
						// end need clipping, and the middle runs are bulk-copied.
						startIndexes2[num8] = Math.Max(sourceIndex, startIndexes[num]);
						switch (num6)
						{
						case 1:
							endIndexes2[num8] = Math.Min(endIndexes[num], num2);
							break;
						case 2:
							endIndexes2[num8] = endIndexes[num];
							num++;
							num8++;
							startIndexes2[num8] = startIndexes[num];
							endIndexes2[num8] = Math.Min(endIndexes[num], num2);
							break;
						default:
							endIndexes2[num8] = endIndexes[num];
							num++;
							num8++;
							num6 -= 2;
							Array.Copy(startIndexes, num, startIndexes2, num8, num6);
							Array.Copy(endIndexes, num, endIndexes2, num8, num6);
							num += num6;
							num8 += num6;
							startIndexes2[num8] = startIndexes[num];
							endIndexes2[num8] = Math.Min(endIndexes[num], num2);
							break;
						}
					}
					return;
				}
			}
			else if (num24 + 1 < target._elementCount && target._startIndexes[num24 + 1] == target._endIndexes[num8 - 1] + 1 && target._values[num24 + 1].Equals(target._values[num8 - 1]))
			{
				target._endIndexes[num8 - 1] = target._endIndexes[num24 + 1];
				num10++;
			}
			// Removes the num10 leftover target blocks from slot num8 by shifting the tail down.
			if (num10 > 0)
			{
				int num22 = num8 + num10;
				int num23 = target._elementCount - num22;
				Array.Copy(target._startIndexes, num22, target._startIndexes, num8, num23);
				Array.Copy(target._endIndexes, num22, target._endIndexes, num8, num23);
				Array.Copy(target._values, num22, target._values, num8, num23);
				target._elementCount -= num10;
			}
		}

		/// <summary>
		/// Fills only the gaps of [index, index + length) with value and returns how many positions
		/// were filled. For block [3..4], index 0 and length 8, it fills 0..2 and 5..7 and returns
		/// 6.
		/// </summary>
		public int FillIfEmpty(int index, int length, T value)
		{
			int num = index + length;
			int num2 = 0;
			do
			{
				int num3 = BinarySearch(index);
				if (num3 < 0)
				{
					int num4;
					if ((num3 = ~num3) >= _elementCount)
					{
						num4 = num - index;
						Fill(index, num4, value);
						return num2 + num4;
					}
					int num5;
					if ((num5 = _startIndexes[num3]) >= num)
					{
						num4 = num - index;
						Fill(index, num4, value);
						return num2 + num4;
					}
					// Skips the chain of directly adjacent blocks after the gap, so the next gap
					// can be found.
					int num6 = _endIndexes[num3] + 1;
					while (true)
					{
						if (num6 < num && ++num3 < _elementCount && _startIndexes[num3] == num6)
						{
							num6 = _endIndexes[num3] + 1;
							continue;
						}
						break;
					}
					num4 = num5 - index;
					Fill(index, num4, value);
					if (num6 >= num)
					{
						return num2 + num4;
					}
					num2 += num4;
					index = num6;
				}
				else
				{
					index = _endIndexes[num3] + 1;
					while (true)
					{
						if (index < num && ++num3 < _elementCount && _startIndexes[num3] == index)
						{
							index = _endIndexes[num3] + 1;
							continue;
						}
						break;
					}
				}
			}
			while (index < num);
			return num2;
		}

		public override void Fill(int index, int length)
		{
			Fill(index, length, default(T));
		}

		/// <summary>
		/// Sets every position of [index, index + length) to value as one run, absorbing an
		/// adjacent equal block before or after it. Blocks inside the range are removed through
		/// ClearInternal.
		/// </summary>
		public void Fill(int index, int length, T value)
		{
			int num = index + length;
			int num7 = BinarySearch(index);
			int num2 = num7;
			if (num7 >= 0)
			{
				// The range starts inside a block with the same value. That block is extended to
				// the range end after the rest of the range is cleared, or left alone when it
				// already covers it.
				if (value.Equals(_values[num7]))
				{
					if (_endIndexes[num7] < num)
					{
						if (length > 1)
						{
							ClearInternal(index + 1, length - 1);
						}
						_endIndexes[num7] = num - 1;
					}
					return;
				}
			}
			else
			{
				num7 = ~num7;
			}
			int num3;
			// The block before index ends at index - 1 with an equal value, so it is extended. It
			// also swallows the next block when that one starts exactly at the range end with the
			// same value.
			if (num7 > 0 && num7 < _elementCount && _endIndexes[num7 - 1] == index - 1 && value.Equals(_values[num7 - 1]))
			{
				ClearInternal(index, length);
				int num4 = _startIndexes[num7];
				if (num4 == num && value.Equals(_values[num7]))
				{
					int num5 = _endIndexes[num7];
					ClearInternal(num4, num5 - num4 + 1);
					_endIndexes[num7 - 1] = num5;
				}
				else
				{
					_endIndexes[num7 - 1] = num - 1;
				}
				return;
			}
			else if ((num3 = ((length == 1) ? num2 : BinarySearch(num - 1))) >= 0)
			{
				if (_elementCount > num3)
				{
					if (num3 < _elementCount - 1 && value.Equals(_values[num3 + 1]) && num == _startIndexes[num3 + 1])
					{
						ClearInternal(index, length);
						// The block is looked up again because ClearInternal may have shifted
						// block slots.
						_startIndexes[BinarySearch(num)] = index;
						return;
					}
					if (length == 1)
					{
						// A single-cell block is overwritten in place.
						if (_startIndexes[num3] == _endIndexes[num3])
						{
							_values[num3] = value;
							return;
						}
					}
					else if (value.Equals(_values[num3]))
					{
						// The block at the range end has the same value: clear the rest and pull
						// its start back to index.
						ClearInternal(index, length - 1);
						_startIndexes[BinarySearch(num - 1)] = index;
						return;
					}
				}
			}
			else
			{
				num3 = ~num3;
				if (num3 < _elementCount && num == _startIndexes[num3] && value.Equals(_values[num3]))
				{
					ClearInternal(index, length);
					_startIndexes[BinarySearch(num)] = index;
					return;
				}
			}
			// General case: clear the range, insert a one-cell block, then widen it to end at num
			// - 1.
			num7 = ClearInternal(index, length);
			if (num7 < 0)
			{
				num7 = ~num7;
			}
			InsertInternal(num7, index, value);
			if (length != 1)
			{
				_lastFoundIndex = num7;
				int num6 = BinarySearch(index);
				_endIndexes[num6] = num - 1;
			}
		}

		/// <summary>
		/// Copies the range, then clears only the source part not overwritten. For example, in one
		/// array with source 0, length 5 and target 3, it copies 0..4 to 3..7 and clears 0..2. With
		/// source 5, length 4 and target 3, it clears 7..8. Equal indexes do nothing.
		/// </summary>
		public static void Move(IntervalArray<T> source, int sourceIndex, IntervalArray<T> target, int targetIndex, int length)
		{
			if (source != target)
			{
				Copy(source, sourceIndex, target, targetIndex, length);
				source.ClearInternal(sourceIndex, length);
			}
			else if (sourceIndex < targetIndex)
			{
				Copy(source, sourceIndex, target, targetIndex, length);
				source.ClearInternal(sourceIndex, Math.Min(targetIndex - sourceIndex, length));
			}
			else if (sourceIndex > targetIndex)
			{
				Copy(source, sourceIndex, target, targetIndex, length);
				int num = sourceIndex + length;
				int num2 = Math.Max(sourceIndex, targetIndex + length);
				source.ClearInternal(num2, num - num2);
			}
		}

		/// <summary>
		/// Separate arrays or non-overlapping ranges swap through a temporary array with three
		/// copies. For overlapping ranges in one array, the part of the target range outside the
		/// source range is saved, source is copied over target, and the saved part is written back
		/// at target2.
		/// </summary>
		public static void Swap(IntervalArray<T> source, int sourceIndex, IntervalArray<T> target, int targetIndex, int length)
		{
			IntervalArray<T> intervalArray = new IntervalArray<T>();
			int num = sourceIndex + length - 1;
			int num2 = targetIndex + length - 1;
			if (source != target || sourceIndex >= num2 || targetIndex >= num)
			{
				Copy(source, sourceIndex, intervalArray, sourceIndex, length);
				Copy(target, targetIndex, source, sourceIndex, length);
				Copy(intervalArray, sourceIndex, target, targetIndex, length);
			}
			else if (sourceIndex != targetIndex)
			{
				int length2;
				int target2;
				if (sourceIndex < targetIndex)
				{
					// Moving forward, that part has num2 - num positions and is restored starting
					// at sourceIndex.
					length2 = num2 - num;
					target2 = sourceIndex;
				}
				else
				{
					length2 = sourceIndex - targetIndex;
					target2 = num - length2 + 1;
				}
				Copy(target, targetIndex, intervalArray, target2, length2);
				Copy(source, sourceIndex, target, targetIndex, length);
				Copy(intervalArray, target2, source, target2, length2);
			}
		}

		bool IEquatable<IntervalArray<T>>.Equals(IntervalArray<T> other)
		{
			return this == other;
		}

		public IntervalArray<T> Clone()
		{
			IntervalArray<T> intervalArray = new IntervalArray<T>();
			CopyTo(intervalArray);
			return intervalArray;
		}

		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Copies block slots entryIndex..entryIndex2 inclusive, so the positions keep their
		/// original indexes.
		/// </summary>
		internal IntervalArray<T> Clone(int entryIndex, int entryIndex2)
		{
			IntervalArray<T> intervalArray = new IntervalArray<T>();
			int length = entryIndex2 - entryIndex + 1;
			intervalArray._startIndexes = ArrayHelper.Clone(_startIndexes, entryIndex, length);
			intervalArray._endIndexes = ArrayHelper.Clone(_endIndexes, entryIndex, length);
			intervalArray._values = ArrayHelper.Clone(_values, entryIndex, length);
			intervalArray._elementCount = length;
			return intervalArray;
		}

		/// <summary>
		/// Replaces the other array's three arrays with clones of this array's first elementCount
		/// blocks.
		/// </summary>
		internal void CopyTo(IntervalArray<T> clonedArray)
		{
			int elementCount = _elementCount;
			clonedArray._startIndexes = ArrayHelper.Clone(_startIndexes, elementCount);
			clonedArray._endIndexes = ArrayHelper.Clone(_endIndexes, elementCount);
			clonedArray._values = ArrayHelper.Clone(_values, elementCount);
			clonedArray._elementCount = elementCount;
		}
	}
}
