using System;
using System.Runtime.InteropServices;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Memory, bit-array and channel packing helpers of the bitmap code.
    /// </summary>
    internal static unsafe partial class PixelOps
    {
        #region fill and copy

        /// <summary>Sets count bytes to zero, or to 0xFF when fill is true.</summary>
        internal static void ClearByteBuffer(byte* p, int count, bool fill)
        {
            byte v = fill ? (byte)0xff : (byte)0;
            for (byte* end = p + count; p < end; p++)
                *p = v;
        }

        internal static void ClearByteBuffer(byte[] p, int count, bool fill)
        {
            fixed (byte* q = p)
                ClearByteBuffer(q, count, fill);
        }

        internal static void Clear(byte* p, int count, bool fill) => ClearByteBuffer(p, count, fill);
        internal static void ClearMemory(byte* p, int count, bool fill) => ClearByteBuffer(p, count, fill);
        internal static void FillBytes(byte* p, int count, bool fill) => ClearByteBuffer(p, count, fill);

        /// <summary>Sets count bytes to the value.</summary>
        internal static void FillBytes(byte* p, int count, byte value)
        {
            for (byte* end = p + count; p < end; p++)
                *p = value;
        }
        internal static void fp(byte* p, int count, bool fill) => ClearByteBuffer(p, count, fill);

        /// <summary>Sets count 32-bit values to zero, or to all ones when fill is true.</summary>
        internal static void ClearColor(uint* p, int count, bool fill)
        {
            uint v = fill ? 0xffffffffu : 0u;
            for (uint* end = p + count; p < end; p++)
                *p = v;
        }

        internal static void Clear(uint* p, int count, bool fill) => ClearColor(p, count, fill);
        internal static void ClearMemory(uint* p, int count, bool fill) => ClearColor(p, count, fill);
        internal static void fp(uint* p, int count, bool fill) => ClearColor(p, count, fill);
        internal static void Clear(int* p, int count, bool fill) => ClearColor((uint*)p, count, fill);
        internal static void ClearMemory(int* p, int count, bool fill) => ClearColor((uint*)p, count, fill);

        internal static void Clear(float* p, int count, bool fill)
        {
            for (float* end = p + count; p < end; p++)
                *p = fill ? 1f : 0f;
        }

        internal static void ClearMemory(float* p, int count, bool fill) => Clear(p, count, fill);

        internal static void Clear(ushort* p, int count, bool fill)
        {
            for (ushort* end = p + count; p < end; p++)
                *p = fill ? (ushort)0xffff : (ushort)0;
        }

        internal static void ClearMemory(ushort* p, int count, bool fill) => Clear(p, count, fill);

        /// <summary>Fills count 32-bit values with one value.</summary>
        internal static void FillUInt(uint* p, int count, uint value)
        {
            for (uint* end = p + count; p < end; p++)
                *p = value;
        }

        internal static void FillUInt32(uint* p, int count, uint value) => FillUInt(p, count, value);

        internal static void FillUInt32(byte* p, int count, uint value) => FillUInt((uint*)p, count, value);

        /// <summary>Fills count pixels with a colour.</summary>
        internal static void fq(uint* p, int count, uint color) => FillUInt(p, count, color);

        /// <summary>Fills count bytes with a value.</summary>
        internal static void fo(byte* p, int count, byte value)
        {
            for (byte* end = p + count; p < end; p++)
                *p = value;
        }

        internal static void CopyBytes(byte* src, byte* dst, int count) => Buffer.MemoryCopy(src, dst, count, count);

        internal static void CopyBlock(byte* src, byte* dst, int count) => Buffer.MemoryCopy(src, dst, count, count);

        internal static void CopyBlock(byte[] src, byte[] dst, int count) => Buffer.BlockCopy(src, 0, dst, 0, count);

        internal static void CopyBlock(byte* src, byte[] dst, int count) => Marshal.Copy((IntPtr)src, dst, 0, count);

        internal static void CopyBlock(byte[] src, byte* dst, int count) => Marshal.Copy(src, 0, (IntPtr)dst, count);

        internal static void fw(byte* src, byte* dst, int count) => CopyBytes(src, dst, count);

        internal static void fy(byte* src, byte* dst, int count) => CopyBytes(src, dst, count);

        internal static void fy(byte* src, byte[] dst, int count) => Marshal.Copy((IntPtr)src, dst, 0, count);

        /// <summary>Copies count bytes from a pointer into an array at an offset.</summary>
        internal static void fu(byte* src, byte[] dst, int offset, int count) => Marshal.Copy((IntPtr)src, dst, offset, count);

        /// <summary>Copies count bytes of an array from an offset to a pointer.</summary>
        internal static void fv(byte[] src, int offset, byte* dst, int count) => Marshal.Copy(src, offset, (IntPtr)dst, count);

        internal static void CopyUInt32(uint* src, uint* dst, int count) => Buffer.MemoryCopy(src, dst, (long)count * 4, (long)count * 4);

        internal static void CopyUInt32(uint[] src, uint* dst, int count)
        {
            fixed (uint* s = src)
                CopyUInt32(s, dst, count);
        }

        internal static void CopyUInt32(uint* src, uint[] dst, int count)
        {
            fixed (uint* d = dst)
                CopyUInt32(src, d, count);
        }

        internal static void CopyWords(uint* src, uint* dst, int count) => CopyUInt32(src, dst, count);

        internal static void CopyPixels(uint* src, uint* dst, int count) => CopyUInt32(src, dst, count);

        internal static void fx(uint* src, uint* dst, int count) => CopyUInt32(src, dst, count);

        internal static void fx(byte* src, uint* dst, int count) => CopyUInt32((uint*)src, dst, count);

        /// <summary>Sorts count 32-bit values in place, ascending.</summary>
        internal static void Sort(uint* p, int count)
        {
            var a = new uint[count];
            for (int i = 0; i < count; i++)
                a[i] = p[i];
            Array.Sort(a);
            for (int i = 0; i < count; i++)
                p[i] = a[i];
        }

        /// <summary>Inverts count bytes (v becomes 255 - v).</summary>
        internal static void fr(byte* p, int count)
        {
            for (byte* end = p + count; p < end; p++)
                *p = (byte)(255 - *p);
        }

        /// <summary>Reverses the bit order of count bytes in place (TIFF FillOrder 2).</summary>
        internal static void fs(byte* p, int count)
        {
            for (byte* end = p + count; p < end; p++)
                *p = ikv[*p];
        }

        /// <summary>Swaps the two 4-bit halves of count bytes in place.</summary>
        internal static void ab(byte* p, int count)
        {
            for (byte* end = p + count; p < end; p++)
                *p = (byte)((*p << 4) | (*p >> 4));
        }

        internal static void ab(byte[] p, int count)
        {
            fixed (byte* q = p)
                ab(q, count);
        }

        #endregion

        #region bit arrays (32-bit words, bit i in word i >> 5)

        internal static int e(int bitCount) => (bitCount + 31) >> 5;

        internal static uint[] CreateBitArray(int bitCount) => new uint[(bitCount + 31) >> 5];

        internal static bool GetBit(uint[] bits, int index) => (bits[index >> 5] & (1u << (index & 31))) != 0;

        internal static void SetBit(uint[] bits, int index) => bits[index >> 5] |= 1u << (index & 31);

        internal static void ClearBit(uint[] bits, int index) => bits[index >> 5] &= ~(1u << (index & 31));

        internal static void ToggleBit(uint[] bits, int index) => bits[index >> 5] ^= 1u << (index & 31);

        internal static bool GetBit(uint* bits, int index) => (bits[index >> 5] & (1u << (index & 31))) != 0;

        internal static void SetBit(uint* bits, int index) => bits[index >> 5] |= 1u << (index & 31);

        internal static void ClearBit(uint* bits, int index) => bits[index >> 5] &= ~(1u << (index & 31));

        /// <summary>Other name of <see cref="GetBit(uint[], int)"/> (on-curve tests of glyph points).</summary>
        internal static bool a(uint[] bits, int index) => GetBit(bits, index);

        internal static bool a(uint* bits, int index) => GetBit(bits, index);

        /// <summary>Sets count bits from bit index x0 in a row of a 1-bit image (most significant bit first).</summary>
        internal static void ad(byte* row, int x0, int count)
        {
            for (int x = x0, end = x0 + count; x < end; x++)
                row[x >> 3] |= ikx[x & 7];
        }

        #endregion

        #region TIFF sample packing

        /// <summary>Spreads count bytes of one plane into one channel of 4-byte pixels.</summary>
        internal static void cf(byte* src, byte* dst, int count)
        {
            for (int i = 0; i < count; i++, dst += 4)
                *dst = src[i];
        }

        /// <summary>Like <see cref="cf"/>, undoing horizontal differencing row by row.</summary>
        internal static void cg(byte* src, byte* dst, int rows, int width)
        {
            for (int y = 0; y < rows; y++)
            {
                byte prev = 0;
                for (int x = 0; x < width; x++, dst += 4)
                {
                    prev = (byte)(prev + *src++);
                    *dst = prev;
                }
            }
        }

        /// <summary>Converts count interleaved RGB (or RGBA) samples to ARGB pixels.</summary>
        internal static void ck(byte* src, byte* dst, int count, bool opaque)
        {
            uint* d = (uint*)dst;
            for (int i = 0; i < count; i++)
            {
                uint r = *src++, g = *src++, b = *src++;
                uint a = opaque ? 255u : *src++;
                d[i] = (a << 24) | (r << 16) | (g << 8) | b;
            }
        }

        /// <summary>Like <see cref="ck"/>, undoing horizontal differencing row by row.</summary>
        internal static void cl(byte* src, byte* dst, int rows, int width, bool opaque)
        {
            uint* d = (uint*)dst;
            for (int y = 0; y < rows; y++)
            {
                byte r = 0, g = 0, b = 0, a = 0;
                for (int x = 0; x < width; x++)
                {
                    r += *src++; g += *src++; b += *src++;
                    if (!opaque)
                        a += *src++;
                    *d++ = ((opaque ? 255u : a) << 24) | ((uint)r << 16) | ((uint)g << 8) | b;
                }
            }
        }

        /// <summary>Gathers one channel of count 4-byte pixels into a plane.</summary>
        internal static void ch(byte* src, byte* dst, int count)
        {
            for (int i = 0; i < count; i++, src += 4)
                dst[i] = *src;
        }

        /// <summary>Like <see cref="ch"/>, applying horizontal differencing row by row.</summary>
        internal static void ci(byte* src, byte* dst, int rows, int width)
        {
            for (int y = 0; y < rows; y++)
            {
                byte prev = 0;
                for (int x = 0; x < width; x++, src += 4)
                {
                    byte v = *src;
                    *dst++ = (byte)(v - prev);
                    prev = v;
                }
            }
        }

        /// <summary>Packs count ARGB pixels as interleaved RGB (or RGBA) samples.</summary>
        internal static void cm(byte* src, byte* dst, int count, bool opaque)
        {
            uint* s = (uint*)src;
            for (int i = 0; i < count; i++)
            {
                uint c = s[i];
                *dst++ = (byte)R(c); *dst++ = (byte)G(c); *dst++ = (byte)B(c);
                if (!opaque)
                    *dst++ = (byte)A(c);
            }
        }

        /// <summary>Like <see cref="cm"/>, applying horizontal differencing row by row.</summary>
        internal static void cn(byte* src, byte* dst, int rows, int width, bool opaque)
        {
            uint* s = (uint*)src;
            for (int y = 0; y < rows; y++)
            {
                uint prev = 0;
                for (int x = 0; x < width; x++)
                {
                    uint c = *s++;
                    *dst++ = (byte)(R(c) - R(prev)); *dst++ = (byte)(G(c) - G(prev)); *dst++ = (byte)(B(c) - B(prev));
                    if (!opaque)
                        *dst++ = (byte)(A(c) - A(prev));
                    prev = c;
                }
            }
        }

        /// <summary>True when a row of a 1-bit image has any bit set.</summary>
        internal static bool ae(byte* row, int width)
        {
            int full = width >> 3;
            for (int i = 0; i < full; i++)
                if (row[i] != 0)
                    return true;
            int rest = width & 7;
            return rest != 0 && (row[full] & (0xff00 >> rest)) != 0;
        }

        #endregion

        #region trimming

        /// <summary>True when all count pixels equal the background colour.</summary>
        internal static bool af(uint* p, int count, uint background)
        {
            for (uint* end = p + count; p < end; p++)
                if (*p != background)
                    return false;
            return true;
        }

        /// <summary>True when one column (height pixels, stride apart) equals the background colour.</summary>
        internal static bool ag(uint* p, int stride, int height, uint background)
        {
            for (int y = 0; y < height; y++, p += stride)
                if (*p != background)
                    return false;
            return true;
        }

        /// <summary>True when four adjacent columns equal the background colour.</summary>
        internal static bool ah(uint* p, int stride, int height, uint background)
        {
            for (int y = 0; y < height; y++, p += stride)
                if (p[0] != background || p[1] != background || p[2] != background || p[3] != background)
                    return false;
            return true;
        }

        #endregion

        #region checksums and random numbers

        /// <summary>Adler-32 checksum of count bytes (the zlib trailer).</summary>
        internal static uint ai(byte* p, int count)
        {
            uint s1 = 1, s2 = 0;
            while (count > 0)
            {
                int n = Math.Min(count, 5552);
                count -= n;
                for (int i = 0; i < n; i++)
                {
                    s1 += *p++;
                    s2 += s1;
                }
                s1 %= 65521;
                s2 %= 65521;
            }
            return (s2 << 16) | s1;
        }

        private static uint[] crcTable;

        /// <summary>CRC-32 (the PNG and gzip polynomial) of count bytes.</summary>
        internal static uint gx(byte[] data, int count)
        {
            var table = crcTable;
            if (table == null)
            {
                table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                        c = (c & 1) != 0 ? 0xedb88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                crcTable = table;
            }
            uint crc = 0xffffffffu;
            for (int i = 0; i < count; i++)
                crc = table[(crc ^ data[i]) & 0xff] ^ (crc >> 8);
            return crc ^ 0xffffffffu;
        }

        /// <summary>Next value of a linear congruential sequence.</summary>
        internal static int gy(ref uint seed)
        {
            seed = seed * 1103515245u + 12345u;
            return (int)((seed >> 1) & 0x7fffffff);
        }

        internal static int gy(ref long seed)
        {
            uint s = (uint)seed;
            int r = gy(ref s);
            seed = s;
            return r;
        }

        internal static int gy(ref int seed)
        {
            uint s = (uint)seed;
            int r = gy(ref s);
            seed = (int)s;
            return r;
        }

        #endregion
    }
}
