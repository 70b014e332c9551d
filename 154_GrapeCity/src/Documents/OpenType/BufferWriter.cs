/*
 * Builds binary output in a growable native memory block and later copies it to a stream. Instance
 * writers place each value at Position, grow the block through EnsureCapacity when the end would
 * pass Capacity, advance Position and choose the byte order from BigEndian. Reserve hands out
 * space to fill later. The static BigEndian/LittleEndian helpers write at any pointer without
 * touching Position or capacity. CopyToStream sends the first Position bytes to BaseStream, Reset
 * rewinds for reuse, Dispose frees the block, and Length measures how far the stream has advanced
 * since construction.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace GrapeCity.Documents.OpenType;

internal partial class BufferWriter : IDisposable
{
    private Stream baseStream;

    /// <summary>
    /// Native heap block from AllocHGlobal, grown by ReAllocHGlobal and freed in Dispose; null
    /// until the first write needs room.
    /// </summary>
    private unsafe byte* dataPointer;

    /// <summary>
    /// Stream position at construction, the zero point for Length.
    /// </summary>
    private readonly long startPosition;

    /// <summary>
    /// Allocated size of the block in bytes; 0 means nothing has been allocated yet, which makes
    /// EnsureCapacity allocate rather than reallocate.
    /// </summary>
    private int capacity;

    /// <summary>
    /// Next write offset in the block, and also the number of bytes CopyToStream will emit.
    /// </summary>
    private int position;

    private bool bigEndian;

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

    internal int Capacity => capacity;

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

    internal Stream BaseStream
    {
        get
        {
            return baseStream;
        }
        set
        {
            baseStream = value;
        }
    }

    internal long StartPosition => startPosition;

    /// <summary>
    /// Counts only bytes that have reached baseStream since construction, not bytes still in the
    /// block. After writing 10 bytes and before CopyToStream, it is 0.
    /// </summary>
    internal uint Length => (uint)(baseStream.Position - startPosition);

    internal BufferWriter(Stream stream, bool isBigEndian)
    {
        baseStream = stream;
        startPosition = stream.Position;
        bigEndian = isBigEndian;
    }

    ~BufferWriter()
    {
    }

    /// <summary>
    /// Frees the native block and drops the stream reference without closing or flushing the
    /// stream. Bytes not yet passed to CopyToStream are lost.
    /// </summary>
    public unsafe void Dispose()
    {
        baseStream = null;
        if (dataPointer != null)
        {
            Marshal.FreeHGlobal(new IntPtr(dataPointer));
            dataPointer = null;
        }
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Rewinds to offset 0 but keeps the block and its capacity, so the next writes reuse the
    /// memory; old bytes remain until overwritten.
    /// </summary>
    internal void Reset()
    {
        position = 0;
    }

    /// <summary>
    /// Wraps the first Position bytes in a read-only memory stream and copies them to baseStream at
    /// its current position. Position is not reset, so a second call without Reset writes the same
    /// bytes again.
    /// </summary>
    internal unsafe void CopyToStream()
    {
        using UnmanagedMemoryStream unmanagedMemoryStream = new UnmanagedMemoryStream(dataPointer, position);
        unmanagedMemoryStream.CopyTo(baseStream);
    }

    /// <summary>
    /// Goes straight to baseStream and skips the block, so it lands before any buffered bytes that
    /// are flushed later.
    /// </summary>
    internal void WriteZeroByte()
    {
        baseStream.WriteByte(0);
    }

    /// <summary>
    /// Grows past the requested size to cut down on reallocations. Under 1024 becomes 2048, under
    /// 131071 doubles (5000 becomes 10000), and larger sizes get 1.5 times (200000 becomes 300000).
    /// An existing block is reallocated with its contents kept but may move, so pointers taken
    /// earlier, such as from Reserve, can go stale.
    /// </summary>
    internal unsafe void EnsureCapacity(int size)
    {
        if (size < 1024)
        {
            size = 2048;
        }
        else if (size < 131071)
        {
            size <<= 1;
        }
        else
        {
            size = size >> 1;
            size *= 3;
        }
        if (capacity != 0)
        {
            dataPointer = (byte*)Marshal.ReAllocHGlobal(new IntPtr(dataPointer), new IntPtr(size)).ToPointer();
        }
        else
        {
            dataPointer = (byte*)Marshal.AllocHGlobal(new IntPtr(size)).ToPointer();
        }
        capacity = size;
    }

    /// <summary>
    /// Claims count bytes at the current offset and returns their address for the caller to fill,
    /// for example with the static writers. The bytes are not initialized. A count of 0 or less
    /// returns null and claims nothing.
    /// </summary>
    internal unsafe byte* Reserve(int count)
    {
        if (count <= 0)
        {
            return null;
        }
        int start = position;
        int end = start + count;
        if (end > capacity)
        {
            EnsureCapacity(end);
        }
        position = end;
        return dataPointer + start;
    }

    /// <summary>
    /// A null source throws only when count is positive; the bytes are copied with
    /// Buffer.MemoryCopy after the block has grown.
    /// </summary>
    internal unsafe void WriteBytesFromPointer(byte* bytes, int count)
    {
        if (count <= 0)
        {
            return;
        }
        if (bytes == null)
        {
            throw new ArgumentNullException("bytes");
        }
        int start = position;
        int end = start + count;
        if (end > capacity)
        {
            EnsureCapacity(end);
        }
        position = end;
        ulong size = (ulong)count;
        Buffer.MemoryCopy(bytes, dataPointer + start, size, size);
    }

    /// <summary>
    /// A null array throws before anything else, while an empty array writes nothing and leaves
    /// Position unchanged.
    /// </summary>
    internal unsafe void WriteBytes(byte[] bytes)
    {
        if (bytes == null)
        {
            throw new ArgumentNullException("bytes");
        }
        int length = bytes.Length;
        if (length <= 0)
        {
            return;
        }
        int start = position;
        int end = start + length;
        if (end > capacity)
        {
            EnsureCapacity(end);
        }
        position = end;
        Marshal.Copy(bytes, 0, new IntPtr(dataPointer + start), length);
    }

    /// <summary>
    /// Writes the low 8 bits of each char, then a zero terminator, padding so the entry spans an
    /// even number of bytes. From offset 0, "abc" takes 4 bytes (a b c 0), and "ab" also takes 4 (a
    /// b 0 0). Null or empty text writes two zero bytes.
    /// </summary>
    internal unsafe void WriteAsciiString(string? text)
    {
        int start = position;
        int length = ((text != null) ? text.Length : 0);
        // Adding 2 and clearing bit 0 rounds the text length plus terminator up to an even size.
        int end = (start + length + 2) & 0x7FFFFFFE;
        if (end > capacity)
        {
            EnsureCapacity(end);
        }
        position = end;
        byte* ptr = dataPointer + start;
        for (int i = 0; i < length; i++)
        {
            *ptr = (byte)text[i];
            ptr++;
        }
        *ptr = 0;
        // An even length leaves one padding byte after the terminator, and it is zeroed here.
        if ((length & 1) == 0)
        {
            ptr[1] = 0;
        }
    }

    internal unsafe void WriteByte(int value)
    {
        int start = position;
        int end = start + 1;
        if (end > capacity)
        {
            EnsureCapacity(end);
        }
        position = end;
        dataPointer[start] = (byte)value;
    }

    internal unsafe void WriteUInt16(int value)
    {
        int start = position;
        int end = start + 2;
        if (end > capacity)
        {
            EnsureCapacity(end);
        }
        position = end;
        byte* ptr = dataPointer + start;
        // Only the low 16 bits of value are stored; big-endian puts the high byte first, so 0x1234
        // becomes 0x12 0x34.
        if (bigEndian)
        {
            *ptr = (byte)(value >> 8);
            ptr[1] = (byte)value;
        }
        else
        {
            *ptr = (byte)value;
            ptr[1] = (byte)(value >> 8);
        }
    }

    internal static unsafe void WriteUInt16BigEndian(byte* data, int value)
    {
        *data = (byte)(value >> 8);
        data[1] = (byte)value;
    }

    internal static unsafe void WriteUInt16LittleEndian(byte* data, int value)
    {
        *data = (byte)value;
        data[1] = (byte)(value >> 8);
    }

    internal unsafe void WriteUInt32(uint value)
    {
        int start = position;
        int end = start + 4;
        if (end > capacity)
        {
            EnsureCapacity(end);
        }
        position = end;
        byte* ptr = dataPointer + start;
        // Big-endian bytes are spelled out most significant first. Little-endian uses one 4-byte
        // store when the address is a multiple of 4, otherwise bytes lowest first.
        if (bigEndian)
        {
            *ptr = (byte)(value >> 24);
            ptr[1] = (byte)(value >> 16);
            ptr[2] = (byte)(value >> 8);
            ptr[3] = (byte)value;
        }
        else if (((ulong)(nuint)ptr & 3uL) == 0L)
        {
            *(int*)ptr = (int)value;
        }
        else
        {
            *ptr = (byte)value;
            ptr[1] = (byte)(value >> 8);
            ptr[2] = (byte)(value >> 16);
            ptr[3] = (byte)(value >> 24);
        }
    }

    internal static unsafe void WriteUInt32BigEndian(byte* data, uint value)
    {
        *data = (byte)(value >> 24);
        data[1] = (byte)(value >> 16);
        data[2] = (byte)(value >> 8);
        data[3] = (byte)value;
    }

    internal static unsafe void WriteUInt32LittleEndian(byte* data, uint value)
    {
        if (((ulong)(nuint)data & 3uL) == 0L)
        {
            *(int*)data = (int)value;
            return;
        }
        *data = (byte)value;
        data[1] = (byte)(value >> 8);
        data[2] = (byte)(value >> 16);
        data[3] = (byte)(value >> 24);
    }

    internal unsafe void WriteInt32(int value)
    {
        int start = position;
        int end = start + 4;
        if (end > capacity)
        {
            EnsureCapacity(end);
        }
        position = end;
        byte* ptr = dataPointer + start;
        if (bigEndian)
        {
            *ptr = (byte)(value >> 24);
            ptr[1] = (byte)(value >> 16);
            ptr[2] = (byte)(value >> 8);
            ptr[3] = (byte)value;
        }
        else if (((ulong)(nuint)ptr & 3uL) == 0L)
        {
            *(int*)ptr = value;
        }
        else
        {
            *ptr = (byte)value;
            ptr[1] = (byte)(value >> 8);
            ptr[2] = (byte)(value >> 16);
            ptr[3] = (byte)(value >> 24);
        }
    }

    internal static unsafe void WriteInt32BigEndian(byte* data, int value)
    {
        *data = (byte)(value >> 24);
        data[1] = (byte)(value >> 16);
        data[2] = (byte)(value >> 8);
        data[3] = (byte)value;
    }

    internal static unsafe void WriteInt32LittleEndian(byte* data, int value)
    {
        if (((ulong)(nuint)data & 3uL) == 0L)
        {
            *(int*)data = value;
            return;
        }
        *data = (byte)value;
        data[1] = (byte)(value >> 8);
        data[2] = (byte)(value >> 16);
        data[3] = (byte)(value >> 24);
    }

    /// <summary>
    /// Takes a numerator and denominator from PixelOps.fa and stores them as two 32-bit words,
    /// numerator first, each in the current byte order, eight bytes in all.
    /// </summary>
    internal unsafe void WriteRational(float value)
    {
        var (numerator, denominator) = PixelOps.fa(value);
        int start = position;
        int end = start + 8;
        if (end > capacity)
        {
            EnsureCapacity(end);
        }
        position = end;
        byte* ptr = dataPointer + start;
        if (bigEndian)
        {
            *ptr = (byte)(numerator >> 24);
            ptr[1] = (byte)(numerator >> 16);
            ptr[2] = (byte)(numerator >> 8);
            ptr[3] = (byte)numerator;
            ptr[4] = (byte)(denominator >> 24);
            ptr[5] = (byte)(denominator >> 16);
            ptr[6] = (byte)(denominator >> 8);
            ptr[7] = (byte)denominator;
        }
        else if (((ulong)(nuint)ptr & 3uL) == 0L)
        {
            *(int*)ptr = (int)numerator;
            *(int*)(ptr + 4) = (int)denominator;
        }
        else
        {
            *ptr = (byte)numerator;
            ptr[1] = (byte)(numerator >> 8);
            ptr[2] = (byte)(numerator >> 16);
            ptr[3] = (byte)(numerator >> 24);
            ptr[4] = (byte)denominator;
            ptr[5] = (byte)(denominator >> 8);
            ptr[6] = (byte)(denominator >> 16);
            ptr[7] = (byte)(denominator >> 24);
        }
    }

    /// <summary>
    /// Signed counterpart of WriteRational, using PixelOps.fc, with the pair stored as two int
    /// words in the same layout.
    /// </summary>
    internal unsafe void WriteSRational(float value)
    {
        var (numerator, denominator) = PixelOps.fc(value);
        int start = position;
        int end = start + 8;
        if (end > capacity)
        {
            EnsureCapacity(end);
        }
        position = end;
        byte* ptr = dataPointer + start;
        if (bigEndian)
        {
            *ptr = (byte)(numerator >> 24);
            ptr[1] = (byte)(numerator >> 16);
            ptr[2] = (byte)(numerator >> 8);
            ptr[3] = (byte)numerator;
            ptr[4] = (byte)(denominator >> 24);
            ptr[5] = (byte)(denominator >> 16);
            ptr[6] = (byte)(denominator >> 8);
            ptr[7] = (byte)denominator;
        }
        else if (((ulong)(nuint)ptr & 3uL) == 0L)
        {
            *(int*)ptr = numerator;
            *(int*)(ptr + 4) = denominator;
        }
        else
        {
            *ptr = (byte)numerator;
            ptr[1] = (byte)(numerator >> 8);
            ptr[2] = (byte)(numerator >> 16);
            ptr[3] = (byte)(numerator >> 24);
            ptr[4] = (byte)denominator;
            ptr[5] = (byte)(denominator >> 8);
            ptr[6] = (byte)(denominator >> 16);
            ptr[7] = (byte)(denominator >> 24);
        }
    }

    internal unsafe void WriteSingle(float value)
    {
        int start = position;
        int end = start + 4;
        if (end > capacity)
        {
            EnsureCapacity(end);
        }
        position = end;
        byte* ptr = dataPointer + start;
        if (bigEndian)
        {
            // Takes the float's IEEE bit pattern unchanged, so 1.0f is written as 0x3F 0x80 0x00
            // 0x00 in big-endian order.
            uint bits = *(uint*)(&value);
            *ptr = (byte)(bits >> 24);
            ptr[1] = (byte)(bits >> 16);
            ptr[2] = (byte)(bits >> 8);
            ptr[3] = (byte)bits;
        }
        else if (((ulong)(nuint)ptr & 3uL) == 0L)
        {
            *(float*)ptr = value;
        }
        else
        {
            uint bits2 = *(uint*)(&value);
            *ptr = (byte)bits2;
            ptr[1] = (byte)(bits2 >> 8);
            ptr[2] = (byte)(bits2 >> 16);
            ptr[3] = (byte)(bits2 >> 24);
        }
    }

    internal static unsafe void WriteSingleBigEndian(byte* data, float value)
    {
        uint bits = *(uint*)(&value);
        *data = (byte)(bits >> 24);
        data[1] = (byte)(bits >> 16);
        data[2] = (byte)(bits >> 8);
        data[3] = (byte)bits;
    }

    internal static unsafe void WriteSingleLittleEndian(byte* data, float value)
    {
        if (((ulong)(nuint)data & 3uL) == 0L)
        {
            *(float*)data = value;
            return;
        }
        uint bits = *(uint*)(&value);
        *data = (byte)bits;
        data[1] = (byte)(bits >> 8);
        data[2] = (byte)(bits >> 16);
        data[3] = (byte)(bits >> 24);
    }

    /// <summary>
    /// Always writes 8 bytes of the 64-bit IEEE pattern one at a time in either byte order, with no
    /// aligned fast path.
    /// </summary>
    internal unsafe void WriteDouble(double value)
    {
        int start = position;
        int end = start + 8;
        if (end > capacity)
        {
            EnsureCapacity(end);
        }
        position = end;
        byte* ptr = dataPointer + start;
        if (bigEndian)
        {
            ulong bits = (ulong)(*(long*)(&value));
            *ptr = (byte)(bits >> 56);
            ptr[1] = (byte)(bits >> 48);
            ptr[2] = (byte)(bits >> 40);
            ptr[3] = (byte)(bits >> 32);
            ptr[4] = (byte)(bits >> 24);
            ptr[5] = (byte)(bits >> 16);
            ptr[6] = (byte)(bits >> 8);
            ptr[7] = (byte)bits;
        }
        else
        {
            ulong bits2 = (ulong)(*(long*)(&value));
            *ptr = (byte)bits2;
            ptr[1] = (byte)(bits2 >> 8);
            ptr[2] = (byte)(bits2 >> 16);
            ptr[3] = (byte)(bits2 >> 24);
            ptr[4] = (byte)(bits2 >> 32);
            ptr[5] = (byte)(bits2 >> 40);
            ptr[6] = (byte)(bits2 >> 48);
            ptr[7] = (byte)(bits2 >> 56);
        }
    }

    internal static unsafe void WriteDoubleBigEndian(byte* data, double value)
    {
        // Most significant byte first, mirroring how ReadDoubleBigEndian joins the high word and
        // then the low word.
        ulong bits = (ulong)(*(long*)(&value));
        *data = (byte)(bits >> 56);
        data[1] = (byte)(bits >> 48);
        data[2] = (byte)(bits >> 40);
        data[3] = (byte)(bits >> 32);
        data[4] = (byte)(bits >> 24);
        data[5] = (byte)(bits >> 16);
        data[6] = (byte)(bits >> 8);
        data[7] = (byte)bits;
    }

    internal static unsafe void WriteDoubleLittleEndian(byte* data, double value)
    {
        ulong bits = (ulong)(*(long*)(&value));
        *data = (byte)bits;
        data[1] = (byte)(bits >> 8);
        data[2] = (byte)(bits >> 16);
        data[3] = (byte)(bits >> 24);
        data[4] = (byte)(bits >> 32);
        data[5] = (byte)(bits >> 40);
        data[6] = (byte)(bits >> 48);
        data[7] = (byte)(bits >> 56);
    }
}
