/*
 * Collects low-level helpers for font work: float classification, size bucketing, packed bit
 * arrays, fast memory comparison and copying over pointers, conversion between code points and
 * UTF-16 strings, and a scoring rule for choosing the nearest font. The bit-array helpers share
 * one layout, with bit i in word i >> 5 at position i & 31, and GetWordCount gives the same word
 * count that CreateBitArray allocates. FindClosestFont scores every other candidate with
 * ComputeFontDistance and returns the one with the lowest score. The pointer helpers do no bounds
 * checking.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Text;
namespace GrapeCity.Documents.OpenType;

internal static class CoreUtilities
{
	internal static unsafe bool IsNanOrInfinity(float value)
	{
		// Clears the sign bit of the raw IEEE bits and compares against the all-ones exponent
		// 0x7F800000; any value at or above it is an infinity or a NaN.
		return (*(int*)(&value) & 0x7FFFFFFF) >= 2139095040;
	}

	/// <summary>
	/// Returns the index of the highest set bit, clamped to 0..15: values below 2, negatives
	/// included, give 0, 1000 falls in 512..1023 and gives 9, and anything from 32768 up gives 15.
	/// </summary>
	internal static int GetSizeClass(int value)
	{
		int num;
		if (value < 256)
		{
			if (value < 16)
			{
				if (value < 4)
				{
					num = ((value >= 2) ? 1 : 0);
				}
				else
				{
					num = ((value < 8) ? 2 : 3);
				}
			}
			else if (value < 64)
			{
				num = ((value < 32) ? 4 : 5);
			}
			else
			{
				num = ((value < 128) ? 6 : 7);
			}
		}
		else if (value < 4096)
		{
			if (value < 1024)
			{
				num = ((value < 512) ? 8 : 9);
			}
			else
			{
				num = ((value < 2048) ? 10 : 11);
			}
		}
		else if (value < 16384)
		{
			num = ((value < 8192) ? 12 : 13);
		}
		else
		{
			num = ((value < 32768 /*0x8000*/) ? 14 : 15);
		}
		return num;
	}

	public static uint[] CreateBitArray(int bitCount)
	{
		// Returns null rather than an empty array for zero or negative counts; otherwise one uint
		// per 32 bits, so 33 bits need 2 words.
		if (bitCount <= 0)
		{
			return null;
		}
		return new uint[(bitCount + 31) / 32];
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static int GetWordCount(int bitCount)
	{
		if (bitCount <= 0)
		{
			return 0;
		}
		return (bitCount + 31) / 32;
	}

	internal static unsafe void ClearBits(uint[] bits, int bitCount)
	{
		// Zeros whole words only, four words per pass; the array must hold at least
		// GetWordCount(bitCount) words.
		int num = GetWordCount(bitCount);
		fixed (uint* ptr = bits)
		{
			uint* ptr2 = ptr;
			while (num >= 4)
			{
				*ptr2 = 0u;
				ptr2[1] = 0u;
				ptr2[2] = 0u;
				ptr2[3] = 0u;
				num -= 4;
				ptr2 += 4;
			}
			while (num > 0)
			{
				*ptr2 = 0u;
				num--;
				ptr2++;
			}
		}
	}

	internal static unsafe void ClearBitRange(uint[] bits, int start, int end)
	{
		// num is the word holding bit start (start / 32 for non-negative start) and num2 the
		// number of words from there through the word holding bit end - 1. Whole words are zeroed,
		// so neighbouring bits in those words are cleared too: start 40 and end 70 give word 1 and
		// two words, clearing bits 32..95.
		int num = GetWordCount(start + 1) - 1;
		int num2 = GetWordCount(end) - num;
		fixed (uint* ptr = bits)
		{
			uint* ptr2 = ptr + num;
			while (num2 >= 4)
			{
				*ptr2 = 0u;
				ptr2[1] = 0u;
				ptr2[2] = 0u;
				ptr2[3] = 0u;
				num2 -= 4;
				ptr2 += 4;
			}
			while (num2 > 0)
			{
				*ptr2 = 0u;
				num2--;
				ptr2++;
			}
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool GetBit(uint[] bits, int index)
	{
		// The word index is index >> 5 and the bit position index & 31, so index 37 tests bit 5 of
		// word 1.
		return (bits[index >> 5] & (1 << (index & 0x1F))) != 0;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void SetBit(uint[] bits, int index)
	{
		bits[index >> 5] |= (uint)(1 << (index & 0x1F));
	}

	internal static unsafe void FillWithOnes(long* buffer)
	{
		// Writes 256 passes of 16 longs, 4096 longs or 32768 bytes in all, so the buffer must be
		// at least that large.
		long num = -1L;
		for (int i = 0; i < 256 /*0x100*/; i++)
		{
			*buffer = num;
			buffer[1] = num;
			buffer[2] = num;
			buffer[3] = num;
			buffer[4] = num;
			buffer[5] = num;
			buffer[6] = num;
			buffer[7] = num;
			buffer[8] = num;
			buffer[9] = num;
			buffer[10] = num;
			buffer[11] = num;
			buffer[12] = num;
			buffer[13] = num;
			buffer[14] = num;
			buffer[15] = num;
			buffer += 16 /*0x10*/;
		}
	}

	internal static unsafe bool BytesEqual(byte* first, byte* second, int length)
	{
		long* ptr = (long*)first;
		long* ptr2 = (long*)second;
		// The mask rounds length down to a multiple of 128 bytes (16 longs) and drops the sign
		// bit; each block ORs the XORs of its pairs into two accumulators and tests them once.
		long* ptr3 = (long*)(first + (length & 0x7FFFFF80));
		while ((nint)ptr < (nint)ptr3)
		{
			long num = *ptr ^ *ptr2;
			long num2 = ptr[1] ^ ptr2[1];
			num |= ptr[2] ^ ptr2[2];
			num2 |= ptr[3] ^ ptr2[3];
			num |= ptr[4] ^ ptr2[4];
			num2 |= ptr[5] ^ ptr2[5];
			num |= ptr[6] ^ ptr2[6];
			num2 |= ptr[7] ^ ptr2[7];
			num |= ptr[8] ^ ptr2[8];
			num2 |= ptr[9] ^ ptr2[9];
			num |= ptr[10] ^ ptr2[10];
			num2 |= ptr[11] ^ ptr2[11];
			num |= ptr[12] ^ ptr2[12];
			num2 |= ptr[13] ^ ptr2[13];
			num |= ptr[14] ^ ptr2[14];
			num2 |= ptr[15] ^ ptr2[15];
			if ((num | num2) != 0L)
			{
				return false;
			}
			ptr += 16 /*0x10*/;
			ptr2 += 16 /*0x10*/;
		}
		// Then whole 8-byte words up to length rounded down to a multiple of 8, then the last
		// length & 7 bytes one at a time; length 141 gives one 128-byte block, one long and 5
		// single bytes.
		ptr3 = (long*)(first + (length & 0x7FFFFFF8));
		while ((nint)ptr < (nint)ptr3)
		{
			if (*ptr != *ptr2)
			{
				return false;
			}
			ptr++;
			ptr2++;
		}
		first = (byte*)ptr;
		second = (byte*)ptr2;
		for (length &= 7; length != 0; length--)
		{
			if (*first != *second)
			{
				return false;
			}
			first++;
			second++;
		}
		return true;
	}

	internal static unsafe byte[] CopyToNewArray(byte* source, int length)
	{
		// Copies exactly length bytes into a new array of that size, since the destination size
		// passed equals the copy size.
		byte[] array = new byte[length];
		fixed (byte* ptr = array)
		{
			ulong size = (uint)length;
			Buffer.MemoryCopy(source, ptr, size, size);
		}
		return array;
	}

	internal static unsafe void CopyPointerToArray(byte* source, byte[] destination, int length)
	{
		fixed (byte* ptr = destination)
		{
			ulong size = (uint)length;
			Buffer.MemoryCopy(source, ptr, size, size);
		}
	}

	internal static unsafe void CopyArrayToPointer(byte* destination, byte[] source, int length)
	{
		fixed (byte* ptr = source)
		{
			ulong size = (uint)length;
			Buffer.MemoryCopy(ptr, destination, size, size);
		}
	}

	internal static unsafe void CopyArrayToArray(byte[] source, byte[] destination, int sourceOffset, int length)
	{
		ulong size = (uint)length;
		fixed (byte* ptr = source)
		{
			fixed (byte* ptr2 = destination)
			{
				// Reads from source starting at sourceOffset and always writes to the start of
				// destination; both arrays stay pinned for the copy.
				Buffer.MemoryCopy(ptr + sourceOffset, ptr2, size, size);
			}
		}
	}

	internal static int RoundUpToPowerOfTwo(int value)
	{
		// Values below 32 become 32; values from 32 to 16383 are decremented, their highest bit is
		// smeared downward and 1 is added, so 100 becomes 99, then 127, then 128, while an exact
		// 64 stays 64. Values of 16384 or more are returned unchanged.
		if (value < 32 /*0x20*/)
		{
			value = 32 /*0x20*/;
		}
		else if (value < 16384)
		{
			value--;
			value |= value >> 1;
			value |= value >> 2;
			value |= value >> 4;
			value |= value >> 8;
			value++;
		}
		return value;
	}

	internal static string CodePointsToString(int[] codePoints, int start, int count)
	{
		// The first pass counts UTF-16 units, one per code point below 0x10000 and two for the
		// rest, so the array is sized before the second pass fills it.
		int num = 0;
		int num2 = start + count;
		for (int i = start; i < num2; i++)
		{
			if (codePoints[i] < 65536 /*0x10000*/)
			{
				num++;
			}
			else
			{
				num += 2;
			}
		}
		char[] array = new char[num];
		num = 0;
		for (int j = start; j < num2; j++)
		{
			int num3 = codePoints[j];
			if (num3 < 65536 /*0x10000*/)
			{
				array[num] = (char)num3;
			}
			else
			{
				// Splits into a surrogate pair: 0x1F600 minus 0x10000 is 0xF600, whose top 10 bits
				// 0x3D give the high unit 0xD83D and whose low 10 bits 0x200 give the low unit
				// 0xDE00.
				num3 -= 65536 /*0x10000*/;
				array[num] = (char)((num3 >> 10) + 55296);
				num++;
				array[num] = (char)((num3 & 0x3FF) + 56320);
			}
			num++;
		}
		return new string(array);
	}

	/// <summary>
	/// Same two-pass encoding as CodePointsToString, over the whole list.
	/// </summary>
	internal static string CodePointListToString(List<int> codePoints)
	{
		int num = 0;
		int count = codePoints.Count;
		for (int i = 0; i < count; i++)
		{
			if (codePoints[i] < 65536 /*0x10000*/)
			{
				num++;
			}
			else
			{
				num += 2;
			}
		}
		char[] array = new char[num];
		num = 0;
		for (int j = 0; j < count; j++)
		{
			int num2 = codePoints[j];
			if (num2 < 65536 /*0x10000*/)
			{
				array[num] = (char)num2;
			}
			else
			{
				num2 -= 65536 /*0x10000*/;
				array[num] = (char)((num2 >> 10) + 55296);
				num++;
				array[num] = (char)((num2 & 0x3FF) + 56320);
			}
			num++;
		}
		return new string(array);
	}

	internal static int[] StringToCodePoints(string text)
	{
		int length = text.Length;
		List<int> list = new List<int>(length);
		for (int i = 0; i < length; i++)
		{
			int num = text[i];
			// Chars below 0xD800 and from 0xE000 up are kept as they are; a high surrogate
			// 0xD800..0xDBFF must be followed by a low surrogate 0xDC00..0xDFFF, and a lone low
			// surrogate or a high surrogate at the end is passed to ErrorThrower.ThrowErrorText04.
			if (num < 55296)
			{
				list.Add(num);
			}
			else if (num < 56320)
			{
				i++;
				if (i == length)
				{
					ErrorThrower.ThrowErrorText04(text);
				}
				int num2 = text[i];
				if (num2 >= 56320 && num2 < 57344)
				{
					// 56613888 folds both surrogate bases and the 0x10000 offset into one
					// constant: 0xD83D then 0xDE00 gives (55357 << 10) + 56832 - 56613888 = 128512
					// = 0x1F600.
					list.Add((num << 10) + num2 - 56613888);
				}
				else
				{
					ErrorThrower.ThrowErrorText04(text);
				}
			}
			else if (num >= 57344)
			{
				list.Add(num);
			}
			else
			{
				ErrorThrower.ThrowErrorText04(text);
			}
		}
		return list.ToArray();
	}

	internal static int AppendCodePoints(string text, List<int> codePoints)
	{
		// The starting count makes the return value the number of code points appended; decoding
		// follows the same rules as StringToCodePoints.
		int count = codePoints.Count;
		int length = text.Length;
		for (int i = 0; i < length; i++)
		{
			int num = text[i];
			if (num < 55296)
			{
				codePoints.Add(num);
			}
			else if (num < 56320)
			{
				i++;
				if (i == length)
				{
					ErrorThrower.ThrowErrorText04(text);
				}
				int num2 = text[i];
				if (num2 >= 56320 && num2 < 57344)
				{
					codePoints.Add((num << 10) + num2 - 56613888);
				}
				else
				{
					ErrorThrower.ThrowErrorText04(text);
				}
			}
			else if (num >= 57344)
			{
				codePoints.Add(num);
			}
			else
			{
				ErrorThrower.ThrowErrorText04(text);
			}
		}
		return codePoints.Count - count;
	}

	internal static Font FindClosestFont(Font font, IEnumerable<Font> candidates, bool wantBold = true, bool wantItalic = true)
	{
		if (candidates == null)
		{
			return null;
		}
		List<Tuple<Font, int>> list = new List<Tuple<Font, int>>();
		foreach (Font candidate in candidates)
		{
			// The font itself is skipped, so a sequence holding only that font returns null.
			if (font != candidate)
			{
				list.Add(new Tuple<Font, int>(candidate, ComputeFontDistance(font, candidate, wantBold, wantItalic, false, false)));
			}
		}
		if (list.Count <= 0)
		{
			return null;
		}
		// Sorting ascending by distance puts the closest candidate at list[0]; List.Sort is not
		// stable, so input order does not settle ties between equal scores.
		list.Sort((Tuple<Font, int> x, Tuple<Font, int> y) => x.Item2 - y.Item2);
		return list[0].Item1;
	}

	internal static int ComputeFontDistance(Font font, Font candidate, bool wantBold, bool wantItalic, bool wantVertical, bool wantGposSubs)
	{
		byte[] array = font.Panose;
		byte[] array2 = candidate.Panose;
		// The first PANOSE byte weighs 4096 per step of difference and the next nine weigh 256
		// each, so both arrays must hold at least 10 bytes.
		int num = Math.Abs(array[0] - array2[0]) << 12;
		for (int i = 1; i < 10; i++)
		{
			num += Math.Abs(array[i] - array2[i]) << 8;
		}
		// Subtraction binds tighter than the shift, so this adds 16 times the absolute FamilyClass
		// difference.
		num += Math.Abs((short)font.FamilyClass - (short)candidate.FamilyClass << 4);
		bool fontBold = candidate.FontBold;
		// A requested style the candidate lacks costs 256; otherwise a style that differs from the
		// font costs 64. With wantBold, a non-bold candidate adds 256 even when the font is not
		// bold either.
		if (wantBold && !fontBold)
		{
			num += 256;
		}
		else if (fontBold != font.FontBold)
		{
			num += 64;
		}
		bool fontItalic = candidate.FontItalic;
		if (wantItalic && !fontItalic)
		{
			num += 256;
		}
		else if (fontItalic != font.FontItalic)
		{
			num += 64;
		}
		// A pitch mismatch adds 5000; lacking vertical support or GPOS substitution adds 10000 or
		// 20000, but only when the caller asks for that feature.
		if (font.IsFixedPitch != candidate.IsFixedPitch)
		{
			num += 5000;
		}
		if (wantVertical && !candidate.IsVerticalFont)
		{
			num += 10000;
		}
		if (wantGposSubs && !candidate.HasGposSubsTable)
		{
			num += 20000;
		}
		return num;
	}
}
