using System;
using System.IO;
using System.Runtime.InteropServices;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Reads blocks of a stream into a pinned buffer and hands out pointers into it
    /// (<see cref="TakePointer"/> moves through the block), with little- and big-endian value
    /// readers. Written from its callers (the icon reader).
    /// </summary>
    internal unsafe sealed class PinnedStreamReader : IDisposable
    {
        private readonly Stream stream;
        private byte[] buffer = new byte[256];
        private GCHandle handle;
        private int length;
        private int position;

        public PinnedStreamReader(Stream stream)
        {
            this.stream = stream ?? throw new ArgumentNullException(nameof(stream));
            handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
        }

        public void Dispose()
        {
            if (handle.IsAllocated)
                handle.Free();
        }

        /// <summary>The length of the stream.</summary>
        public long Length => stream.Length;

        /// <summary>The start of the block read last.</summary>
        public byte* BufferPointer => (byte*)handle.AddrOfPinnedObject();

        public void Seek(long offset) => stream.Seek(offset, SeekOrigin.Begin);

        /// <summary>Reads the next count bytes of the stream as the current block.</summary>
        public void ReadIntoBuffer(int count)
        {
            if (count > buffer.Length)
            {
                handle.Free();
                buffer = new byte[Math.Max(count, buffer.Length * 2)];
                handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            }
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                    throw new EndOfStreamException();
                read += n;
            }
            length = count;
            position = 0;
        }

        /// <summary>A pointer to the next count bytes of the block.</summary>
        public byte* TakePointer(int count)
        {
            if (position + count > length)
                throw new EndOfStreamException();
            byte* p = BufferPointer + position;
            position += count;
            return p;
        }

        /// <summary>A copy of the current block.</summary>
        public byte[] ToArray()
        {
            var result = new byte[length];
            Buffer.BlockCopy(buffer, 0, result, 0, length);
            return result;
        }

        public static int ReadLittleEndianInt16(byte* p) => (short)(p[0] | (p[1] << 8));
        public static int ReadLittleEndianInt32(byte* p) => p[0] | (p[1] << 8) | (p[2] << 16) | (p[3] << 24);
        public static uint ReadLittleEndianUInt32(byte* p) => (uint)ReadLittleEndianInt32(p);
        public static int ReadBigEndianInt32(byte* p) => (p[0] << 24) | (p[1] << 16) | (p[2] << 8) | p[3];
        public static uint ReadBigEndianUInt32(byte* p) => (uint)ReadBigEndianInt32(p);
        public static ulong ReadBigEndianUInt64(byte* p) => ((ulong)ReadBigEndianUInt32(p) << 32) | ReadBigEndianUInt32(p + 4);
    }

    /// <summary>
    /// Collects bytes in unmanaged memory (<see cref="ReserveBytes"/> hands out room to fill) and
    /// writes them to the stream on <see cref="Flush"/>. Written from its callers (the icon writer).
    /// </summary>
    internal unsafe sealed class UnmanagedByteWriter : IDisposable
    {
        private readonly Stream stream;
        private byte* data;
        private int capacity;
        private int length;

        public UnmanagedByteWriter(Stream stream)
        {
            this.stream = stream ?? throw new ArgumentNullException(nameof(stream));
            capacity = 4096;
            data = (byte*)Marshal.AllocHGlobal(capacity);
        }

        public void Dispose()
        {
            if (data != null)
            {
                Flush();
                Marshal.FreeHGlobal((IntPtr)data);
                data = null;
            }
        }

        /// <summary>The bytes collected since the last flush.</summary>
        public int Length => length;

        /// <summary>The stream position the next byte is written at.</summary>
        public int Offset => (int)stream.Position + length;

        /// <summary>The start of the bytes collected since the last flush.</summary>
        public byte* BufferPointer => data;

        /// <summary>Room for count more bytes (zero filled).</summary>
        public byte* ReserveBytes(int count)
        {
            if (length + count > capacity)
            {
                int newCapacity = Math.Max(length + count, capacity * 2);
                data = (byte*)Marshal.ReAllocHGlobal((IntPtr)data, (IntPtr)newCapacity);
                capacity = newCapacity;
            }
            byte* p = data + length;
            new Span<byte>(p, count).Clear();
            length += count;
            return p;
        }

        public void WriteBytes(byte[] bytes, int count)
        {
            byte* p = ReserveBytes(count);
            Marshal.Copy(bytes, 0, (IntPtr)p, count);
        }

        /// <summary>Writes the collected bytes to the stream.</summary>
        public void Flush()
        {
            if (length > 0)
            {
                using (var ums = new UnmanagedMemoryStream(data, length))
                    ums.CopyTo(stream);
                length = 0;
            }
        }

        /// <summary>Flushes, then moves the stream to the position.</summary>
        public void Seek(long position)
        {
            Flush();
            stream.Seek(position, SeekOrigin.Begin);
        }

        public static void WriteLittleEndianInt16(byte* p, int value)
        {
            p[0] = (byte)value;
            p[1] = (byte)(value >> 8);
        }

        public static void WriteLittleEndianInt32(byte* p, int value)
        {
            p[0] = (byte)value;
            p[1] = (byte)(value >> 8);
            p[2] = (byte)(value >> 16);
            p[3] = (byte)(value >> 24);
        }

        public static void WriteLittleEndianUInt32(byte* p, uint value) => WriteLittleEndianInt32(p, (int)value);
    }
}
