/*
 * Reads and writes little-endian integers and floating-point values through raw byte pointers,
 * least-significant byte first. Each 32- and 64-bit member checks alignment: an address that is a
 * multiple of the value's size gets a single typed load or store, and any other address is
 * assembled or split byte by byte. The 16- and 24-bit members always work byte by byte. Nothing
 * checks bounds, so the caller owns the buffer and its length.
 */
using System.Runtime.CompilerServices;
namespace GrapeCity.Documents.OpenType;

internal static class LittleEndian
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe short ReadInt16(byte* data)
	{
		return (short)(*data | (data[1] << 8));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe int ReadInt16AsInt32(byte* data)
	{
		// The short cast sign-extends, so 0xFE 0xFF gives -2, while ReadUInt16AsInt32 returns
		// 65534 for the same bytes.
		return (int)(short)(*data | (data[1] << 8));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe ushort ReadUInt16(byte* data)
	{
		return (ushort)(*data | (data[1] << 8));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe int ReadUInt16AsInt32(byte* data)
	{
		return *data | (data[1] << 8);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe int ReadInt24(byte* data)
	{
		uint num = (uint)(*data | (data[1] << 8) | (data[2] << 16));
		// Sign-extends the 24-bit value by filling the top byte with ones when bit 23 is set, so
		// 0xFF 0xFF 0xFF gives -1 and 0x00 0x00 0x80 gives -8388608.
		if (num >= 8388608)
		{
			num |= 0xFF000000u;
		}
		return (int)num;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe int ReadUInt24(byte* data)
	{
		return *data | (data[1] << 8) | (data[2] << 16);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe int ReadInt32(byte* data)
	{
		int result = default(int);
		// An address divisible by 4 is read as one int; otherwise the four bytes are combined, low
		// byte first.
		if (((ulong)data & 3uL) == 0L)
		{
			result = *(int*)data;
		}
		else
		{
			result = (*data | (data[1] << 8) | (data[2] << 16) | (data[3] << 24));
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe uint ReadUInt32(byte* data)
	{
		uint result = 0u;
		if (((ulong)data & 3uL) == 0L)
		{
			result = *(uint*)data;
		}
		else
		{
			result = (uint)(*data | (data[1] << 8) | (data[2] << 16) | (data[3] << 24));
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe long ReadInt64(byte* data)
	{
		long result = 0L;
		if (((ulong)data & 7uL) == 0L)
		{
			result = *(long*)data;
		}
		else
		{
			uint num = (uint)(*data | (data[1] << 8) | (data[2] << 16) | (data[3] << 24));
			uint num2 = (uint)(data[4] | (data[5] << 8) | (data[6] << 16) | (data[7] << 24));
			// The low word is zero-extended and the high word shifted into the upper 32 bits, so
			// 01 00 00 00 02 00 00 00 gives 0x0000000200000001.
			result = num | ((long)num2 << 32);
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe float ReadSingle(byte* data)
	{
		float result;
		if (((ulong)data & 3uL) == 0L)
		{
			result = *(float*)data;
		}
		else
		{
			uint num = (uint)(*data | (data[1] << 8) | (data[2] << 16) | (data[3] << 24));
			// Reinterprets the assembled bits as a float without any numeric conversion, so 00 00
			// 80 3F gives 1.0f.
			result = *(float*)(&num);
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe double ReadDouble(byte* data)
	{
		double result;
		if (((ulong)data & 7uL) == 0L)
		{
			result = *(double*)data;
		}
		else
		{
			uint num = (uint)(*data | (data[1] << 8) | (data[2] << 16) | (data[3] << 24));
			uint num2 = (uint)(data[4] | (data[5] << 8) | (data[6] << 16) | (data[7] << 24));
			ulong num3 = num | ((ulong)num2 << 32);
			// Same bit reinterpretation over 64 bits, so the double keeps its exact pattern.
			result = *(double*)(&num3);
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe void WriteInt16(byte* data, int value)
	{
		*data = (byte)value;
		// Only the low 16 bits of value are stored and the rest are dropped, so 0x12345 writes
		// 0x45 0x23.
		data[1] = (byte)(value >> 8);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe void WriteInt16(byte* data, short value)
	{
		*data = (byte)value;
		// Widening keeps the sign, but only bits 8..15 survive the byte cast, so -2 writes 0xFE
		// 0xFF.
		data[1] = (byte)((int)value >> 8);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe void WriteUInt16(byte* data, int value)
	{
		*data = (byte)value;
		data[1] = (byte)(value >> 8);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe void WriteUInt16(byte* data, ushort value)
	{
		*data = (byte)value;
		data[1] = (byte)(value >> 8);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe void WriteInt24(byte* data, int value)
	{
		*data = (byte)value;
		// Stores the low 24 bits; WriteUInt24 produces the same bytes, so -1 writes 0xFF 0xFF
		// 0xFF, which ReadInt24 reads back as -1.
		data[1] = (byte)(value >> 8);
		data[2] = (byte)(value >> 16);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe void WriteUInt24(byte* data, int value)
	{
		*data = (byte)value;
		data[1] = (byte)(value >> 8);
		data[2] = (byte)(value >> 16);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe void WriteInt32(byte* data, int value)
	{
		// Aligned addresses get one 4-byte store and return early; other addresses are written
		// byte by byte, low byte first.
		if (((ulong)data & 3uL) == 0L)
		{
			*(int*)data = value;
			return;
		}
		*data = (byte)value;
		data[1] = (byte)(value >> 8);
		data[2] = (byte)(value >> 16);
		data[3] = (byte)(value >> 24);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe void WriteUInt32(byte* data, uint value)
	{
		if (((ulong)data & 3uL) == 0L)
		{
			*(int*)data = (int)value;
			return;
		}
		*data = (byte)value;
		data[1] = (byte)(value >> 8);
		data[2] = (byte)(value >> 16);
		data[3] = (byte)(value >> 24);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe void WriteInt64(byte* data, long value)
	{
		if (((ulong)data & 7uL) == 0L)
		{
			*(long*)data = value;
			return;
		}
		*data = (byte)value;
		data[1] = (byte)(value >> 8);
		data[2] = (byte)(value >> 16);
		data[3] = (byte)(value >> 24);
		data[4] = (byte)(value >> 32);
		data[5] = (byte)(value >> 40);
		data[6] = (byte)(value >> 48);
		data[7] = (byte)(value >> 56);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe void WriteSingle(byte* data, float value)
	{
		if (((ulong)data & 3uL) == 0L)
		{
			*(float*)data = value;
			return;
		}
		// Takes the float's raw bits so the byte path writes the same pattern the aligned store
		// would.
		uint num = *(uint*)(&value);
		*data = (byte)num;
		data[1] = (byte)(num >> 8);
		data[2] = (byte)(num >> 16);
		data[3] = (byte)(num >> 24);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static unsafe void WriteDouble(byte* data, double value)
	{
		if (((ulong)data & 7uL) == 0L)
		{
			*(double*)data = value;
			return;
		}
		// Takes the double's raw 64 bits so the byte path matches the aligned store.
		ulong num = (ulong)(*(long*)(&value));
		*data = (byte)num;
		data[1] = (byte)(num >> 8);
		data[2] = (byte)(num >> 16);
		data[3] = (byte)(num >> 24);
		data[4] = (byte)(num >> 32);
		data[5] = (byte)(num >> 40);
		data[6] = (byte)(num >> 48);
		data[7] = (byte)(num >> 56);
	}
}
