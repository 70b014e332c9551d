/*
 * Collects binary values in a growable block of unmanaged memory and writes each multi-byte value
 * big- or little-endian, as fixed at construction. Every write method follows the same steps:
 * compute the end offset from the current position, grow the block through EnsureCapacity if that
 * end is past capacity, move the position there, raise length if needed, then store the bytes at
 * the old position. Because Position can be set back, later writes can overwrite earlier bytes,
 * while length keeps the furthest end ever written until Reset. The finished bytes are read out
 * with ToArray or CopyToStream, and Dispose frees the unmanaged block.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace GrapeCity.Documents.OpenType
{
    internal class ByteBufferWriter : IDisposable
    {
        /// <summary>
        /// Destination for CopyToStream; it may be null when the writer is used only for ToArray.
        /// </summary>
        private Stream stream;
        /// <summary>
        /// Allocated lazily on the first write that needs room; null while capacity is 0.
        /// </summary>
        private unsafe byte* buffer;
        private readonly long startPosition;
        /// <summary>
        /// position is where the next write starts, length is the high-water mark of written bytes,
        /// and capacity is the allocated size in bytes; length can exceed position after Position
        /// is moved back.
        /// </summary>
        private int position;
        private int capacity;
        private int length;
        private readonly bool bigEndian;

        /// <summary>
        /// No memory is allocated here. StartPosition records the stream's position at creation,
        /// and stays 0 when stream is null.
        /// </summary>
        internal ByteBufferWriter(Stream stream, bool bigEndian)
        {
            this.stream = stream;

            if (stream != null)
            {
                this.startPosition = stream.Position;
            }

            this.bigEndian = bigEndian;
        }

        /// <summary>
        /// Drops the stream reference without closing it and frees the unmanaged block. buffer is
        /// set to null so that a second call frees nothing.
        /// </summary>
        public unsafe void Dispose()
        {
            this.stream = null;

            if ((IntPtr)this.buffer != default(IntPtr))
            {
                Marshal.FreeHGlobal(new IntPtr(this.buffer));
                this.buffer = null;
            }

            GC.SuppressFinalize(this);
        }

        ~ByteBufferWriter()
        {
        }

        internal int Position
        {
            get
            {
                return this.position;
            }

            set
            {
                this.position = value;
            }
        }

        /// <summary>
        /// Raw pointer to the block. EnsureCapacity may move the block with ReAllocHGlobal, so a
        /// pointer read before a write that grows the buffer may no longer be valid afterwards.
        /// </summary>
        internal unsafe byte* Buffer
        {
            get
            {
                return this.buffer;
            }
        }

        internal int Length
        {
            get
            {
                return this.length;
            }
        }

        internal int Capacity
        {
            get
            {
                return this.capacity;
            }
        }

        internal bool BigEndian
        {
            get
            {
                return this.bigEndian;
            }
        }

        internal Stream Stream
        {
            get
            {
                return this.stream;
            }
        }

        internal long StartPosition
        {
            get
            {
                return this.startPosition;
            }
        }

        /// <summary>
        /// Rewinds to an empty state but keeps the allocated block and capacity, so the next round
        /// of writes reuses the memory.
        /// </summary>
        internal void Reset()
        {
            this.position = 0;
            this.length = 0;
        }

        /// <summary>
        /// Copies exactly length bytes, not capacity, so bytes past the high-water mark are never
        /// returned.
        /// </summary>
        internal unsafe byte[] ToArray()
        {
            byte[] ret = new byte[this.length];

            fixed (byte* p = ret)
            {
                ulong bytesToCopy = (uint)this.length;
                System.Buffer.MemoryCopy(this.buffer, p, bytesToCopy, bytesToCopy);
            }

            return ret;
        }

        /// <summary>
        /// Wraps the first length bytes in an UnmanagedMemoryStream and copies them into stream at
        /// that stream's current position. Disposing the wrapper leaves the unmanaged block itself
        /// in place.
        /// </summary>
        internal unsafe void CopyToStream()
        {
            UnmanagedMemoryStream buffer = new UnmanagedMemoryStream(this.buffer, this.length);

            using (buffer)
            {
                buffer.CopyTo(this.stream);
            }
        }

        /// <summary>
        /// The argument is the required size, not the new size; callers reach this only when it
        /// exceeds the current capacity. Growth is stepwise: below 1024 the buffer becomes 2048,
        /// below 131071 the request is doubled (3000 becomes 6000), and above that it is multiplied
        /// by about 1.5 (200001 becomes 100000 * 3 = 300000). In every case the result is at least
        /// the request.
        /// </summary>
        internal unsafe void EnsureCapacity(int capacity)
        {
            if (capacity < 1024)
            {
                capacity = 2048;
            }
            else if (capacity < 131071)
            {
                capacity <<= 1;
            }
            else
            {
                capacity = (capacity >> 1) * 3;
            }

            // ReAllocHGlobal keeps the bytes already written when it grows an existing block; the
            // first allocation uses AllocHGlobal.
            if (this.capacity != 0)
            {
                this.buffer = (byte*)Marshal.ReAllocHGlobal(new IntPtr(this.buffer), new IntPtr(capacity));
            }
            else
            {
                this.buffer = (byte*)Marshal.AllocHGlobal(new IntPtr(capacity));
            }

            this.capacity = capacity;
        }

        /// <summary>
        /// Moves the position forward by n bytes without writing values; zero or negative n does
        /// nothing. With align16 the skipped bytes are set to zero; otherwise they keep whatever
        /// the block already held there.
        /// </summary>
        internal unsafe void Advance(int n, bool align16)
        {
            if (n > 0)
            {
                int originalPos = this.position;
                int newPos = originalPos + n;

                if (newPos > this.capacity)
                {
                    this.EnsureCapacity(newPos);
                }

                this.position = newPos;

                if (this.length < newPos)
                {
                    this.length = newPos;
                }

                if (align16)
                {
                    byte* p = this.buffer + originalPos;

                    for (int i = 0; i < n; i++)
                    {
                        *p = 0;
                        p++;
                    }
                }
            }
        }

        /// <summary>
        /// length counts the terminating zero byte, so length - 1 characters are written, each cut
        /// to its low 8 bits by the byte cast, then a zero byte follows. For "ab" with length 3,
        /// the bytes are 'a', 'b', 0.
        /// </summary>
        internal unsafe void WriteString(string v, int length, bool align16)
        {
            length--;

            int originalPos = this.position;
            int newPos = originalPos + length + 1;

            if (align16)
            {
                // Rounds the end offset up to an even number by adding 1 and clearing bit 0: 7
                // becomes 8, and 8 stays 8.
                newPos = (newPos + 1) & 0x7FFFFFFE;
            }

            if (newPos > this.capacity)
            {
                this.EnsureCapacity(newPos);
            }

            this.position = newPos;

            if (this.length < newPos)
            {
                this.length = newPos;
            }

            byte* p = this.buffer + originalPos;

            for (int i = 0; i < length; i++)
            {
                *p = (byte)v[i];
                p++;
            }

            *p = 0;

            // With an even character count, characters plus terminator give an odd number of
            // bytes, so one more zero is written after the terminator to make the count even.
            if (align16 && ((length & 1) == 0))
            {
                p[1] = 0;
            }
        }

        internal unsafe void WriteByte(byte v)
        {
            int originalPos = this.position;
            int newPos = originalPos + 1;

            if (newPos > this.capacity)
            {
                this.EnsureCapacity(newPos);
            }

            this.position = newPos;

            if (this.length < newPos)
            {
                this.length = newPos;
            }

            this.buffer[originalPos] = v;
        }

        /// <summary>
        /// Copies the first length bytes of v. With align16 the end offset is rounded up to even as
        /// in WriteString, and an odd length gets a zero pad byte right after the copied data.
        /// </summary>
        internal unsafe void WriteBytes(byte[] v, int length, bool align16)
        {
            int originalPos = this.position;
            int newPos = originalPos + length;

            if (align16)
            {
                newPos = (newPos + 1) & 0x7FFFFFFE;
            }

            if (newPos > this.capacity)
            {
                this.EnsureCapacity(newPos);
            }

            this.position = newPos;

            if (this.length < newPos)
            {
                this.length = newPos;
            }

            ulong bytesToCopy = (uint)length;

            fixed (byte* p = v)
            {
                System.Buffer.MemoryCopy(p, this.buffer + originalPos, bytesToCopy, bytesToCopy);
            }

            if (align16 && ((length & 1) != 0))
            {
                this.buffer[originalPos + length] = 0;
            }
        }

        internal unsafe void WriteSByte(sbyte v)
        {
            int originalPos = this.position;
            int newPos = originalPos + 1;

            if (newPos > this.capacity)
            {
                this.EnsureCapacity(newPos);
            }

            this.position = newPos;

            if (this.length < newPos)
            {
                this.length = newPos;
            }

            *(sbyte*)(this.buffer + originalPos) = v;
        }

        /// <summary>
        /// Same layout rules as WriteBytes, applied to signed bytes.
        /// </summary>
        internal unsafe void WriteSBytes(sbyte[] v, int length, bool align16)
        {
            int originalPos = this.position;
            int newPos = originalPos + length;

            if (align16)
            {
                newPos = (newPos + 1) & 0x7FFFFFFE;
            }

            if (newPos > this.capacity)
            {
                this.EnsureCapacity(newPos);
            }

            this.position = newPos;

            if (this.length < newPos)
            {
                this.length = newPos;
            }

            ulong bytesToCopy = (uint)length;

            fixed (sbyte* p = v)
            {
                System.Buffer.MemoryCopy(p, this.buffer + originalPos, bytesToCopy, bytesToCopy);
            }

            if (align16 && ((length & 1) != 0))
            {
                this.buffer[originalPos + length] = 0;
            }
        }

        /// <summary>
        /// Only the low 16 bits of v are written; for v = 0x1234, big-endian gives 12 34 and
        /// little-endian gives 34 12.
        /// </summary>
        internal unsafe void WriteInt16(int v)
        {
            int originalPos = this.position;
            int newPos = originalPos + 2;

            if (newPos > this.capacity)
            {
                this.EnsureCapacity(newPos);
            }

            this.position = newPos;

            if (this.length < newPos)
            {
                this.length = newPos;
            }

            byte* p = this.buffer + originalPos;

            if (this.bigEndian)
            {
                *p = (byte)(v >> 8);
                p[1] = (byte)v;
            }
            else
            {
                *p = (byte)v;
                p[1] = (byte)(v >> 8);
            }
        }

        /// <summary>
        /// The little-endian path copies the array memory as is, and the big-endian path swaps the
        /// two bytes of each element, so both take the in-memory layout to be little-endian. length
        /// counts elements, making 2 * length bytes.
        /// </summary>
        internal unsafe void WriteUInt16Array(ushort[] v, int length)
        {
            int originalPos = this.position;
            int newPos = (length * 2) + originalPos;

            if (newPos > this.capacity)
            {
                this.EnsureCapacity(newPos);
            }

            this.position = newPos;

            if (this.length < newPos)
            {
                this.length = newPos;
            }

            byte* p = this.buffer + originalPos;

            fixed (ushort* v1 = v)
            {
                if (!this.bigEndian)
                {
                    ulong bytesToCopy = (uint)length * 2;
                    System.Buffer.MemoryCopy(v1, p, bytesToCopy, bytesToCopy);
                }
                else
                {
                    byte* vb = (byte*)v1;

                    for (int i = 0; i < length; i++)
                    {
                        *p = vb[1];
                        p[1] = *vb;
                        vb += 2;
                        p += 2;
                    }
                }
            }
        }

        /// <summary>
        /// Writes only the low 16 bits of each uint: it reads bytes 0 and 1 of each 4-byte element,
        /// stepping 4 bytes in the source and 2 in the buffer. For 0x00051234, big-endian gives 12
        /// 34 and the upper half 0x0005 is dropped.
        /// </summary>
        internal unsafe void WriteUInt32sAsUInt16s(uint[] v, int length)
        {
            int originalPos = this.position;
            int newPos = (length * 2) + originalPos;

            if (newPos > this.capacity)
            {
                this.EnsureCapacity(newPos);
            }

            this.position = newPos;

            if (this.length < newPos)
            {
                this.length = newPos;
            }

            byte* p = this.buffer + originalPos;

            fixed (uint* v1 = v)
            {
                byte* vb = (byte*)v1;

                if (!this.bigEndian)
                {
                    for (int i = 0; i < length; i++)
                    {
                        *p = *vb;
                        p[1] = vb[1];
                        vb += 4;
                        p += 2;
                    }
                }
                else
                {
                    for (int i = 0; i < length; i++)
                    {
                        *p = vb[1];
                        p[1] = *vb;
                        vb += 4;
                        p += 2;
                    }
                }
            }
        }

        /// <summary>
        /// Same bytes as WriteInt16: the low 16 bits of v in the writer's byte order.
        /// </summary>
        internal unsafe void WriteUInt16(int v)
        {
            int originalPos = this.position;
            int newPos = originalPos + 2;

            if (newPos > this.capacity)
            {
                this.EnsureCapacity(newPos);
            }

            this.position = newPos;

            if (this.length < newPos)
            {
                this.length = newPos;
            }

            byte* p = this.buffer + originalPos;

            if (this.bigEndian)
            {
                *p = (byte)(v >> 8);
                p[1] = (byte)v;
            }
            else
            {
                *p = (byte)v;
                p[1] = (byte)(v >> 8);
            }
        }

        /// <summary>
        /// Same as WriteUInt16Array for signed values: a plain copy for little-endian, and a
        /// per-element byte swap for big-endian.
        /// </summary>
        internal unsafe void WriteInt16Array(short[] v, int length)
        {
            int originalPos = this.position;
            int newPos = (length * 2) + originalPos;

            if (newPos > this.capacity)
            {
                this.EnsureCapacity(newPos);
            }

            this.position = newPos;

            if (this.length < newPos)
            {
                this.length = newPos;
            }

            byte* p = this.buffer + originalPos;

            fixed (short* v1 = v)
            {
                if (!this.bigEndian)
                {
                    ulong bytesToCopy = (uint)length * 2;
                    System.Buffer.MemoryCopy(v1, p, bytesToCopy, bytesToCopy);
                }
                else
                {
                    byte* vb = (byte*)v1;

                    for (int i = 0; i < length; i++)
                    {
                        *p = vb[1];
                        p[1] = *vb;
                        vb += 2;
                        p += 2;
                    }
                }
            }
        }

        internal unsafe void WriteUInt32(uint v)
        {
            int originalPos = this.position;
            int newPos = originalPos + 4;

            if (newPos > this.capacity)
            {
                this.EnsureCapacity(newPos);
            }

            this.position = newPos;

            if (this.length < newPos)
            {
                this.length = newPos;
            }

            byte* p = this.buffer + originalPos;

            // Big-endian output is built from shifts, most significant byte first; for 0x01020304
            // the bytes are 01 02 03 04.
            if (this.bigEndian)
            {
                *p = (byte)(v >> 24);
                p[1] = (byte)(v >> 16);
                p[2] = (byte)(v >> 8);
                p[3] = (byte)v;
            }
            else
            {
                // When the target address is a multiple of 4, one native 4-byte store is used;
                // otherwise the bytes go one by one, least significant first.
                if (((ulong)p & 3UL) == 0)
                {
                    *(uint*)p = v;
                }
                else
                {
                    *p = (byte)v;
                    p[1] = (byte)(v >> 8);
                    p[2] = (byte)(v >> 16);
                    p[3] = (byte)(v >> 24);
                }
            }
        }

        /// <summary>
        /// length counts elements, so 4 * length bytes are written. The big-endian path reverses
        /// the four bytes of each element.
        /// </summary>
        internal unsafe void WriteUInt32Array(uint[] v, int length)
        {
            int originalPos = this.position;
            int newPos = (length * 4) + originalPos;

            if (newPos > this.capacity)
            {
                this.EnsureCapacity(newPos);
            }

            this.position = newPos;

            if (this.length < newPos)
            {
                this.length = newPos;
            }

            byte* p = this.buffer + originalPos;

            fixed (uint* v1 = v)
            {
                if (!this.bigEndian)
                {
                    ulong bytesToCopy = (uint)length * 4;
                    System.Buffer.MemoryCopy(v1, p, bytesToCopy, bytesToCopy);
                }
                else
                {
                    byte* vb = (byte*)v1;

                    for (int i = 0; i < length; i++)
                    {
                        *p = vb[3];
                        p[1] = vb[2];
                        p[2] = vb[1];
                        p[3] = *vb;
                        vb += 4;
                        p += 4;
                    }
                }
            }
        }

        /// <summary>
        /// Same byte layout and aligned fast path as WriteUInt32, for a signed value.
        /// </summary>
        internal unsafe void WriteInt32(int v)
        {
            int originalPos = this.position;
            int newPos = originalPos + 4;

            if (newPos > this.capacity)
            {
                this.EnsureCapacity(newPos);
            }

            this.position = newPos;

            if (this.length < newPos)
            {
                this.length = newPos;
            }

            byte* p = this.buffer + originalPos;

            if (this.bigEndian)
            {
                *p = (byte)(v >> 24);
                p[1] = (byte)(v >> 16);
                p[2] = (byte)(v >> 8);
                p[3] = (byte)v;
            }
            else
            {
                if (((ulong)p & 3UL) == 0)
                {
                    *(int*)p = v;
                }
                else
                {
                    *p = (byte)v;
                    p[1] = (byte)(v >> 8);
                    p[2] = (byte)(v >> 16);
                    p[3] = (byte)(v >> 24);
                }
            }
        }

        /// <summary>
        /// Signed counterpart of WriteUInt32Array, with the same copy or 4-byte reversal.
        /// </summary>
        internal unsafe void WriteInt32Array(int[] v, int length)
        {
            int originalPos = this.position;
            int newPos = (length * 4) + originalPos;

            if (newPos > this.capacity)
            {
                this.EnsureCapacity(newPos);
            }

            this.position = newPos;

            if (this.length < newPos)
            {
                this.length = newPos;
            }

            byte* p = this.buffer + originalPos;

            fixed (int* v1 = v)
            {
                if (!this.bigEndian)
                {
                    ulong bytesToCopy = (uint)length * 4;
                    System.Buffer.MemoryCopy(v1, p, bytesToCopy, bytesToCopy);
                }
                else
                {
                    byte* vb = (byte*)v1;

                    for (int i = 0; i < length; i++)
                    {
                        *p = vb[3];
                        p[1] = vb[2];
                        p[2] = vb[1];
                        p[3] = *vb;
                        vb += 4;
                        p += 4;
                    }
                }
            }
        }

        /// <summary>
        /// Writes v1 then v2 as two 4-byte values, 8 bytes in all, each in the writer's byte order.
        /// The aligned path checks only 4-byte alignment before doing two native stores.
        /// </summary>
        internal unsafe void WriteUInt32Pair(uint v1, uint v2)
        {
            int originalPos = this.position;
            int newPos = originalPos + 8;

            if (newPos > this.capacity)
            {
                this.EnsureCapacity(newPos);
            }

            this.position = newPos;

            if (this.length < newPos)
            {
                this.length = newPos;
            }

            byte* p = this.buffer + originalPos;

            if (this.bigEndian)
            {
                *p = (byte)(v1 >> 24);
                p[1] = (byte)(v1 >> 16);
                p[2] = (byte)(v1 >> 8);
                p[3] = (byte)v1;
                p[4] = (byte)(v2 >> 24);
                p[5] = (byte)(v2 >> 16);
                p[6] = (byte)(v2 >> 8);
                p[7] = (byte)v2;
            }
            else
            {
                if (((ulong)p & 3UL) == 0)
                {
                    *(uint*)p = v1;
                    *(uint*)(p + 4) = v2;
                }
                else
                {
                    *p = (byte)v1;
                    p[1] = (byte)(v1 >> 8);
                    p[2] = (byte)(v1 >> 16);
                    p[3] = (byte)(v1 >> 24);
                    p[4] = (byte)v2;
                    p[5] = (byte)(v2 >> 8);
                    p[6] = (byte)(v2 >> 16);
                    p[7] = (byte)(v2 >> 24);
                }
            }
        }

        /// <summary>
        /// length counts pairs, so 2 * length uints are read and 8 * length bytes are written. The
        /// big-endian path reverses each 4-byte half on its own, which keeps v[2i] before v[2i+1]
        /// instead of swapping the whole 8 bytes.
        /// </summary>
        internal unsafe void WriteUInt32PairArray(uint[] v, int length)
        {
            int originalPos = this.position;
            int newPos = (length * 8) + originalPos;

            if (newPos > this.capacity)
            {
                this.EnsureCapacity(newPos);
            }

            this.position = newPos;

            if (this.length < newPos)
            {
                this.length = newPos;
            }

            byte* p = this.buffer + originalPos;

            fixed (uint* v1 = v)
            {
                if (!this.bigEndian)
                {
                    ulong bytesToCopy = (uint)length * 8;
                    System.Buffer.MemoryCopy(v1, p, bytesToCopy, bytesToCopy);
                }
                else
                {
                    byte* vb = (byte*)v1;

                    for (int i = 0; i < length; i++)
                    {
                        *p = vb[3];
                        p[1] = vb[2];
                        p[2] = vb[1];
                        p[3] = *vb;
                        p[4] = vb[7];
                        p[5] = vb[6];
                        p[6] = vb[5];
                        p[7] = vb[4];
                        vb += 8;
                        p += 8;
                    }
                }
            }
        }

        /// <summary>
        /// Signed counterpart of WriteUInt32Pair, with the same order, 8 bytes in all.
        /// </summary>
        internal unsafe void WriteInt32Pair(int v1, int v2)
        {
            int originalPos = this.position;
            int newPos = originalPos + 8;

            if (newPos > this.capacity)
            {
                this.EnsureCapacity(newPos);
            }

            this.position = newPos;

            if (this.length < newPos)
            {
                this.length = newPos;
            }

            byte* p = this.buffer + originalPos;

            if (this.bigEndian)
            {
                *p = (byte)(v1 >> 24);
                p[1] = (byte)(v1 >> 16);
                p[2] = (byte)(v1 >> 8);
                p[3] = (byte)v1;
                p[4] = (byte)(v2 >> 24);
                p[5] = (byte)(v2 >> 16);
                p[6] = (byte)(v2 >> 8);
                p[7] = (byte)v2;
            }
            else
            {
                if (((ulong)p & 3UL) == 0)
                {
                    *(int*)p = v1;
                    *(int*)(p + 4) = v2;
                }
                else
                {
                    *p = (byte)v1;
                    p[1] = (byte)(v1 >> 8);
                    p[2] = (byte)(v1 >> 16);
                    p[3] = (byte)(v1 >> 24);
                    p[4] = (byte)v2;
                    p[5] = (byte)(v2 >> 8);
                    p[6] = (byte)(v2 >> 16);
                    p[7] = (byte)(v2 >> 24);
                }
            }
        }

        /// <summary>
        /// Signed counterpart of WriteUInt32PairArray: length is a pair count, and each 4-byte half
        /// is reversed separately for big-endian.
        /// </summary>
        internal unsafe void WriteInt32PairArray(int[] v, int length)
        {
            int originalPos = this.position;
            int newPos = (length * 8) + originalPos;

            if (newPos > this.capacity)
            {
                this.EnsureCapacity(newPos);
            }

            this.position = newPos;

            if (this.length < newPos)
            {
                this.length = newPos;
            }

            byte* p = this.buffer + originalPos;

            fixed (int* v1 = v)
            {
                if (!this.bigEndian)
                {
                    ulong bytesToCopy = (uint)length * 8;
                    System.Buffer.MemoryCopy(v1, p, bytesToCopy, bytesToCopy);
                }
                else
                {
                    byte* vb = (byte*)v1;

                    for (int i = 0; i < length; i++)
                    {
                        *p = vb[3];
                        p[1] = vb[2];
                        p[2] = vb[1];
                        p[3] = *vb;
                        p[4] = vb[7];
                        p[5] = vb[6];
                        p[6] = vb[5];
                        p[7] = vb[4];
                        vb += 8;
                        p += 8;
                    }
                }
            }
        }

        internal unsafe void WriteSingle(float v)
        {
            int originalPos = this.position;
            int newPos = originalPos + 4;

            if (newPos > this.capacity)
            {
                this.EnsureCapacity(newPos);
            }

            this.position = newPos;

            if (this.length < newPos)
            {
                this.length = newPos;
            }

            byte* p = this.buffer + originalPos;

            if (this.bigEndian)
            {
                // Reinterprets the float's IEEE 754 bits as a uint, so 1.0f (0x3F800000) becomes
                // 3F 80 00 00 big-endian.
                uint v2 = *(uint*)&v;
                *p = (byte)(v2 >> 24);
                p[1] = (byte)(v2 >> 16);
                p[2] = (byte)(v2 >> 8);
                p[3] = (byte)v2;
            }
            else
            {
                if (((ulong)p & 3UL) == 0)
                {
                    *(float*)p = v;
                }
                else
                {
                    uint v2 = *(uint*)&v;
                    *p = (byte)v2;
                    p[1] = (byte)(v2 >> 8);
                    p[2] = (byte)(v2 >> 16);
                    p[3] = (byte)(v2 >> 24);
                }
            }
        }

        /// <summary>
        /// length counts floats, so 4 * length bytes are written; the big-endian path reverses the
        /// four bytes of each value.
        /// </summary>
        internal unsafe void WriteSingleArray(float[] v, int length)
        {
            int originalPos = this.position;
            int newPos = (length * 4) + originalPos;

            if (newPos > this.capacity)
            {
                this.EnsureCapacity(newPos);
            }

            this.position = newPos;

            if (this.length < newPos)
            {
                this.length = newPos;
            }

            byte* p = this.buffer + originalPos;

            fixed (float* v1 = v)
            {
                if (!this.bigEndian)
                {
                    ulong bytesToCopy = (uint)length * 4;
                    System.Buffer.MemoryCopy(v1, p, bytesToCopy, bytesToCopy);
                }
                else
                {
                    byte* vb = (byte*)v1;

                    for (int i = 0; i < length; i++)
                    {
                        *p = vb[3];
                        p[1] = vb[2];
                        p[2] = vb[1];
                        p[3] = *vb;
                        vb += 4;
                        p += 4;
                    }
                }
            }
        }

        /// <summary>
        /// Takes the 64 IEEE 754 bits through a long reinterpretation and writes them byte by byte
        /// in both orders, with no aligned fast path. For 1.0 (0x3FF0000000000000), big-endian
        /// gives 3F F0 followed by six zero bytes.
        /// </summary>
        internal unsafe void WriteDouble(double v)
        {
            int originalPos = this.position;
            int newPos = originalPos + 8;

            if (newPos > this.capacity)
            {
                this.EnsureCapacity(newPos);
            }

            this.position = newPos;

            if (this.length < newPos)
            {
                this.length = newPos;
            }

            byte* p = this.buffer + originalPos;

            if (this.bigEndian)
            {
                ulong v2 = (ulong)*(long*)&v;
                *p = (byte)(v2 >> 56);
                p[1] = (byte)(v2 >> 48);
                p[2] = (byte)(v2 >> 40);
                p[3] = (byte)(v2 >> 32);
                p[4] = (byte)(v2 >> 24);
                p[5] = (byte)(v2 >> 16);
                p[6] = (byte)(v2 >> 8);
                p[7] = (byte)v2;
            }
            else
            {
                ulong v2 = (ulong)*(long*)&v;
                *p = (byte)v2;
                p[1] = (byte)(v2 >> 8);
                p[2] = (byte)(v2 >> 16);
                p[3] = (byte)(v2 >> 24);
                p[4] = (byte)(v2 >> 32);
                p[5] = (byte)(v2 >> 40);
                p[6] = (byte)(v2 >> 48);
                p[7] = (byte)(v2 >> 56);
            }
        }

        /// <summary>
        /// length counts doubles, so 8 * length bytes are written; the big-endian path reverses all
        /// eight bytes of each value.
        /// </summary>
        internal unsafe void WriteDoubleArray(double[] v, int length)
        {
            int originalPos = this.position;
            int newPos = (length * 8) + originalPos;

            if (newPos > this.capacity)
            {
                this.EnsureCapacity(newPos);
            }

            this.position = newPos;

            if (this.length < newPos)
            {
                this.length = newPos;
            }

            byte* p = this.buffer + originalPos;

            fixed (double* v1 = v)
            {
                if (!this.bigEndian)
                {
                    ulong bytesToCopy = (uint)length * 8;
                    System.Buffer.MemoryCopy(v1, p, bytesToCopy, bytesToCopy);
                }
                else
                {
                    byte* vb = (byte*)v1;

                    for (int i = 0; i < length; i++)
                    {
                        *p = vb[7];
                        p[1] = vb[6];
                        p[2] = vb[5];
                        p[3] = vb[4];
                        p[4] = vb[3];
                        p[5] = vb[2];
                        p[6] = vb[1];
                        p[7] = *vb;
                        vb += 8;
                        p += 8;
                    }
                }
            }
        }
    }
}
