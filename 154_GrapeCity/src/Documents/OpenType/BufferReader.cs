/*
 * Decodes integers, rationals, floats and ASCII strings from a contiguous byte region through a
 * raw pointer. The region comes from AttachPointer, which reads caller-owned memory in place, or
 * from LoadFrom, which reads a stream into a pinned managed array the reader owns. That array is
 * reused on later loads and unpinned in Dispose. Instance readers check Position plus the value
 * size against Length, throw past the end, advance Position and pick the byte order from
 * BigEndian. The static helpers decode at any pointer in a fixed order, with no bounds check and
 * no position change.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace GrapeCity.Documents.OpenType;

internal class BufferReader : IDisposable
{
    /// <summary>
    /// Managed array filled by LoadFrom, pinned through bufferHandle while ownsBuffer is true so
    /// that dataPointer into it stays valid.
    /// </summary>
    private byte[] buffer;

    /// <summary>
    /// Start of the readable region, either the pinned buffer or memory given to AttachPointer;
    /// null until one of them runs, and again after Dispose.
    /// </summary>
    private unsafe byte* dataPointer;

    private GCHandle bufferHandle;

    private int position;

    /// <summary>
    /// Count of readable bytes from dataPointer; it stays 0 until a region is set, so any
    /// fixed-size read throws ReadBeyondBufferEnd before then.
    /// </summary>
    private int length;

    private bool bigEndian;

    /// <summary>
    /// True only while this reader holds a pinned handle it must free. AttachPointer never sets it,
    /// so the caller keeps that memory alive and releases it.
    /// </summary>
    private bool ownsBuffer;

    internal unsafe byte* DataPointer => dataPointer;

    internal int Position
    {
        get
        {
            return position;
        }
        set
        {
            position = value;
        }
    }

    internal int Length => length;

    internal bool BigEndian
    {
        get
        {
            return bigEndian;
        }
        set
        {
            bigEndian = value;
        }
    }

    internal BufferReader()
    {
    }

    ~BufferReader()
    {
    }

    /// <summary>
    /// Unpins and drops only an owned array; attached memory is just forgotten. With dataPointer
    /// already null the cleanup is skipped, so a second call is harmless.
    /// </summary>
    public unsafe void Dispose()
    {
        if (dataPointer != null)
        {
            dataPointer = null;
            length = 0;
            if (ownsBuffer)
            {
                ownsBuffer = false;
                bufferHandle.Free();
                buffer = null;
            }
        }
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Any owned pinned buffer is released first so its handle does not leak, then reading restarts
    /// at offset 0 over size bytes of the caller's memory.
    /// </summary>
    internal unsafe void AttachPointer(byte* data, int size)
    {
        if (ownsBuffer)
        {
            ownsBuffer = false;
            bufferHandle.Free();
            buffer = null;
        }
        dataPointer = data;
        length = size;
        position = 0;
    }

    /// <summary>
    /// Restarts at offset 0 and fills the region from stream. An owned buffer that is already large
    /// enough is reused without re-pinning; a smaller one is unpinned and replaced. Length is taken
    /// from BitFlags.bk's return value, so reads are bounded by that rather than by count. A count
    /// of 0 or less leaves an empty region.
    /// </summary>
    internal unsafe void LoadFrom(Stream stream, int count)
    {
        position = 0;
        length = 0;
        if (ownsBuffer)
        {
            if (buffer.Length >= count)
            {
                if (count > 0)
                {
                    length = BitFlags.bk(stream, buffer, 0, count);
                }
                return;
            }
            ownsBuffer = false;
            dataPointer = null;
            bufferHandle.Free();
        }
        if (count <= 0)
        {
            return;
        }
        // GetBufferSize over-sizes the array so that somewhat larger later loads can reuse it.
        buffer = new byte[GetBufferSize(count)];
        length = BitFlags.bk(stream, buffer, 0, count);
        // Pinning keeps the garbage collector from moving the array while dataPointer points into
        // it.
        bufferHandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
        dataPointer = (byte*)bufferHandle.AddrOfPinnedObject().ToPointer();
        ownsBuffer = true;
    }

    /// <summary>
    /// Requests under 2048 get a fixed 3072 bytes. Requests under 131071 get 1.5 times the size, so
    /// 10000 gives 5000 * 3 = 15000. Larger requests get exactly the size asked for.
    /// </summary>
    private static int GetBufferSize(int size)
    {
        if (size < 2048)
        {
            size = 3072;
        }
        else if (size < 131071)
        {
            size = size >> 1;
            size *= 3;
        }
        return size;
    }

    /// <summary>
    /// Returns a pointer into the region and advances past count bytes without copying. The pointer
    /// is only good while the region lives, until a reallocating LoadFrom, AttachPointer or
    /// Dispose. A count of 0 or less returns null and leaves Position alone.
    /// </summary>
    internal unsafe byte* ReadBytesPointer(int count)
    {
        if (count <= 0)
        {
            return null;
        }
        int start = position;
        int end = start + count;
        if (end > length)
        {
            throw new Exception(GrapeCity.Documents.Imaging.Localization.Strings.ReadBeyondBufferEnd);
        }
        position = end;
        return dataPointer + start;
    }

    /// <summary>
    /// Consumes count bytes but builds the string from the first count - 1, dropping the last byte
    /// as the terminator. Count 6 over "Hello" plus a zero byte gives "Hello" and advances 6. Count
    /// 1 gives an empty string but still advances one byte.
    /// </summary>
    internal unsafe string? ReadAsciiString(int count)
    {
        int start = position;
        int end = start + count;
        count--;
        if (end > length)
        {
            throw new Exception(GrapeCity.Documents.Imaging.Localization.Strings.ReadBeyondBufferEnd);
        }
        position = end;
        if (count > 0)
        {
            return new string((sbyte*)dataPointer, start, count, Encoding.ASCII);
        }
        return string.Empty;
    }

    /// <summary>
    /// Static form with the same last-byte drop, but with no bounds check or position; counts of 0
    /// or 1 give an empty string.
    /// </summary>
    internal static unsafe string? ReadAsciiStringAt(byte* data, int count)
    {
        if (count > 1)
        {
            return new string((sbyte*)data, 0, count - 1, Encoding.ASCII);
        }
        return string.Empty;
    }

    internal unsafe int ReadByte()
    {
        int start = position;
        int end = start + 1;
        if (end > length)
        {
            throw new Exception(GrapeCity.Documents.Imaging.Localization.Strings.ReadBeyondBufferEnd);
        }
        position = end;
        return dataPointer[start];
    }

    internal unsafe int ReadSByte()
    {
        int start = position;
        int end = start + 1;
        if (end > length)
        {
            throw new Exception(GrapeCity.Documents.Imaging.Localization.Strings.ReadBeyondBufferEnd);
        }
        position = end;
        // The sbyte view sign-extends, so 0xFF reads as -1 instead of 255.
        return ((sbyte*)dataPointer)[start];
    }

    internal unsafe int ReadUInt16()
    {
        int start = position;
        int end = start + 2;
        if (end > length)
        {
            throw new Exception(GrapeCity.Documents.Imaging.Localization.Strings.ReadBeyondBufferEnd);
        }
        position = end;
        byte* ptr = dataPointer + start;
        // With BigEndian the first byte is the high one, so 0x12 0x34 reads as 0x1234; otherwise
        // it reads as 0x3412.
        if (bigEndian)
        {
            return (*ptr << 8) | ptr[1];
        }
        return *ptr | (ptr[1] << 8);
    }

    internal static unsafe int ReadUInt16BigEndian(byte* data)
    {
        return (*data << 8) | data[1];
    }

    internal static unsafe int ReadUInt16LittleEndian(byte* data)
    {
        return *data | (data[1] << 8);
    }

    internal unsafe int ReadInt16()
    {
        int start = position;
        int end = start + 2;
        if (end > length)
        {
            throw new Exception(GrapeCity.Documents.Imaging.Localization.Strings.ReadBeyondBufferEnd);
        }
        position = end;
        byte* ptr = dataPointer + start;
        if (bigEndian)
        {
            // The short cast sign-extends the 16-bit result, so 0xFF 0xFE in big-endian order
            // gives -2 rather than 65534.
            return (short)((*ptr << 8) | ptr[1]);
        }
        return (short)(*ptr | (ptr[1] << 8));
    }

    internal static unsafe int ReadInt16BigEndian(byte* data)
    {
        return (short)((*data << 8) | data[1]);
    }

    internal static unsafe int ReadInt16LittleEndian(byte* data)
    {
        return (short)(*data | (data[1] << 8));
    }

    internal unsafe uint ReadUInt32()
    {
        int start = position;
        int end = start + 4;
        if (end > length)
        {
            throw new Exception(GrapeCity.Documents.Imaging.Localization.Strings.ReadBeyondBufferEnd);
        }
        position = end;
        byte* ptr = dataPointer + start;
        if (bigEndian)
        {
            return (uint)((*ptr << 24) | (ptr[1] << 16) | (ptr[2] << 8) | ptr[3]);
        }
        // When the address is a multiple of 4, the word is loaded in a single access; otherwise it
        // is assembled from four bytes, lowest first.
        if (((ulong)(nuint)ptr & 3uL) == 0L)
        {
            return *(uint*)ptr;
        }
        return (uint)(*ptr | (ptr[1] << 8) | (ptr[2] << 16) | (ptr[3] << 24));
    }

    internal static unsafe uint ReadUInt32BigEndian(byte* data)
    {
        return (uint)((*data << 24) | (data[1] << 16) | (data[2] << 8) | data[3]);
    }

    internal static unsafe uint ReadUInt32LittleEndian(byte* data)
    {
        if (((ulong)(nuint)data & 3uL) == 0L)
        {
            return *(uint*)data;
        }
        return (uint)(*data | (data[1] << 8) | (data[2] << 16) | (data[3] << 24));
    }

    internal unsafe int ReadInt32()
    {
        int start = position;
        int end = start + 4;
        if (end > length)
        {
            throw new Exception(GrapeCity.Documents.Imaging.Localization.Strings.ReadBeyondBufferEnd);
        }
        position = end;
        byte* ptr = dataPointer + start;
        if (bigEndian)
        {
            return (*ptr << 24) | (ptr[1] << 16) | (ptr[2] << 8) | ptr[3];
        }
        if (((ulong)(nuint)ptr & 3uL) == 0L)
        {
            return *(int*)ptr;
        }
        return *ptr | (ptr[1] << 8) | (ptr[2] << 16) | (ptr[3] << 24);
    }

    internal static unsafe int ReadInt32BigEndian(byte* data)
    {
        return (*data << 24) | (data[1] << 16) | (data[2] << 8) | data[3];
    }

    internal static unsafe int ReadInt32LittleEndian(byte* data)
    {
        if (((ulong)(nuint)data & 3uL) == 0L)
        {
            return *(int*)data;
        }
        return *data | (data[1] << 8) | (data[2] << 16) | (data[3] << 24);
    }

    /// <summary>
    /// Consumes eight bytes holding two unsigned 32-bit words, numerator then denominator, each in
    /// the current byte order. The float returned is whatever PixelOps.ez yields for the pair.
    /// </summary>
    internal unsafe float ReadRational()
    {
        int start = position;
        int end = start + 8;
        if (end > length)
        {
            throw new Exception(GrapeCity.Documents.Imaging.Localization.Strings.ReadBeyondBufferEnd);
        }
        position = end;
        byte* ptr = dataPointer + start;
        uint numerator;
        uint denominator;
        if (bigEndian)
        {
            numerator = (uint)((*ptr << 24) | (ptr[1] << 16) | (ptr[2] << 8) | ptr[3]);
            denominator = (uint)((ptr[4] << 24) | (ptr[5] << 16) | (ptr[6] << 8) | ptr[7]);
        }
        else if (((ulong)(nuint)ptr & 3uL) == 0L)
        {
            numerator = *(uint*)ptr;
            denominator = *(uint*)(ptr + 4);
        }
        else
        {
            numerator = (uint)(*ptr | (ptr[1] << 8) | (ptr[2] << 16) | (ptr[3] << 24));
            denominator = (uint)(ptr[4] | (ptr[5] << 8) | (ptr[6] << 16) | (ptr[7] << 24));
        }
        return PixelOps.ez(numerator, denominator);
    }

    /// <summary>
    /// Signed counterpart of ReadRational: both words are read as int and handed to PixelOps.fb.
    /// </summary>
    internal unsafe float ReadSRational()
    {
        int start = position;
        int end = start + 8;
        if (end > length)
        {
            throw new Exception(GrapeCity.Documents.Imaging.Localization.Strings.ReadBeyondBufferEnd);
        }
        position = end;
        byte* ptr = dataPointer + start;
        int numerator;
        int denominator;
        if (bigEndian)
        {
            numerator = (*ptr << 24) | (ptr[1] << 16) | (ptr[2] << 8) | ptr[3];
            denominator = (ptr[4] << 24) | (ptr[5] << 16) | (ptr[6] << 8) | ptr[7];
        }
        else if (((ulong)(nuint)ptr & 3uL) == 0L)
        {
            numerator = *(int*)ptr;
            denominator = *(int*)(ptr + 4);
        }
        else
        {
            numerator = *ptr | (ptr[1] << 8) | (ptr[2] << 16) | (ptr[3] << 24);
            denominator = ptr[4] | (ptr[5] << 8) | (ptr[6] << 16) | (ptr[7] << 24);
        }
        return PixelOps.fb(numerator, denominator);
    }

    internal unsafe float ReadSingle()
    {
        int start = position;
        int end = start + 4;
        if (end > length)
        {
            throw new Exception(GrapeCity.Documents.Imaging.Localization.Strings.ReadBeyondBufferEnd);
        }
        position = end;
        byte* ptr = dataPointer + start;
        if (bigEndian)
        {
            // The assembled bits are reinterpreted as an IEEE single with no numeric conversion,
            // so 0x3F800000 reads as 1.0.
            uint bits = (uint)((*ptr << 24) | (ptr[1] << 16) | (ptr[2] << 8) | ptr[3]);
            return *(float*)(&bits);
        }
        if (((ulong)(nuint)ptr & 3uL) == 0L)
        {
            return *(float*)ptr;
        }
        uint bits2 = (uint)(*ptr | (ptr[1] << 8) | (ptr[2] << 16) | (ptr[3] << 24));
        return *(float*)(&bits2);
    }

    internal static unsafe float ReadSingleBigEndian(byte* data)
    {
        uint bits = (uint)((*data << 24) | (data[1] << 16) | (data[2] << 8) | data[3]);
        return *(float*)(&bits);
    }

    internal static unsafe float ReadSingleLittleEndian(byte* data)
    {
        if (((ulong)(nuint)data & 3uL) == 0L)
        {
            return *(float*)data;
        }
        uint bits = (uint)(*data | (data[1] << 8) | (data[2] << 16) | (data[3] << 24));
        return *(float*)(&bits);
    }

    /// <summary>
    /// In big-endian order the first four bytes form the high word, and in little-endian order the
    /// low word. The halves are joined into 64 bits and reinterpreted as a double.
    /// </summary>
    internal unsafe double ReadDouble()
    {
        int start = position;
        int end = start + 8;
        if (end > length)
        {
            throw new Exception(GrapeCity.Documents.Imaging.Localization.Strings.ReadBeyondBufferEnd);
        }
        position = end;
        byte* ptr = dataPointer + start;
        uint low;
        uint high;
        if (bigEndian)
        {
            high = (uint)((*ptr << 24) | (ptr[1] << 16) | (ptr[2] << 8) | ptr[3]);
            low = (uint)((ptr[4] << 24) | (ptr[5] << 16) | (ptr[6] << 8) | ptr[7]);
        }
        else if (((ulong)(nuint)ptr & 3uL) == 0L)
        {
            low = *(uint*)ptr;
            high = *(uint*)(ptr + 4);
        }
        else
        {
            low = (uint)(*ptr | (ptr[1] << 8) | (ptr[2] << 16) | (ptr[3] << 24));
            high = (uint)(ptr[4] | (ptr[5] << 8) | (ptr[6] << 16) | (ptr[7] << 24));
        }
        ulong bits = (ulong)low | ((ulong)high << 32);
        return *(double*)(&bits);
    }

    internal static unsafe double ReadDoubleBigEndian(byte* data)
    {
        uint high = (uint)((*data << 24) | (data[1] << 16) | (data[2] << 8) | data[3]);
        uint low = (uint)((data[4] << 24) | (data[5] << 16) | (data[6] << 8) | data[7]);
        ulong bits = (ulong)low | ((ulong)high << 32);
        return *(double*)(&bits);
    }

    internal static unsafe double ReadDoubleLittleEndian(byte* data)
    {
        uint low;
        uint high;
        if (((ulong)(nuint)data & 3uL) == 0L)
        {
            low = *(uint*)data;
            high = *(uint*)(data + 4);
        }
        else
        {
            low = (uint)(*data | (data[1] << 8) | (data[2] << 16) | (data[3] << 24));
            high = (uint)(data[4] | (data[5] << 8) | (data[6] << 16) | (data[7] << 24));
        }
        ulong bits = (ulong)low | ((ulong)high << 32);
        return *(double*)(&bits);
    }
}
