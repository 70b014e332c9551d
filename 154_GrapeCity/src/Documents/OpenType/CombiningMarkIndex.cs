/*
 * Finds the span record that covers a code point and derives a combining class from it. Both
 * constructors keep the spans in order, fill an 8192-slot table so that code points below 0x2000
 * resolve by direct lookup, and record in lastBlockIndex the first span that reaches 0x2000.
 * FindRangeIndex binary-searches upward from there for larger code points, so the spans must be
 * ascending and must not overlap.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.OpenType
{
	internal class CombiningMarkIndex
	{
		internal SpanRecord[] Entries;
		private readonly int[] block;
		private readonly int lastBlockIndex;

		internal unsafe CombiningMarkIndex(List<SpanRecord> list)
		{
			var array = list.ToArray();
			Entries = array;
			block = new int[0x2000];
			fixed (int* pBlock = block)
			{
				int* pBlock2 = pBlock;
				// Slots that no span covers keep an int with all bits set, which reads as -1,
				// meaning no span.
				CoreUtilities.FillWithOnes((long*)pBlock2);
				int num = -1;
				for (int i = 0; i < array.Length; i++)
				{
					var spanRecord = array[i];
					int num2 = spanRecord.Start;
					if (num2 < 0x2000)
					{
						// A span covers Start through Start + Length inclusive, so num3 is an
						// exclusive end; a span ending past slot 8191 is clipped and becomes the
						// search start.
						int num3 = spanRecord.Length + num2 + 1;
						if (num3 < 8193)
						{
							for (; num2 < num3; num2++)
							{
								pBlock2[num2] = i;
							}
						}
						else
						{
							while (num2 < 0x2000)
							{
								pBlock2[num2] = i;
								num2++;
							}
							num = i;
							break;
						}
					}
					else if (num < 0)
					{
						// The first span lying wholly above the table starts the search.
						num = i;
						break;
					}
				}
				if (num < 0)
				{
					// When no span reaches 0x2000, the search starts at the last span.
					num = array.Length - 1;
				}
				lastBlockIndex = num;
			}
		}

		internal unsafe CombiningMarkIndex(Stream stream)
		{
			int count = stream.ReadByte();
			count = (count << 8) | stream.ReadByte();
			// Each record takes six bytes and is decoded by SpanRecord.
			byte[] data = BitFlags.bi(stream, count * 6);
			var entries = new SpanRecord[count];
			Entries = entries;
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
						var spanRecord = new SpanRecord(ptr);
						entries[i] = spanRecord;
						ptr += 6;
						int num2 = spanRecord.Start;
						if (num2 < 0x2000)
						{
							int num3 = spanRecord.Length + num2 + 1;
							if (num3 > 0x2000)
							{
								num = i;
								num3 = 0x2000;
							}
							for (; num2 < num3; num2++)
							{
								pBlock2[num2] = i;
							}
						}
						else if (num < 0)
						{
							num = i;
						}
					}
					if (num < 0)
					{
						num = entries.Length - 1;
					}
					lastBlockIndex = num;
				}
			}
		}

		internal byte GetCombiningClass(int index, int codePoint)
		{
			var spanRecord = Entries[index];
			// Kind 255 gives every code point in the span Value; otherwise classes alternate, e.g.
			// Start 0x300, Value 230, Kind 220 gives 230 for 0x300 and 220 for 0x301.
			if (spanRecord.Kind == 255)
			{
				return spanRecord.Value;
			}
			if (((codePoint - spanRecord.Start) & 1) == 0)
			{
				return spanRecord.Value;
			}
			return spanRecord.Kind;
		}

		internal int FindRangeIndex(int codePoint)
		{
			if (codePoint < 0x2000)
			{
				return block[codePoint];
			}
			var table = Entries;
			int i = lastBlockIndex;
			int num = table.Length - 1;
			// An empty table (its data missing) holds no code point.
			if (num < 0)
				return -1;
			// Code points below the first searched Start or past the last End give -1 without a
			// search.
			if (codePoint < table[i].Start || codePoint > table[num].End)
			{
				return -1;
			}
			while (i <= num)
			{
				int num2 = (i + num) >> 1;
				if (codePoint < table[num2].Start)
				{
					num = num2 - 1;
				}
				else if (codePoint > table[num2].End)
				{
					i = num2 + 1;
				}
				else
				{
					return num2;
				}
			}
			return -1;
		}
	}
}
