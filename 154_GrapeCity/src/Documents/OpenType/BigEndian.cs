/*
 * Reads big-endian integers, fixed-point numbers and timestamps from raw byte pointers,
 * most-significant byte first, and copies runs of 16-bit units with the two bytes of each unit
 * swapped. Most readers come in two forms, one taking the pointer alone and one adding a byte
 * offset, and both assemble the value the same way with shifts and ORs. No method checks bounds,
 * so callers must keep every byte read inside their buffer.
 */
using System;
using System.Runtime.CompilerServices;
namespace GrapeCity.Documents.OpenType;

internal static class BigEndian
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe int ReadByte(byte* data, int offset)
	{
		// Returns the byte zero-extended, 0..255; ReadSByte sign-extends instead, so 0xFF gives
		// 255 here and -1 there.
		return data[offset];
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe int ReadSByte(byte* data, int offset)
	{
		return (sbyte)data[offset];
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe uint ReadUInt16AsUInt32(byte* data)
	{
		// The two bytes form 0..65535 with no sign extension, e.g. 0x12 0x34 gives 0x1234 (4660).
		return (uint)((*data << 8) | data[1]);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe uint ReadUInt16AsUInt32(byte* data, int offset)
	{
		return (uint)((data[offset] << 8) | data[offset + 1]);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe ushort ReadUInt16BigEndian(byte* data)
	{
		return (ushort)((*data << 8) | data[1]);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe ushort ReadUInt16BigEndian(byte* data, int offset)
	{
		return (ushort)((data[offset] << 8) | data[offset + 1]);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe int ReadUInt16AsInt32(byte* data)
	{
		return (*data << 8) | data[1];
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe int ReadUInt16AsInt32(byte* data, int offset)
	{
		return (data[offset] << 8) | data[offset + 1];
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe int ReadInt16AsInt32(byte* data)
	{
		// The cast to short sign-extends the 16-bit value before widening, so 0xFF 0xFE gives -2
		// rather than the 65534 that ReadUInt16AsInt32 returns.
		return (short)((*data << 8) | data[1]);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe int ReadInt16AsInt32(byte* data, int offset)
	{
		return (short)((data[offset] << 8) | data[offset + 1]);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe short ReadInt16(byte* data)
	{
		return (short)((*data << 8) | data[1]);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe short ReadInt16(byte* data, int offset)
	{
		return (short)((data[offset] << 8) | data[offset + 1]);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe void CopySwappingBytes(byte* source, byte* destination, int count)
	{
		// count counts 16-bit units, not bytes; this loop swaps four units (8 bytes) per pass and
		// the loop below handles the remaining 0 to 3 units one at a time, so count 6 does one
		// 8-byte pass and then two 2-byte passes.
		while (count >= 4)
		{
			*destination = source[1];
			destination[1] = *source;
			destination[2] = source[3];
			destination[3] = source[2];
			destination[4] = source[5];
			destination[5] = source[4];
			destination[6] = source[7];
			destination[7] = source[6];
			source += 8;
			destination += 8;
			count -= 4;
		}
		while (count != 0)
		{
			*destination = source[1];
			destination[1] = *source;
			source += 2;
			destination += 2;
			count--;
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe int ReadUInt24AsInt32(byte* data)
	{
		// Three bytes give 0..16777215 with no sign extension, e.g. 0x01 0x02 0x03 gives 0x010203.
		return ((*data << 8) | data[1]) << 8 | data[2];
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe int ReadUInt24AsInt32(byte* data, int offset)
	{
		return ((data[offset] << 8) | data[offset + 1]) << 8 | data[offset + 2];
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe uint ReadUInt32(byte* data)
	{
		return ((uint)((((*data << 8) | data[1]) << 8 | data[2]) << 8) | data[3]);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe uint ReadUInt32(byte* data, int offset)
	{
		return ((uint)((((data[offset] << 8) | data[offset + 1]) << 8 | data[offset + 2]) << 8) | data[offset + 3]);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe int ReadInt32(byte* data)
	{
		// Assembled as unsigned and then reinterpreted, so a first byte of 0x80 or more yields a
		// negative int.
		uint num = (uint)((((*data << 8) | data[1]) << 8 | data[2]) << 8 | data[3]);
		return (int)num;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe int ReadInt32(byte* data, int offset)
	{
		uint num = (uint)((((data[offset] << 8) | data[offset + 1]) << 8 | data[offset + 2]) << 8 | data[offset + 3]);
		return (int)num;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe float ReadFixed16Dot16(byte* data)
	{
		uint num = (uint)((((*data << 8) | data[1]) << 8 | data[2]) << 8 | data[3]);
		// 16.16 fixed point is the signed 32-bit value divided by 65536, so 0x00 0x01 0x80 0x00
		// gives 1.5 and 0xFF 0xFF 0x00 0x00 gives -1.
		return (int)num / 65536f;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe float ReadFixed16Dot16(byte* data, int offset)
	{
		uint num = (uint)((((data[offset] << 8) | data[offset + 1]) << 8 | data[offset + 2]) << 8 | data[offset + 3]);
		return (int)num / 65536f;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe float ReadFixed2Dot30(byte* data)
	{
		// Only two bytes are read and placed in the top 16 bits, so the result equals the signed
		// 16-bit value divided by 16384; 0x40 0x00 gives 0x40000000 / 2^30 = 1.0 and 0xC0 0x00
		// gives -1.0.
		int num = (*data << 24) | (data[1] << 16);
		return (float)((double)num / 1073741824.0);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe float ReadFixed2Dot30(byte* data, int offset)
	{
		int num = (data[offset] << 24) | (data[offset + 1] << 16);
		return (float)((double)num / 1073741824.0);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe DateTime ReadDateTime(byte* data)
	{
		// Assembles an unsigned 64-bit count of seconds from eight bytes; any count above
		// 8589934591 (2^33 - 1) returns UnicodeData.Epoch1904 unchanged instead of being added.
		ulong num = (((((((ulong)*data << 8 | data[1]) << 8 | data[2]) << 8 | data[3]) << 8 | data[4]) << 8 | data[5]) << 8 | data[6]) << 8 | data[7];
		if (num > 8589934591L)
		{
			return UnicodeData.Epoch1904;
		}
		// Each second is 10,000,000 ticks of 100 ns, so a count of 60 advances the epoch by one
		// minute; the cap above keeps the product far below long.MaxValue.
		return UnicodeData.Epoch1904.AddTicks((long)num * 10000000L);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe DateTime ReadDateTime(byte* data, int offset)
	{
		// Same decoding as the pointer-only overload, starting at data + offset.
		ulong num = (((((((ulong)data[offset] << 8 | data[offset + 1]) << 8 | data[offset + 2]) << 8 | data[offset + 3]) << 8 | data[offset + 4]) << 8 | data[offset + 5]) << 8 | data[offset + 6]) << 8 | data[offset + 7];
		if (num > 8589934591L)
		{
			return UnicodeData.Epoch1904;
		}
		return UnicodeData.Epoch1904.AddTicks((long)num * 10000000L);
	}
}
