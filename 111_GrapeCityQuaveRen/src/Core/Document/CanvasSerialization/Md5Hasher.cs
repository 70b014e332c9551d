/*
 * Hashes a byte array or a stream into a 16-byte digest built the MD5 way. Input is cut into
 * 64-byte blocks, and each full block is folded into a four-word HashState by a block function
 * passed in as a delegate. Final pads the remaining bytes with 0x80, zeros and the 64-bit bit
 * count, runs the last one or two blocks and writes the four words out little-endian. Compute runs
 * four rounds of sixteen steps, while ComputeSimple runs only the first sixteen, so for the same
 * input its digests differ from ComputeMD5's. The public methods pick the block function and
 * return either raw bytes or an uppercase hex string.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace GrapeCity.QuaveRen.Core.Document.CanvasSerialization
{
    /// <summary>
    /// Holds only constants, and each call threads its own HashState values through its blocks, so
    /// calls share no mutable data.
    /// </summary>
    internal static class Md5Hasher
    {
        /// <summary>
        /// Initial chaining values, loaded into a new HashState at the start of every hash.
        /// </summary>
        private const uint InitState0 = 0x67452301; // A
        private const uint InitState1 = 0xefcdab89; // B
        private const uint InitState2 = 0x98badcfe; // C
        private const uint InitState3 = 0x10325476; // D

        /// <summary>
        /// Left-rotation amounts: in round N, the steps cycle through SN1, SN2, SN3 and SN4, one
        /// per step in groups of four.
        /// </summary>
        private const int S11 = 7;
        private const int S12 = 12;
        private const int S13 = 17;
        private const int S14 = 22;
        private const int S21 = 5;
        private const int S22 = 9;
        private const int S23 = 14;
        private const int S24 = 20;
        private const int S31 = 4;
        private const int S32 = 11;
        private const int S33 = 16;
        private const int S34 = 23;
        private const int S41 = 6;
        private const int S42 = 10;
        private const int S43 = 15;
        private const int S44 = 21;

        /// <summary>
        /// Additive constants, one per step: T01 to T16 go to round 1, T17 to T32 to round 2, and
        /// so on; ComputeSimple uses only T01 to T16.
        /// </summary>
        private const uint T01 = 0xd76aa478;
        private const uint T02 = 0xe8c7b756;
        private const uint T03 = 0x242070db;
        private const uint T04 = 0xc1bdceee;
        private const uint T05 = 0xf57c0faf;
        private const uint T06 = 0x4787c62a;
        private const uint T07 = 0xa8304613;
        private const uint T08 = 0xfd469501;
        private const uint T09 = 0x698098d8;
        private const uint T10 = 0x8b44f7af;
        private const uint T11 = 0xffff5bb1;
        private const uint T12 = 0x895cd7be;
        private const uint T13 = 0x6b901122;
        private const uint T14 = 0xfd987193;
        private const uint T15 = 0xa679438e;
        private const uint T16 = 0x49b40821;
        private const uint T17 = 0xf61e2562;
        private const uint T18 = 0xc040b340;
        private const uint T19 = 0x265e5a51;
        private const uint T20 = 0xe9b6c7aa;
        private const uint T21 = 0xd62f105d;
        private const uint T22 = 0x02441453;
        private const uint T23 = 0xd8a1e681;
        private const uint T24 = 0xe7d3fbc8;
        private const uint T25 = 0x21e1cde6;
        private const uint T26 = 0xc33707d6;
        private const uint T27 = 0xf4d50d87;
        private const uint T28 = 0x455a14ed;
        private const uint T29 = 0xa9e3e905;
        private const uint T30 = 0xfcefa3f8;
        private const uint T31 = 0x676f02d9;
        private const uint T32 = 0x8d2a4c8a;
        private const uint T33 = 0xfffa3942;
        private const uint T34 = 0x8771f681;
        private const uint T35 = 0x6d9d6122;
        private const uint T36 = 0xfde5380c;
        private const uint T37 = 0xa4beea44;
        private const uint T38 = 0x4bdecfa9;
        private const uint T39 = 0xf6bb4b60;
        private const uint T40 = 0xbebfbc70;
        private const uint T41 = 0x289b7ec6;
        private const uint T42 = 0xeaa127fa;
        private const uint T43 = 0xd4ef3085;
        private const uint T44 = 0x04881d05;
        private const uint T45 = 0xd9d4d039;
        private const uint T46 = 0xe6db99e5;
        private const uint T47 = 0x1fa27cf8;
        private const uint T48 = 0xc4ac5665;
        private const uint T49 = 0xf4292244;
        private const uint T50 = 0x432aff97;
        private const uint T51 = 0xab9423a7;
        private const uint T52 = 0xfc93a039;
        private const uint T53 = 0x655b59c3;
        private const uint T54 = 0x8f0ccc92;
        private const uint T55 = 0xffeff47d;
        private const uint T56 = 0x85845dd1;
        private const uint T57 = 0x6fa87e4f;
        private const uint T58 = 0xfe2ce6e0;
        private const uint T59 = 0xa3014314;
        private const uint T60 = 0x4e0811a1;
        private const uint T61 = 0xf7537e82;
        private const uint T62 = 0xbd3af235;
        private const uint T63 = 0x2ad7d2bb;
        private const uint T64 = 0xeb86d391;

        /// <summary>
        /// 64 bytes per block; ToUint32 turns one block into 16 words.
        /// </summary>
        private const int BlockSize = 512 / 8;

        /// <summary>
        /// MD5 Algorithm of Hashing Data
        /// </summary>
        public static byte[] ComputeMD5(Stream stream)
        {
            // The method group Compute binds to the private (HashState, byte[]) overload, the only
            // one that matches the delegate type, so this runs all four rounds.
            return Compute(stream, Compute);
        }

        /// <summary>
        /// MD5 Algorithm of Hashing Data
        /// </summary>
        public static byte[] ComputeMD5(byte[] stream)
        {
            return Compute(stream, Compute);
        }

        /// <summary>
        /// Simple MD5 Algorithm of Hashing Data
        /// </summary>
        public static string ComputeSimpleStringHash(Stream stream)
        {
            // BitConverter.ToString gives pairs such as 0A-1B; removing the dashes leaves 32
            // uppercase hex digits for the 16-byte digest.
            return BitConverter.ToString(Compute(stream, ComputeSimple)).Replace("-", String.Empty);
        }

        /// <summary>
        /// Simple MD5 Algorithm of Hashing Data
        /// </summary>
        public static string ComputeSimpleStringHash(byte[] stream)
        {
            return BitConverter.ToString(Compute(stream, ComputeSimple)).Replace("-", String.Empty);
        }

        /// <summary>
        /// Simple MD5 Algorithm of Hashing Data
        /// </summary>
        public static byte[] ComputeSimpleHash(Stream stream)
        {
            return Compute(stream, ComputeSimple);
        }

        /// <summary>
        /// Simple MD5 Algorithm of Hashing Data
        /// </summary>
        public static byte[] ComputeSimpleHash(byte[] stream)
        {
            return Compute(stream, ComputeSimple);
        }

        /// <summary>
        /// Walks the array in 64-byte slices through one reused buffer. Only full slices go to the
        /// block function; the last short slice, which may be empty, stays in the buffer with its
        /// size in read for Final. Example: 130 bytes give two full blocks, then read = 2.
        /// </summary>
        private static byte[] Compute(byte[] data, Func<HashState, byte[], HashState> block)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            HashState val = new HashState(InitState0, InitState1, InitState2, InitState3);
            ulong length = 0;
            byte[] block2 = new byte[BlockSize];
            int i = 0;
            int read;
            do
            {
                read = Math.Min(data.Length - i, BlockSize);
                // Hit when the length is a multiple of 64, including 0. The loop stops with read =
                // 0, so Final builds a block of padding and length only, overwriting every stale
                // byte in the buffer.
                if (read == 0)
                    break;
                Array.Copy(data, i, block2, 0, read);
                i += read;
                if (read == BlockSize)
                    val = block(val, block2);
                // The bit count grows by read * 8 per slice and is kept as a ulong because Final
                // writes it as a 64-bit value.
                length += (uint)(read * 8);
            } while (read == BlockSize);
            return Final(val, read, block2, length, block);
        }

        /// <summary>
        /// Same loop as the array version, but each buffer is filled by repeated reads, since
        /// Stream.Read may return fewer bytes than asked for before the end.
        /// </summary>
        private static byte[] Compute(Stream stream, Func<HashState, byte[], HashState> block)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            HashState val = new HashState(InitState0, InitState1, InitState2, InitState3);
            ulong length = 0;
            byte[] block2 = new byte[BlockSize];
            int read;
            do
            {
                // Reads repeat until the block is full or the stream reports its end.
                read = 0;
                int n;
                while (read < BlockSize && (n = stream.Read(block2, read, BlockSize - read)) > 0)
                    read += n;
                // A short block means the stream has ended. It is not hashed here but handed to
                // Final, and the do-while stops.
                if (read == BlockSize)
                    val = block(val, block2);
                length += (uint)(read * 8);
            } while (read == BlockSize);
            return Final(val, read, block2, length, block);
        }
        /// <summary>
        /// Finishes the hash when the front of block already holds read (0 to 63) bytes of tail
        /// data. Byte read becomes 0x80, the rest become zeros, and the bit length fills the last 8
        /// bytes, low word first. If read is 56 or more, the marker leaves no room for the length,
        /// so that block is hashed and a second, zeroed block carries the length.
        /// </summary>
        private static byte[] Final(HashState val, int read, byte[] block, ulong length, Func<HashState, byte[], HashState> transform)
        {
            // Padding block
            for (int k = read; k < BlockSize; k++)
            {
                if (k == read)
                    block[k] = 0x80;
                else
                    block[k] = 0x00;
            }
            // Splits the 64-bit bit count into a low and a high word, and ToByte writes each one
            // little-endian. Example: 3 bytes of input give length 24, so end is 0x18 followed by
            // seven zeros.
            byte[] end = ToByte(new uint[] { (uint)(length & 0xFFFFFFFF), (uint)((length >> 32) & 0xFFFFFFFF) });

            // Example: read = 55 puts 0x80 at byte 55 and the length at bytes 56 to 63, all in one
            // block. With read = 56 the marker would sit inside the length field, so the else
            // branch runs instead.
            if (read < BlockSize - 8)
            {
                end.CopyTo(block, BlockSize - 8);
                // transform final block
                val = transform(val, block);
            }
            else
            {
                val = transform(val, block);

                // Clears the first block's tail data and marker so the extra block holds only
                // zeros and the length.
                Array.Clear(block, 0, BlockSize);
                end.CopyTo(block, BlockSize - 8);
                // transform final block
                val = transform(val, block);
            }
            // The digest is 16 bytes: A, B, C and D, each written little-endian.
            return ToByte(new uint[] { val.StateA, val.StateB, val.StateC, val.StateD });
        }

        /// <summary>
        /// Rotation amounts used in this class run from 4 to 23, so both shift counts stay within 1
        /// to 31.
        /// </summary>
        private static uint RotateLeft(uint x, int i)
        {
            return (x << i) | (x >> (32 - i));
        }

        #region Mixin
        // F, G, H and I are basic MD5 functions.
        private static void MixinF(ref uint a, uint b, uint c, uint d, uint k, int s, uint t)
        {
            // Bitwise choice: each bit comes from c where b has a 1, and from d where b has a 0.
            // Every Mixin then sets a = b + rotl(a + f + k + t, s), relying on uint addition
            // wrapping modulo 2^32.
            uint mixin = b & c | ~b & d;
            a = a + (mixin + k + t);
            a = RotateLeft(a, s);
            a = a + b;
        }
        private static void MixinG(ref uint a, uint b, uint c, uint d, uint k, int s, uint t)
        {
            // Choice driven by d: bits of b where d is 1, bits of c where d is 0.
            uint mixin = b & d | c & ~d;
            a = a + (mixin + k + t);
            a = RotateLeft(a, s);
            a = a + b;
        }

        private static void MixinH(ref uint a, uint b, uint c, uint d, uint k, int s, uint t)
        {
            // Bitwise parity of the three words.
            uint mixin = b ^ c ^ d;
            a = a + (mixin + k + t);
            a = RotateLeft(a, s);
            a = a + b;
        }
        private static void MixinI(ref uint a, uint b, uint c, uint d, uint k, int s, uint t)
        {
            uint mixin = c ^ (b | ~d);
            a = a + (mixin + k + t);
            a = RotateLeft(a, s);
            a = a + b;
        }

        #endregion

        /// <summary>
        /// Reads the bytes as little-endian words, so bytes 01 02 03 04 give 0x04030201. It throws
        /// unless the length is a multiple of 4; blocks of 64 bytes give 16 words.
        /// </summary>
        private static uint[] ToUint32(byte[] input)
        {
            int inputLength = input.Length;
            if (inputLength % 4 != 0)
                throw new ArgumentException("Incorrect buffers");
            uint[] output = new uint[inputLength / 4];

            for (int i = 0, j = 0; j < inputLength; j += 4, ++i)
            {
                output[i] = ((uint)input[j]) | (((uint)input[j + 1]) << 8) |
                (((uint)input[j + 2]) << 16) | (((uint)input[j + 3]) << 24);
            }

            return output;
        }

        /// <summary>
        /// Inverse of ToUint32: each word becomes four bytes, lowest byte first.
        /// </summary>
        private static byte[] ToByte(uint[] input)
        {
            int length = input.Length;
            byte[] output = new byte[length * 4];
            for (int i = 0, j = 0; i < length; ++i, j += 4)
            {
                output[j] = (byte)(input[i] & 0xff);
                output[j + 1] = (byte)((input[i] >> 8) & 0xff);
                output[j + 2] = (byte)((input[i] >> 16) & 0xff);
                output[j + 3] = (byte)((input[i] >> 24) & 0xff);
            }
            return output;
        }

        /// <summary>
        /// Full block function: it copies the state, runs 64 steps in four rounds and adds the
        /// result to the incoming state. Across the steps the ref argument cycles through a, d, c
        /// and b, each step updating one word from the other three. It throws if the block is not
        /// exactly 64 bytes.
        /// </summary>
        private static HashState Compute(HashState intermediate, byte[] block)
        {
            if (block.Length != BlockSize)
                throw new ArgumentException("Incorrect block size", "block");
            uint a = intermediate.StateA;
            uint b = intermediate.StateB;
            uint c = intermediate.StateC;
            uint d = intermediate.StateD;
            uint[] x = ToUint32(block);
            // Mixin Operation
            // Round 1
            MixinF(ref a, b, c, d, x[0], S11, T01);
            MixinF(ref d, a, b, c, x[1], S12, T02);
            MixinF(ref c, d, a, b, x[2], S13, T03);
            MixinF(ref b, c, d, a, x[3], S14, T04);
            MixinF(ref a, b, c, d, x[4], S11, T05);
            MixinF(ref d, a, b, c, x[5], S12, T06);
            MixinF(ref c, d, a, b, x[6], S13, T07);
            MixinF(ref b, c, d, a, x[7], S14, T08);
            MixinF(ref a, b, c, d, x[8], S11, T09);
            MixinF(ref d, a, b, c, x[9], S12, T10);
            MixinF(ref c, d, a, b, x[10], S13, T11);
            MixinF(ref b, c, d, a, x[11], S14, T12);
            MixinF(ref a, b, c, d, x[12], S11, T13);
            MixinF(ref d, a, b, c, x[13], S12, T14);
            MixinF(ref c, d, a, b, x[14], S13, T15);
            MixinF(ref b, c, d, a, x[15], S14, T16);

            // Round 2
            MixinG(ref a, b, c, d, x[1], S21, T17);
            MixinG(ref d, a, b, c, x[6], S22, T18);
            MixinG(ref c, d, a, b, x[11], S23, T19);
            MixinG(ref b, c, d, a, x[0], S24, T20);
            MixinG(ref a, b, c, d, x[5], S21, T21);
            MixinG(ref d, a, b, c, x[10], S22, T22);
            MixinG(ref c, d, a, b, x[15], S23, T23);
            MixinG(ref b, c, d, a, x[4], S24, T24);
            MixinG(ref a, b, c, d, x[9], S21, T25);
            MixinG(ref d, a, b, c, x[14], S22, T26);
            MixinG(ref c, d, a, b, x[3], S23, T27);
            MixinG(ref b, c, d, a, x[8], S24, T28);
            MixinG(ref a, b, c, d, x[13], S21, T29);
            MixinG(ref d, a, b, c, x[2], S22, T30);
            MixinG(ref c, d, a, b, x[7], S23, T31);
            MixinG(ref b, c, d, a, x[12], S24, T32);

            // Round 3
            MixinH(ref a, b, c, d, x[5], S31, T33);
            MixinH(ref d, a, b, c, x[8], S32, T34);
            MixinH(ref c, d, a, b, x[11], S33, T35);
            MixinH(ref b, c, d, a, x[14], S34, T36);
            MixinH(ref a, b, c, d, x[1], S31, T37);
            MixinH(ref d, a, b, c, x[4], S32, T38);
            MixinH(ref c, d, a, b, x[7], S33, T39);
            MixinH(ref b, c, d, a, x[10], S34, T40);
            MixinH(ref a, b, c, d, x[13], S31, T41);
            MixinH(ref d, a, b, c, x[0], S32, T42);
            MixinH(ref c, d, a, b, x[3], S33, T43);
            MixinH(ref b, c, d, a, x[6], S34, T44);
            MixinH(ref a, b, c, d, x[9], S31, T45);
            MixinH(ref d, a, b, c, x[12], S32, T46);
            MixinH(ref c, d, a, b, x[15], S33, T47);
            MixinH(ref b, c, d, a, x[2], S34, T48);

            // Round 4
            MixinI(ref a, b, c, d, x[0], S41, T49);
            MixinI(ref d, a, b, c, x[7], S42, T50);
            MixinI(ref c, d, a, b, x[14], S43, T51);
            MixinI(ref b, c, d, a, x[5], S44, T52);
            MixinI(ref a, b, c, d, x[12], S41, T53);
            MixinI(ref d, a, b, c, x[3], S42, T54);
            MixinI(ref c, d, a, b, x[10], S43, T55);
            MixinI(ref b, c, d, a, x[1], S44, T56);
            MixinI(ref a, b, c, d, x[8], S41, T57);
            MixinI(ref d, a, b, c, x[15], S42, T58);
            MixinI(ref c, d, a, b, x[6], S43, T59);
            MixinI(ref b, c, d, a, x[13], S44, T60);
            MixinI(ref a, b, c, d, x[4], S41, T61);
            MixinI(ref d, a, b, c, x[11], S42, T62);
            MixinI(ref c, d, a, b, x[2], S43, T63);
            MixinI(ref b, c, d, a, x[9], S44, T64);

            // Adds the block's result, with wrapping, onto the state it started from; a new
            // HashState is returned because its fields are readonly.
            return new HashState(intermediate.StateA + a, intermediate.StateB + b, intermediate.StateC + c, intermediate.StateD + d);
        }
        /// <summary>
        /// Cut-down block function with the same setup and feed-forward as the full one but only
        /// the sixteen round-1 steps. Digests from the Simple methods are therefore a different
        /// function of the input and cannot be compared with ComputeMD5 results.
        /// </summary>
        private static HashState ComputeSimple(HashState intermediate, byte[] block)
        {
            if (block.Length != BlockSize)
                throw new ArgumentException("Incorrect block size", "block");
            uint a = intermediate.StateA;
            uint b = intermediate.StateB;
            uint c = intermediate.StateC;
            uint d = intermediate.StateD;
            uint[] x = ToUint32(block);
            // Mixin Operation
            // Round 1
            MixinF(ref a, b, c, d, x[0], S11, T01);
            MixinF(ref d, a, b, c, x[1], S12, T02);
            MixinF(ref c, d, a, b, x[2], S13, T03);
            MixinF(ref b, c, d, a, x[3], S14, T04);
            MixinF(ref a, b, c, d, x[4], S11, T05);
            MixinF(ref d, a, b, c, x[5], S12, T06);
            MixinF(ref c, d, a, b, x[6], S13, T07);
            MixinF(ref b, c, d, a, x[7], S14, T08);
            MixinF(ref a, b, c, d, x[8], S11, T09);
            MixinF(ref d, a, b, c, x[9], S12, T10);
            MixinF(ref c, d, a, b, x[10], S13, T11);
            MixinF(ref b, c, d, a, x[11], S14, T12);
            MixinF(ref a, b, c, d, x[12], S11, T13);
            MixinF(ref d, a, b, c, x[13], S12, T14);
            MixinF(ref c, d, a, b, x[14], S13, T15);
            MixinF(ref b, c, d, a, x[15], S14, T16);
            return new HashState(intermediate.StateA + a, intermediate.StateB + b, intermediate.StateC + c, intermediate.StateD + d);
        }

        /// <summary>
        /// Immutable four-word chaining value, passed by value from each block to the next.
        /// </summary>
        private struct HashState
        {
            public HashState(uint a, uint b, uint c, uint d)
            {
                StateA = a; StateB = b; StateC = c; StateD = d;
            }

            public readonly uint StateA;
            public readonly uint StateB;
            public readonly uint StateC;
            public readonly uint StateD;
        }
    }
}
