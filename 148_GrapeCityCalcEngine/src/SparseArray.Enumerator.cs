using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.CalcEngine
{
	public partial class SparseArray<T>
	{
		#region Enumerator implementation

		/// <summary>
		/// Enumerator of a range of a SparseArray.
		/// Enumerates the non-empty items in the range.
		/// </summary>
		sealed class SparseArrayEnumerator : IEnumerator<T>
		{
			SparseArray<T> v_data;

			/// <summary>
			/// Array block index at which enumerate will start.
			/// </summary>
			int v_startBlockIndex;

			/// <summary>
			/// Array block index at which enumerate will stop.
			/// </summary>
			int v_stopBlockIndex;

			/// <summary>
			/// Array item index in startBlock at which enumerate will start.
			/// </summary>
			int v_startBlockItemIndex;

			/// <summary>
			/// Array item index in stopBlock at which enumerate will stop.
			/// </summary>
			int v_stopBlockItemIndex;

			/// <summary>
			/// Array block index at which array item is located.
			/// </summary>
			int v_blockIndex;

			/// <summary>
			/// Array item Index in SparseArrayBlock at which array item is located.
			/// </summary>
			int v_itemIndex;

			/// <summary>
			/// Enumerates non-empty items with indices from startIndex to stopIndex, inclusive.
			/// </summary>
			public SparseArrayEnumerator(SparseArray<T> data, int startIndex, int stopIndex)
			{
				Set(data, startIndex, stopIndex);
			}

			public SparseArrayEnumerator()
			{
			}

			public void Set(SparseArray<T> data, int startIndex, int stopIndex)
			{
				if (data != null)
				{
					v_data = data;
					// When stop comes before start, the start block is set past the table, so
					// MoveNext returns false straight away.
					v_startBlockIndex = stopIndex < startIndex ? v_data.v_data.Length : (startIndex >> DATA_LENGTH_LOG);
					v_stopBlockIndex = (stopIndex >> DATA_LENGTH_LOG);
					v_startBlockItemIndex = (startIndex & (DATA_LENGTH - 1));
					v_stopBlockItemIndex = (stopIndex & (DATA_LENGTH - 1));
					v_blockIndex = -1;
				}
			}

			public T Current
			{
				get
				{
					return v_data.v_data[v_blockIndex].v_items[v_itemIndex];
				}
			}

			public int ItemIndex
			{
				get
				{
					// This is correct only for sequence blocks. In a discrete block v_itemIndex is
					// a slot position, not an offset.
					return (v_blockIndex << DATA_LENGTH_LOG) + v_itemIndex;
				}
			}

			object IEnumerator.Current
			{
				get
				{
					return v_data.v_data[v_blockIndex].v_items[v_itemIndex];
				}
			}

			public void Dispose()
			{
			}

			public bool MoveNext()
			{
				var data_array = v_data.v_data;
				int dataLength = data_array.Length;
				SparseArrayBlock sparseData;

				// The first call positions on the start item; later calls advance one slot.
				if (v_blockIndex < 0)
				{
					if (v_startBlockIndex >= dataLength)
					{
						return false;
					}

					v_blockIndex = v_startBlockIndex;
					if ((sparseData = data_array[v_blockIndex]) != null)
					{
						if (sparseData.IsDiscreteMode)
						{
							// For a discrete start block, the search finds the first stored index
							// at or after the start.
							v_itemIndex = sparseData.FindArrayIndex(v_startBlockItemIndex);
							if (v_itemIndex < 0)
							{
								v_itemIndex = ~v_itemIndex;
								if (v_itemIndex >= sparseData.v_count)
								{
									v_itemIndex = 0;
									v_blockIndex++;
								}
							}
						}
						else
						{
							v_itemIndex = v_startBlockItemIndex;
						}
					}
					else
					{
						while (v_blockIndex < dataLength && data_array[v_blockIndex] == null)
						{
							v_blockIndex++;
						}
						v_itemIndex = 0;
					}
				}
				else
				{
					if (v_blockIndex >= dataLength)
					{
						return false;
					}

					sparseData = data_array[v_blockIndex];
					v_itemIndex++;
					if (sparseData == null || v_itemIndex >= sparseData.v_count)
					{
						v_itemIndex = 0;
						v_blockIndex++;
					}
				}

				// Skip empty items until an item is found or the stop position is reached
				while ((v_blockIndex < v_stopBlockIndex ||
					(v_blockIndex == v_stopBlockIndex && v_itemIndex <= v_stopBlockItemIndex)) && v_blockIndex < dataLength)
				{
					if ((sparseData = data_array[v_blockIndex]) == null)
					{
						v_blockIndex++;
						v_itemIndex = 0;
						while (v_blockIndex < dataLength && (sparseData = data_array[v_blockIndex]) == null)
						{
							v_blockIndex++;
						}
						if (v_blockIndex >= dataLength)
						{
							break;
						}
					}

					if (IsReferenceType)
					{
						while ((v_blockIndex < v_stopBlockIndex ||
							(v_blockIndex == v_stopBlockIndex && v_itemIndex <= v_stopBlockItemIndex)) &&
							v_itemIndex < sparseData.v_count &&
							sparseData.v_items[v_itemIndex] == null)
						{
							v_itemIndex++;
						}
					}
					else
					{
						while ((v_blockIndex < v_stopBlockIndex ||
							(v_blockIndex == v_stopBlockIndex && v_itemIndex <= v_stopBlockItemIndex)) &&
							(v_itemIndex < sparseData.v_count &&
							Object.Equals(sparseData.v_items[v_itemIndex], null)))
						{
							v_itemIndex++;
						}
					}

					// A live item was found in this block.
					if (v_itemIndex < sparseData.v_count)
					{
						break;
					}

					v_blockIndex++;
					v_itemIndex = 0;
					while (v_blockIndex < dataLength && (sparseData = data_array[v_blockIndex]) == null)
					{
						v_blockIndex++;
					}
				}

				// The stop bound and the table end are checked again, since the skip loop may have
				// gone past them.
				return (v_blockIndex < v_stopBlockIndex ||
					(v_blockIndex == v_stopBlockIndex && v_itemIndex <= v_stopBlockItemIndex)) && v_blockIndex < dataLength;
			}

			public void Reset()
			{
				v_blockIndex = -1;
			}
		}
		#endregion
	}
}
