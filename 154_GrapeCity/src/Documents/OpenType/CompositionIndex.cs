/*
 * Holds composition pairs: record i says Composites[i] decomposes into LeftCodes[i] followed by
 * RightCodes[i]. LookupSingle maps a composite back to its record, through a direct table below
 * 0x2000 and a binary search above it, which relies on the records being ascending by composite.
 * Compose goes the other way and binary-searches SortedIndices, a permutation of record numbers
 * ordered by left code and then right code. Both constructors fill the same arrays, one from a
 * list and one from 9-byte stream records.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GrapeCity.Documents.OpenType
{
	internal class CompositionIndex
	{
		internal int[] Composites;
		internal int[] SortedIndices;
		internal int[] LeftCodes;
		internal int[] RightCodes;
		/// <summary>
		/// Maps each composite below 0x2000 to its record, with -1 where there is none; a later
		/// record with the same composite overwrites an earlier one.
		/// </summary>
		private readonly int[] block;
		/// <summary>
		/// Index of the first record whose composite is 0x2000 or more, or the last record when
		/// there is none; LookupSingle starts its search there.
		/// </summary>
		private readonly int firstLargeIndex;
		private readonly int lastIndex;

		internal unsafe CompositionIndex(List<TripleRecord> list)
		{
			int count = list.Count;
			LeftCodes = new int[count];
			RightCodes = new int[count];
			Composites = new int[count];
			SortedIndices = new int[count];
			lastIndex = count - 1;
			block = new int[0x2000];
			fixed (int* pBlock = block)
			{
				int* pBlock2 = pBlock;
				CoreUtilities.FillWithOnes((long*)pBlock2);
				int num = -1;
				for (int i = 0; i < count; i++)
				{
					var record = list[i];
					LeftCodes[i] = record.Low;
					RightCodes[i] = record.High;
					SortedIndices[i] = i;
					int key = record.Key;
					Composites[i] = key;
					if (key < 0x2000)
					{
						pBlock2[key] = i;
					}
					else if (num < 0)
					{
						num = i;
					}
				}
				if (num < 0)
				{
					num = count - 1;
				}
				firstLargeIndex = num;
			}
			// Only the permutation is sorted; the record arrays keep their order, so the record
			// numbers from LookupSingle stay valid.
			Array.Sort(SortedIndices, new PairComparer(LeftCodes, RightCodes));
		}

		internal int LookupSingle(int codePoint)
		{
			if (codePoint < 0x2000)
			{
				return block[codePoint];
			}
			var composites = Composites;
			int low = firstLargeIndex;
			int high = lastIndex;
			// An empty table (its data missing) maps nothing.
			if (high < 0)
				return -1;
			if (codePoint >= composites[low] && codePoint <= composites[high])
			{
				// Upper-bound search: it ends with high on the last record whose composite is at
				// or below codePoint, which is returned only if it is equal.
				while (low <= high)
				{
					int mid = (low + high) >> 1;
					if (codePoint < composites[mid])
					{
						high = mid - 1;
					}
					else
					{
						low = mid + 1;
					}
				}
				if (high >= 0 && composites[high] == codePoint)
				{
					return high;
				}
			}
			return -1;
		}

		internal unsafe CompositionIndex(Stream stream)
		{
			int count = stream.ReadByte();
			count = (count << 8) | stream.ReadByte();
			byte[] data = BitFlags.bi(stream, count * 9);
			LeftCodes = new int[count];
			SortedIndices = new int[count];
			RightCodes = new int[count];
			Composites = new int[count];
			lastIndex = count - 1;
			block = new int[0x2000];
			fixed (byte* pData = data)
			{
				fixed (int* pBlock = block)
				{
					int* pBlock2 = pBlock;
					CoreUtilities.FillWithOnes((long*)pBlock2);
					byte* ptr = pData;
					int num = -1;
					for (int i = 0; i < count; i++)
					{
						var record = new TripleRecord(ptr);
						LeftCodes[i] = record.Low;
						RightCodes[i] = record.High;
						SortedIndices[i] = i;
						int key = record.Key;
						Composites[i] = key;
						if (key < 0x2000)
						{
							pBlock2[key] = i;
						}
						else if (num < 0)
						{
							num = i;
						}
						ptr += 9;
					}
					if (num < 0)
					{
						num = count - 1;
					}
					firstLargeIndex = num;
				}
			}
			Array.Sort(SortedIndices, new PairComparer(LeftCodes, RightCodes));
		}

		internal int Compose(int first, int second)
		{
			int[] left = LeftCodes;
			int[] right = RightCodes;
			int[] sorted = SortedIndices;
			int low = 0;
			int high = lastIndex;
			while (low <= high)
			{
				int mid = (low + high) >> 1;
				int index = sorted[mid];
				int code = left[index];
				// Finds the last sorted position whose (left, right) pair is at or below (first,
				// second).
				if (first < code || (first == code && second < right[index]))
				{
					high = mid - 1;
				}
				else
				{
					low = mid + 1;
				}
			}
			// Several records can share a pair; the first composite that UnicodeTables.IsCombining
			// accepts wins, checking the found position and then equal neighbours, and -1 follows
			// if none is accepted.
			if (high >= 0 && right[sorted[high]] == second && left[sorted[high]] == first)
			{
				int[] composites = Composites;
				int composite = composites[sorted[high]];
				if (UnicodeTables.IsCombining(composite))
				{
					return composite;
				}
				for (int i = high - 1; i >= 0 && right[sorted[i]] == second && left[sorted[i]] == first; i--)
				{
					composite = composites[sorted[i]];
					if (UnicodeTables.IsCombining(composite))
					{
						return composite;
					}
				}
				for (int i = high + 1; i <= lastIndex && right[sorted[i]] == second && left[sorted[i]] == first; i++)
				{
					composite = composites[sorted[i]];
					if (UnicodeTables.IsCombining(composite))
					{
						return composite;
					}
				}
			}
			return -1;
		}

		private class PairComparer : IComparer<int>
		{
			private readonly int[] first;
			private readonly int[] second;

			public PairComparer(int[] first, int[] second)
			{
				this.first = first;
				this.second = second;
			}

			/// <summary>
			/// Orders record numbers by the first array and breaks ties by the second, using
			/// differences of the stored codes.
			/// </summary>
			public int Compare(int x, int y)
			{
				int result = first[x] - first[y];
				if (result == 0)
				{
					result = second[x] - second[y];
				}
				return result;
			}
		}
	}
}
