/*
 * Supplies helpers for RC4 password encryption of BIFF8 streams: which records stay unencrypted,
 * an encrypted random verifier with its hash, and a per-block RC4 key built from password, salt
 * and block number. All hashing goes through the nested HashCalculator, a self-contained MD5. In
 * it, Compute feeds 64-byte blocks to TransformMD5, and Finalize pads the tail and appends the bit
 * length. The digest comes out as the four state words in 16 little-endian bytes.
 * Biff8RC4Encryption calls GetRC4Key at each block boundary and IsRecordNeedEncrypt for every
 * record.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace GrapeCity.SpreadBuilder
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal static class EncryptionTools
    {
        /// <summary>
        /// True for every record id except FilePass, InterfaceHdr and BofBiff8, which stay
        /// plaintext.
        /// </summary>
        internal static bool IsRecordNeedEncrypt(BiffRecordID recordID)
        {
            if ((((recordID != BiffRecordID.FilePass) && (recordID != BiffRecordID.InterfaceHdr)) && (recordID != BiffRecordID.BofBiff8)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Makes random verifier bytes as long as key, hashes them with MD5, then encrypts both
        /// with one RC4 instance. The instance is not rekeyed between the two calls, so the hash is
        /// encrypted with the keystream that continues after the verifier's bytes. A reader must
        /// therefore decrypt both in the same order with a single instance.
        /// </summary>
        public static void GenerateVerifier(byte[] key, out byte[] verifier, out byte[] verifierHash)
        {
            verifier = StandardEncryption.GenerateRandomBytes(key.Length);
            verifierHash = MD5Hash(verifier);
            RC4 rc = new RC4();
            rc.SetKey(key);
            verifier = rc.En_De_Crypt(verifier);
            verifierHash = rc.En_De_Crypt(verifierHash);
        }

        internal static byte[] MD5Hash(byte[] input)
        {
            return HashCalculator.ComputeMD5(input);
        }

        /// <summary>
        /// Returns the 16-byte MD5 result used as the RC4 key for one block. The salt must be at
        /// most 16 bytes to fit the 21-byte buffer; 16 bytes fill it exactly.
        /// </summary>
        public static byte[] GetRC4Key(byte[] salt, string password, uint blockNo)
        {
            // The password is hashed as UTF-16LE; only the first five bytes of this hash are used.
            byte[] input = MD5Hash(Encoding.Unicode.GetBytes(password));
            byte[] inputBuffer = new byte[0x15];
            Array.Copy(input, 0, inputBuffer, 0, 5);
            Array.Copy(salt, 0, inputBuffer, 5, salt.Length);
            // 0x150 = 336 = 21 * 16: the 21-byte buffer of hash prefix plus salt is repeated 16
            // times before hashing.
            byte[] bytes = new byte[0x150];
            for (int i = 0; i < 0x10; i++)
            {
                inputBuffer.CopyTo(bytes, inputBuffer.Length * i);
            }
            bytes = MD5Hash(bytes);
            // Nine bytes: five bytes of the second hash, then the block number as four
            // BitConverter bytes in machine byte order. On a little-endian machine, block 1 gives
            // 01 00 00 00.
            byte[] destinationArray = new byte[9];
            Array.Copy(bytes, destinationArray, 5);
            Array.Copy(BitConverter.GetBytes(blockNo), 0, destinationArray, 5, 4);
            return MD5Hash(destinationArray);
        }
        /// <summary>
        /// MD5 over a byte array held wholly in memory. Input is processed in 64-byte blocks, with
        /// uint arithmetic that wraps modulo 2^32.
        /// </summary>
        private static class HashCalculator
        {
            private const uint InitState0 = 0x67452301;
            private const uint InitState1 = 0xefcdab89;
            private const uint InitState2 = 0x98badcfe;
            private const uint InitState3 = 0x10325476;
            private const int S11 = 7;
            private const int S12 = 12;
            private const int S13 = 0x11;
            private const int S14 = 0x16;
            private const int S21 = 5;
            private const int S22 = 9;
            private const int S23 = 14;
            private const int S24 = 20;
            private const int S31 = 4;
            private const int S32 = 11;
            private const int S33 = 0x10;
            private const int S34 = 0x17;
            private const int S41 = 6;
            private const int S42 = 10;
            private const int S43 = 15;
            private const int S44 = 0x15;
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
            private const uint T22 = 0x2441453;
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
            private const uint T44 = 0x4881d05;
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
            private const int BlockSize = 0x40;

            /// <summary>
            /// Hashes the whole array by running Compute with the MD5 block transform; throws
            /// ArgumentNullException for null.
            /// </summary>
            public static byte[] ComputeMD5(byte[] stream)
            {
                return Compute(stream, new Func<MD5Digest, byte[], MD5Digest>(EncryptionTools.HashCalculator.TransformMD5));
            }

            /// <summary>
            /// Copies the input into the 64-byte buffer one chunk at a time. Only full chunks are
            /// transformed here, and the loop stops at the first short chunk, which Finalize pads.
            /// Example: 100 bytes give one transformed chunk of 64 and a tail of 36, with bitCount
            /// 800. 128 bytes give two full chunks and a final read of 0, so bytesRead is 0 and
            /// bitCount 1024.
            /// </summary>
            private static byte[] Compute(byte[] data, Func<MD5Digest, byte[], MD5Digest> transform)
            {
                if (data == null)
                {
                    throw new ArgumentNullException("data");
                }
                MD5Digest digest = new MD5Digest(0x67452301, 0xefcdab89, 0x98badcfe, 0x10325476);
                ulong bitCount = 0L;
                byte[] buffer = new byte[0x40];
                int start = 0;
                int bytesRead = 0;
                do
                {
                    bytesRead = Math.Min(data.Length - start, 0x40);
                    if (bytesRead == 0)
                    {
                        break;
                    }
                    Array.Copy(data, start, buffer, 0, bytesRead);
                    start += bytesRead;
                    if (bytesRead == 0x40)
                    {
                        digest = transform(digest, buffer);
                    }
                    // Running message length in bits, which Finalize stores in the last block.
                    bitCount += (uint) (bytesRead << 3);
                }
                while (bytesRead == 0x40);
                return Finalize(digest, bytesRead, buffer, bitCount, transform);
            }

            /// <summary>
            /// Writes 0x80 right after the tail, zero-fills to 64 bytes and puts the 64-bit bit
            /// count, little-endian, at offset 56.
            /// </summary>
            private static byte[] Finalize(MD5Digest md5, int bytesRead, byte[] buffer, ulong bitCount, Func<MD5Digest, byte[], MD5Digest> transform)
            {
                for (int i = bytesRead; i < 0x40; i++)
                {
                    if (i == bytesRead)
                    {
                        buffer[i] = 0x80;
                    }
                    else
                    {
                        buffer[i] = 0;
                    }
                }
                byte[] bytes = DWordToByte(new uint[] { (uint) (bitCount & uint.MaxValue), (uint) ((bitCount >> 0x20) & ((ulong) uint.MaxValue)) });
                // The length needs bytes 56 to 63, so a tail of 56 or more bytes leaves no room
                // for it. In that case the padded block is transformed first, and a second,
                // cleared block carries only the length. Example: a tail of 60 puts 0x80 at index
                // 60, is transformed, and then the cleared buffer gets the length. A tail of 36
                // fits in one block.
                if (bytesRead < 0x38)
                {
                    bytes.CopyTo(buffer, 0x38);
                    md5 = transform(md5, buffer);
                }
                else
                {
                    md5 = transform(md5, buffer);
                    Array.Clear(buffer, 0, 0x40);
                    bytes.CopyTo(buffer, 0x38);
                    md5 = transform(md5, buffer);
                }
                // The digest is A, B, C and D, each as four little-endian bytes, 16 bytes in all.
                return DWordToByte(new uint[] { md5.A, md5.B, md5.C, md5.D });
            }

            /// <summary>
            /// Called only with n from 4 to 23, so neither shift reaches 32.
            /// </summary>
            private static uint RotateLeft(uint x, int n)
            {
                return ((x << n) | (x >> (0x20 - n)));
            }

            /// <summary>
            /// Round 1 step. F takes bits of C where B is set and bits of D where B is clear. A
            /// gets F + X + T added, is rotated left by S, then has B added.
            /// </summary>
            private static void FF(ref uint A, uint B, uint C, uint D, uint X, int S, uint T)
            {
                uint num = (B & C) | (~B & D);
                A += (num + X) + T;
                A = RotateLeft(A, S);
                A += B;
            }

            /// <summary>
            /// Round 2 step: G takes bits of B where D is set and bits of C where D is clear.
            /// </summary>
            private static void GG(ref uint A, uint B, uint C, uint D, uint X, int S, uint T)
            {
                uint num = (B & D) | (C & ~D);
                A += (num + X) + T;
                A = RotateLeft(A, S);
                A += B;
            }

            /// <summary>
            /// Round 3 step: H is the bitwise parity of B, C and D.
            /// </summary>
            private static void HH(ref uint A, uint B, uint C, uint D, uint X, int S, uint T)
            {
                uint num = (B ^ C) ^ D;
                A += (num + X) + T;
                A = RotateLeft(A, S);
                A += B;
            }

            private static void II(ref uint A, uint B, uint C, uint D, uint X, int S, uint T)
            {
                uint num = C ^ (B | ~D);
                A += (num + X) + T;
                A = RotateLeft(A, S);
                A += B;
            }

            /// <summary>
            /// Packs bytes into words little-endian, four per word, so 01 02 03 04 becomes
            /// 0x04030201. A length not divisible by 4 throws ArgumentException.
            /// </summary>
            private static uint[] ByteToDWord(byte[] input)
            {
                int length = input.Length;
                if ((length % 4) != 0)
                {
                    throw new ArgumentException("Incorrect buffers");
                }
                uint[] numArray = new uint[length / 4];
                int num2 = 0;
                for (int i = 0; i < length; i += 4)
                {
                    numArray[num2] = (uint) (((input[i] | (input[i + 1] << 8)) | (input[i + 2] << 0x10)) | (input[i + 3] << 0x18));
                    num2++;
                }
                return numArray;
            }

            /// <summary>
            /// Inverse of ByteToDWord: each word becomes four bytes, lowest byte first.
            /// </summary>
            private static byte[] DWordToByte(uint[] input)
            {
                int length = input.Length;
                byte[] buffer = new byte[length * 4];
                int index = 0;
                int num3 = 0;
                while (index < length)
                {
                    buffer[num3] = (byte) (input[index] & 0xff);
                    buffer[num3 + 1] = (byte) ((input[index] >> 8) & 0xff);
                    buffer[num3 + 2] = (byte) ((input[index] >> 0x10) & 0xff);
                    buffer[num3 + 3] = (byte) ((input[index] >> 0x18) & 0xff);
                    index++;
                    num3 += 4;
                }
                return buffer;
            }

            /// <summary>
            /// Runs the 64 MD5 steps on one 64-byte block: four rounds of 16 steps, each with its
            /// own word order, rotation amounts and constants. The updated variable cycles through
            /// a, d, c, b. The result adds the final working values to the incoming state, word by
            /// word. Any other block length throws ArgumentException.
            /// </summary>
            private static MD5Digest TransformMD5(MD5Digest md5, byte[] block)
            {
                if (block.Length != 0x40)
                {
                    throw new ArgumentException("Incorrect block size", "block");
                }
                uint a = md5.A;
                uint b = md5.B;
                uint c = md5.C;
                uint d = md5.D;
                uint[] numArray = ByteToDWord(block);
                FF(ref a, b, c, d, numArray[0], 7, 0xd76aa478);
                FF(ref d, a, b, c, numArray[1], 12, 0xe8c7b756);
                FF(ref c, d, a, b, numArray[2], 0x11, 0x242070db);
                FF(ref b, c, d, a, numArray[3], 0x16, 0xc1bdceee);
                FF(ref a, b, c, d, numArray[4], 7, 0xf57c0faf);
                FF(ref d, a, b, c, numArray[5], 12, 0x4787c62a);
                FF(ref c, d, a, b, numArray[6], 0x11, 0xa8304613);
                FF(ref b, c, d, a, numArray[7], 0x16, 0xfd469501);
                FF(ref a, b, c, d, numArray[8], 7, 0x698098d8);
                FF(ref d, a, b, c, numArray[9], 12, 0x8b44f7af);
                FF(ref c, d, a, b, numArray[10], 0x11, 0xffff5bb1);
                FF(ref b, c, d, a, numArray[11], 0x16, 0x895cd7be);
                FF(ref a, b, c, d, numArray[12], 7, 0x6b901122);
                FF(ref d, a, b, c, numArray[13], 12, 0xfd987193);
                FF(ref c, d, a, b, numArray[14], 0x11, 0xa679438e);
                FF(ref b, c, d, a, numArray[15], 0x16, 0x49b40821);
                // Round 2 takes words 1, 6, 11, 0, and so on, stepping by 5 modulo 16.
                GG(ref a, b, c, d, numArray[1], 5, 0xf61e2562);
                GG(ref d, a, b, c, numArray[6], 9, 0xc040b340);
                GG(ref c, d, a, b, numArray[11], 14, 0x265e5a51);
                GG(ref b, c, d, a, numArray[0], 20, 0xe9b6c7aa);
                GG(ref a, b, c, d, numArray[5], 5, 0xd62f105d);
                GG(ref d, a, b, c, numArray[10], 9, 0x2441453);
                GG(ref c, d, a, b, numArray[15], 14, 0xd8a1e681);
                GG(ref b, c, d, a, numArray[4], 20, 0xe7d3fbc8);
                GG(ref a, b, c, d, numArray[9], 5, 0x21e1cde6);
                GG(ref d, a, b, c, numArray[14], 9, 0xc33707d6);
                GG(ref c, d, a, b, numArray[3], 14, 0xf4d50d87);
                GG(ref b, c, d, a, numArray[8], 20, 0x455a14ed);
                GG(ref a, b, c, d, numArray[13], 5, 0xa9e3e905);
                GG(ref d, a, b, c, numArray[2], 9, 0xfcefa3f8);
                GG(ref c, d, a, b, numArray[7], 14, 0x676f02d9);
                GG(ref b, c, d, a, numArray[12], 20, 0x8d2a4c8a);
                // Round 3 starts at word 5 and steps by 3 modulo 16.
                HH(ref a, b, c, d, numArray[5], 4, 0xfffa3942);
                HH(ref d, a, b, c, numArray[8], 11, 0x8771f681);
                HH(ref c, d, a, b, numArray[11], 0x10, 0x6d9d6122);
                HH(ref b, c, d, a, numArray[14], 0x17, 0xfde5380c);
                HH(ref a, b, c, d, numArray[1], 4, 0xa4beea44);
                HH(ref d, a, b, c, numArray[4], 11, 0x4bdecfa9);
                HH(ref c, d, a, b, numArray[7], 0x10, 0xf6bb4b60);
                HH(ref b, c, d, a, numArray[10], 0x17, 0xbebfbc70);
                HH(ref a, b, c, d, numArray[13], 4, 0x289b7ec6);
                HH(ref d, a, b, c, numArray[0], 11, 0xeaa127fa);
                HH(ref c, d, a, b, numArray[3], 0x10, 0xd4ef3085);
                HH(ref b, c, d, a, numArray[6], 0x17, 0x4881d05);
                HH(ref a, b, c, d, numArray[9], 4, 0xd9d4d039);
                HH(ref d, a, b, c, numArray[12], 11, 0xe6db99e5);
                HH(ref c, d, a, b, numArray[15], 0x10, 0x1fa27cf8);
                HH(ref b, c, d, a, numArray[2], 0x17, 0xc4ac5665);
                // Round 4 starts at word 0 and steps by 7 modulo 16.
                II(ref a, b, c, d, numArray[0], 6, 0xf4292244);
                II(ref d, a, b, c, numArray[7], 10, 0x432aff97);
                II(ref c, d, a, b, numArray[14], 15, 0xab9423a7);
                II(ref b, c, d, a, numArray[5], 0x15, 0xfc93a039);
                II(ref a, b, c, d, numArray[12], 6, 0x655b59c3);
                II(ref d, a, b, c, numArray[3], 10, 0x8f0ccc92);
                II(ref c, d, a, b, numArray[10], 15, 0xffeff47d);
                II(ref b, c, d, a, numArray[1], 0x15, 0x85845dd1);
                II(ref a, b, c, d, numArray[8], 6, 0x6fa87e4f);
                II(ref d, a, b, c, numArray[15], 10, 0xfe2ce6e0);
                II(ref c, d, a, b, numArray[6], 15, 0xa3014314);
                II(ref b, c, d, a, numArray[13], 0x15, 0x4e0811a1);
                II(ref a, b, c, d, numArray[4], 6, 0xf7537e82);
                II(ref d, a, b, c, numArray[11], 10, 0xbd3af235);
                II(ref c, d, a, b, numArray[2], 15, 0x2ad7d2bb);
                II(ref b, c, d, a, numArray[9], 0x15, 0xeb86d391);
                return new MD5Digest(md5.A + a, md5.B + b, md5.C + c, md5.D + d);
            }

            /// <summary>
            /// Immutable four-word MD5 state; each transform returns a new value instead of
            /// changing the old one.
            /// </summary>
            private struct MD5Digest
            {
                public readonly uint A;
                public readonly uint B;
                public readonly uint C;
                public readonly uint D;
                public MD5Digest(uint a, uint b, uint c, uint d)
                {
                    this.A = a;
                    this.B = b;
                    this.C = c;
                    this.D = d;
                }
            }
        }
    }
}
