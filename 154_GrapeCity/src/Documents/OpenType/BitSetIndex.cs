/*
 * Stores a set of code points as a key array where each key packs a start code point above ten low
 * bits: a nonzero low field is the byte length of a bitmap in Data at the paired index, while a
 * zero field marks a plain run whose negated length is the paired index. The list constructor
 * walks the ranges in order, and uses a bit-cost estimate to decide whether each range joins a
 * pending bitmap, starts a new one or becomes a run. MakeTable turns the pending ranges into one
 * bitmap. Contains binary-searches the keys, so the ranges must come in ascending order. Write,
 * GetSerializedSize and the pointer constructor share one little-endian layout: a header, the keys
 * with run indexes inline, then Data.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.OpenType
{
	internal class BitSetIndex
	{
		private const int bitsz = 48;
		private readonly int[] keys;
		/// <summary>
		/// For a bitmap key this is its byte offset into Data; for a run key it is minus the run
		/// length, or -32768 for a full chunk.
		/// </summary>
		private readonly short[] indexes;
		private readonly byte[] Data;
		/// <summary>
		/// Contains rejects code points outside these bounds before searching; they change only
		/// through FirstValue and LastValue, and until set both are 0.
		/// </summary>
		private int firstCodePoint;
		private int lastCodePoint;

		internal unsafe BitSetIndex(List<CodePointRange> table)
		{
			// list collects keys, list2 the bitmaps, list3 the indexes and list4 the ranges
			// waiting for the pending bitmap; num is that bitmap's cost in bits (span plus 48),
			// num3 the End of its last range or -1 when nothing is pending, and num4 the total
			// Data bytes.
			var list = new List<int>();
			var list2 = new List<byte[]>();
			var list3 = new List<short>();
			var list4 = new List<CodePointRange>();
			int num = 0;
			int num2 = table.Count - 1;
			int num3 = -1;
			int num4 = 0;
			if (num2 >= 0)
			{
				int i = 0;
				while (true)
				{
					var segmentTable = table[i];
					int codePoint = segmentTable.Start;
					int start = segmentTable.End;
					int num5 = 0;
					if (num3 >= 0)
					{
						// Cost if the pending bitmap is stretched from its last End through this
						// range; the 8232 cap keeps (8232 - 48 + 7) >> 3 = 1023 bytes, the largest
						// length the ten key bits can hold.
						num5 = num + start - num3;
						if (num5 > 8232)
						{
							MakeTable(list4, ref num4, ref num, list, list3, list2);
							num5 = 0;
						}
					}
					int num6;
					CodePointRange segmentTable2;
					int num7;
					int num8;
					int num9;
					int num10;
					if (i == num2)
					{
						bool flag = false;
						if (num5 != 0)
						{
							// For the last range, it joins only if the extended bitmap, rounded to
							// whole bytes, costs no more than the current one plus 48 bits for a
							// separate entry.
							if (((num5 + 7) & 0x7FFFFFF8) <= (((num + 7) & 0x7FFFFFF8) + 48))
							{
								list4.Add(segmentTable);
								num = num5;
								flag = true;
							}
							MakeTable(list4, ref num4, ref num, list, list3, list2);
						}
						if (!flag)
						{
							SetBitsForSegment(codePoint, start, list, list3);
						}
						break;
					}
					num6 = start - codePoint + 1;
					// num11 is the cost of a new bitmap holding just this range, e.g. End - Start
					// = 9 gives 10 + 48 = 58.
					int num11 = num6 + 48;
					segmentTable2 = table[i + 1];
					// Rounds up to a multiple of 8 bits, e.g. 13 becomes 16; num8 starts as the
					// bits needed to reach the next range's End.
					num7 = (num + 7) & 0x7FFFFFF8;
					num8 = segmentTable2.End - start;
					num9 = 0;
					num10 = 0;
					if (num5 != 0)
					{
						num10 = ((num5 + 7) & 0x7FFFFFF8) + 48;
						num9 = num5 + num8;
						if (num9 > 8232)
						{
							num9 = 0;
						}
					}
					// num8 becomes the cost of keeping the pending bitmap plus a new one covering
					// this and the next range; num7 becomes the pending cost plus two 48-bit run
					// entries for them.
					num8 += num7 + num11;
					num7 += 96;
					// When a third range exists, the run-based estimates get one more entry and
					// the bitmap-based ones at most 48 bits of the gap to it.
					if (i + 1 < num2)
					{
						var segmentTable3 = table[i + 2];
						num7 += 48;
						if (num10 != 0)
						{
							num10 += 48;
						}
						int num12 = Math.Min(48, segmentTable3.End - segmentTable2.End);
						num8 += num12;
						if (num9 != 0)
						{
							num9 += num12;
						}
					}
					num9 = ((num9 + 7) & 0x7FFFFFF8);
					num8 = ((num8 + 7) & 0x7FFFFFF8);
					// Extends the pending bitmap only when one of the two extension estimates is
					// no larger than both other choices.
					if ((num9 != 0 && num9 <= num7 && num9 <= num8) || (num10 != 0 && num10 <= num7 && num10 <= num8))
					{
						list4.Add(segmentTable);
						num = num5;
						num3 = start;
					}
					else
					{
						if (num5 != 0)
						{
							MakeTable(list4, ref num4, ref num, list, list3, list2);
						}
						// After any pending bitmap is flushed, a new bitmap is started when it
						// beats two run entries; otherwise the range becomes a run.
						if (num8 <= num7)
						{
							list4.Add(segmentTable);
							num = num11;
							num3 = start;
						}
						else
						{
							SetBitsForSegment(codePoint, start, list, list3);
							num3 = -1;
						}
					}
					i++;
				}
			}
			keys = list.ToArray();
			indexes = list3.ToArray();
			// The bitmaps are concatenated in the order their keys were added, so the offsets
			// stored by MakeTable point into this buffer.
			Data = new byte[num4];
			fixed (byte* pData = Data)
			{
				byte* pData2 = pData;
				for (int j = 0; j < list2.Count; j++)
				{
					byte[] array = list2[j];
					int num13 = array.Length;
					CoreUtilities.CopyArrayToPointer(pData2, array, num13);
					pData2 += num13;
				}
			}
		}

		/// <summary>
		/// Receives a range's Start and End: i = Start - End - 1 is minus the length, e.g. 10..14
		/// gives -5, and Contains then matches offsets 0 to 4; runs longer than 32768 are split
		/// into -32768 chunks.
		/// </summary>
		private static void SetBitsForSegment(int codePoint, int start, List<int> keys, List<short> indexes)
		{
			int i;
			for (i = codePoint - start - 1; i < -32768; i += 32768)
			{
				keys.Add(codePoint << 10);
				indexes.Add(-32768);
				codePoint += 32768;
			}
			keys.Add(codePoint << 10);
			indexes.Add((short)i);
		}

		private static unsafe void MakeTable(List<CodePointRange> table, ref int totalBitArray, ref int offset, List<int> keys, List<short> indexes, List<byte[]> tables)
		{
			// offset minus 48 is the span in bits, e.g. 13 bits gives (13 + 7) >> 3 = 2 bytes.
			int num = ((offset - 48 + 7) >> 3);
			var array = new byte[num];
			int codePoint = table[0].Start;
			keys.Add((codePoint << 10) | num);
			// The checked cast throws OverflowException once the Data offset no longer fits in a
			// short.
			indexes.Add(checked((short)totalBitArray));
			tables.Add(array);
			totalBitArray += num;
			offset = 0;
			fixed (byte* ptr = array)
			{
				byte* ptr2 = ptr;
				for (int i = 0; i < table.Count; i++)
				{
					var segmentTable = table[i];
					// Bit positions count from the first pending Start; for 3..20, single bits 3-7
					// and 16-20 are set and byte 1 is filled whole.
					int num2 = segmentTable.Start - codePoint;
					int num3 = segmentTable.End - codePoint;
					while (num2 <= num3 && (num2 & 7) != 0)
					{
						ref byte reference = ref ptr2[num2 >> 3];
						reference |= (byte)(1 << (num2 & 7));
						num2++;
					}
					while (num3 >= num2 && (num3 & 7) != 7)
					{
						ref byte reference = ref ptr2[num3 >> 3];
						reference |= (byte)(1 << (num3 & 7));
						num3--;
					}
					if (num2 < num3)
					{
						num3 = ((num3 + 1) >> 3);
						for (num2 >>= 3; num2 < num3; num2++)
						{
							ptr2[num2] = byte.MaxValue;
						}
					}
				}
			}
			// Empties the pending list so that, with offset reset above, the next bitmap starts
			// fresh.
			table.Clear();
		}

		internal int FirstValue
		{
			get
			{
				return firstCodePoint;
			}
			set
			{
				firstCodePoint = value;
			}
		}

		internal int LastValue
		{
			get
			{
				return lastCodePoint;
			}
			set
			{
				lastCodePoint = value;
			}
		}

		internal bool Contains(int codePoint)
		{
			if (codePoint < firstCodePoint || codePoint > lastCodePoint)
			{
				return false;
			}
			var pKeys = keys;
			// The 1023 low bits make every key with the same start compare at or below this one,
			// so the search lands on the last key whose start is at or below codePoint.
			int key = (codePoint << 10) + 1023;
			int i = 0;
			var upperBound = pKeys.Length - 1;
			int result = -1;
			int keyValue = 0;
			while (i <= upperBound)
			{
				int num = (i + upperBound) >> 1;
				keyValue = pKeys[num];
				if (key < keyValue)
				{
					upperBound = num - 1;
					continue;
				}
				i = num + 1;
				if (i <= upperBound && codePoint >= pKeys[i] >> 10)
				{
					continue;
				}
				result = num;
				break;
			}
			if (result >= 0)
			{
				result = indexes[result];
				i = codePoint - (keyValue >> 10);
				upperBound = (keyValue & 1023) << 3;
				// A zero byte length marks a run: the code point is in it while offset plus the
				// negative length is below zero.
				if (upperBound == 0)
				{
					return i + result < 0;
				}
				if (i < upperBound)
				{
					return (Data[result + (i >> 3)] & (1 << (i & 7))) != 0;
				}
			}
			return false;
		}

		internal int GetSerializedSize()
		{
			var array = keys;
			int num = array.Length;
			// 6-byte header, 4 bytes per key and 2 more for each run key, matching what Write
			// emits.
			int num2 = 6 + num * 4 + Data.Length;
			for (int i = 0; i < num; i++)
			{
				if ((array[i] & 0x3FF) == 0)
				{
					num2 += 2;
				}
			}
			return num2;
		}

		internal unsafe BitSetIndex(ref byte* pData)
		{
			byte* ptr = pData;
			// Reads the key count and Data length; the run count at offset 2 is not needed here.
			int num = LittleEndian.ReadUInt16AsInt32(ptr);
			int num2 = LittleEndian.ReadUInt16AsInt32(ptr + 4);
			ptr += 6;
			var array = new int[num];
			keys = array;
			var array2 = new short[num];
			indexes = array2;
			int num3 = 0;
			for (int i = 0; i < num; i++)
			{
				int num4 = LittleEndian.ReadInt32(ptr);
				array[i] = num4;
				int num5 = num4 & 0x3FF;
				if (num5 == 0)
				{
					array2[i] = LittleEndian.ReadInt16(ptr + 4);
					ptr += 6;
				}
				else
				{
					// Bitmap offsets are not serialized, so they are rebuilt by summing byte
					// lengths in key order.
					array2[i] = (short)num3;
					num3 += num5;
					ptr += 4;
				}
			}
			Data = CoreUtilities.CopyToNewArray(ptr, num2);
			// Moves the caller's pointer past this index so the next structure can be read.
			pData = ptr + num2;
		}

		internal unsafe void Write(ref byte* pData)
		{
			var array = keys;
			var array2 = indexes;
			int num = array.Length;
			int num2 = 0;
			for (int i = 0; i < num; i++)
			{
				if ((array[i] & 0x3FF) == 0)
				{
					num2++;
				}
			}
			int num3 = Data.Length;
			byte* ptr = pData;
			LittleEndian.WriteUInt16(ptr, num);
			LittleEndian.WriteUInt16(ptr + 2, num2);
			LittleEndian.WriteUInt16(ptr + 4, num3);
			ptr += 6;
			for (int j = 0; j < num; j++)
			{
				int num4 = array[j];
				LittleEndian.WriteInt32(ptr, num4);
				ptr += 4;
				if ((num4 & 0x3FF) == 0)
				{
					LittleEndian.WriteInt16(ptr, array2[j]);
					ptr += 2;
				}
			}
			CoreUtilities.CopyArrayToPointer(ptr, Data, num3);
			pData = ptr + num3;
		}
	}
}
