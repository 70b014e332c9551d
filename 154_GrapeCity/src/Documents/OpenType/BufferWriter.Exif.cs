using System;

namespace GrapeCity.Documents.OpenType;

/// <summary>
/// The writes the Exif values use when they stage their data and fill their entries. The flag of
/// the byte writes pads an odd length to an even one (TIFF offsets are word aligned); the flag of
/// <see cref="Advance"/> fills the skipped bytes with zeros.
/// </summary>
internal partial class BufferWriter
{
    internal unsafe void Advance(int count, bool zeroFill)
    {
        if (count <= 0)
            return;
        byte* p = Reserve(count);
        if (zeroFill)
            new Span<byte>(p, count).Clear();
    }

    private void PadToEven(int count, bool pad)
    {
        if (pad && (count & 1) != 0)
            WriteByte(0);
    }

    internal unsafe void WriteBytes(byte[] values, int count, bool pad)
    {
        fixed (byte* p = values)
            WriteBytesFromPointer(p, Math.Min(count, values.Length));
        PadToEven(count, pad);
    }

    internal unsafe void WriteSBytes(sbyte[] values, int count, bool pad)
    {
        fixed (sbyte* p = values)
            WriteBytesFromPointer((byte*)p, Math.Min(count, values.Length));
        PadToEven(count, pad);
    }

    internal void WriteSByte(sbyte value) => WriteByte((byte)value);

    /// <summary>Writes count bytes of the text (ASCII, zero filled past its end).</summary>
    internal void WriteString(string text, int count, bool pad)
    {
        for (int i = 0; i < count; i++)
            WriteByte(text != null && i < text.Length ? (byte)text[i] : 0);
        PadToEven(count, pad);
    }

    internal void WriteInt16(int value) => WriteUInt16(value & 0xFFFF);

    internal void WriteInt16Array(short[] values, int count)
    {
        for (int i = 0; i < count; i++) WriteUInt16(values[i] & 0xFFFF);
    }

    internal void WriteUInt16Array(ushort[] values, int count)
    {
        for (int i = 0; i < count; i++) WriteUInt16(values[i]);
    }

    internal void WriteUInt32sAsUInt16s(uint[] values, int count)
    {
        for (int i = 0; i < count; i++) WriteUInt16((int)(values[i] & 0xFFFF));
    }

    internal void WriteInt32Array(int[] values, int count)
    {
        for (int i = 0; i < count; i++) WriteInt32(values[i]);
    }

    internal void WriteUInt32Array(uint[] values, int count)
    {
        for (int i = 0; i < count; i++) WriteUInt32(values[i]);
    }

    internal void WriteInt32Pair(int first, int second)
    {
        WriteInt32(first);
        WriteInt32(second);
    }

    internal void WriteUInt32Pair(uint first, uint second)
    {
        WriteUInt32(first);
        WriteUInt32(second);
    }

    /// <summary>Writes count pairs (numerator, denominator) from the flat array.</summary>
    internal void WriteInt32PairArray(int[] values, int count)
    {
        for (int i = 0; i < 2 * count; i++) WriteInt32(values[i]);
    }

    internal void WriteUInt32PairArray(uint[] values, int count)
    {
        for (int i = 0; i < 2 * count; i++) WriteUInt32(values[i]);
    }

    internal void WriteSingleArray(float[] values, int count)
    {
        for (int i = 0; i < count; i++) WriteSingle(values[i]);
    }

    internal void WriteDoubleArray(double[] values, int count)
    {
        for (int i = 0; i < count; i++) WriteDouble(values[i]);
    }
}
