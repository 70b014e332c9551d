/*
 * Implements two incremental hashes on top of HashAlgorithm. BlockHashAlgorithm is an abstract
 * base that splits streamed input into fixed-size blocks. HashCore first tops up a partially
 * filled Buffer, then passes whole blocks straight from the caller's array to ProcessBlock, and
 * keeps any tail in Buffer for the next call. Buffer is never allocated here, and Prepare runs at
 * the start of each HashCore, before Buffer's length is read. Digest128Algorithm stands alone: it
 * keeps its own 64-byte buffer and a four-word state, which HashFinal pads, writes out as 16 bytes
 * and then resets.
 */
using System;
using System.Security.Cryptography;
#pragma warning disable 1591
namespace GrapeCity.Documents.Excel
{
    internal abstract class BlockHashAlgorithm : HashAlgorithm
    {
        /// <summary>
        /// Holds one partial block. Its Length is the block size that every loop and check below
        /// relies on.
        /// </summary>
        protected byte[] Buffer;
        /// <summary>
        /// Number of bytes at the start of Buffer that are waiting for a full block. After each
        /// HashCore returns it is between 0 and Buffer.Length - 1.
        /// </summary>
        protected int BufferedLength;
        /// <summary>
        /// Running total of bytes consumed, counting both buffered and directly processed bytes. As
        /// a uint it wraps after 2^32 bytes under default unchecked arithmetic.
        /// </summary>
        protected uint ProcessedCount;

        protected abstract void Prepare();
        /// <summary>
        /// Receives exactly one block starting at offset, taken either from Buffer at offset 0 or
        /// from the caller's array.
        /// </summary>
        protected abstract void ProcessBlock(byte[] data, int offset);

        private void FlushBuffer()
        {
            // The fill level is reset before the full buffer is transformed, so the next
            // FillBuffer starts writing at index 0.
            BufferedLength = 0;
            ProcessBlock(Buffer, 0);
        }

        /// <summary>
        /// Copies as many bytes as fit into Buffer's free space and advances offset, count and
        /// processed by that amount. Returns true only when Buffer became full. Example with a
        /// 64-byte Buffer holding 40 bytes and count 100: 24 bytes are copied, count drops to 76
        /// and the result is true.
        /// </summary>
        private bool FillBuffer(byte[] data, ref int offset, ref int count, ref uint processed)
        {
            // An empty source array, or nothing left to copy, leaves all state unchanged and
            // reports the buffer as not full.
            if (data.Length == 0)
                return false;
            if (count == 0)
                return false;
            var length = Buffer.Length - BufferedLength;
            if (length > count)
                length = count;
            Array.Copy(data, offset, Buffer, BufferedLength, length);
            BufferedLength += length;
            offset += length;
            count -= length;
            processed += (uint)length;
            return BufferedLength == Buffer.Length;
        }

        protected sealed override void HashCore(byte[] data, int offset, int count)
        {
            Prepare();
            // A leftover partial block must be completed first so bytes are hashed in order. If
            // the input is too short to fill it, count reaches 0 and the rest of the method does
            // nothing.
            if (BufferedLength > 0 && FillBuffer(data, ref offset, ref count, ref ProcessedCount))
                FlushBuffer();
            // Whole blocks are transformed directly from the caller's array. Continuing the
            // example, the remaining 76 bytes give one block at offset 24 and leave 12.
            while (count >= Buffer.Length)
            {
                ProcessedCount += (uint)Buffer.Length;
                ProcessBlock(data, offset);
                offset += Buffer.Length;
                count -= Buffer.Length;
            }
            // The tail, shorter than a block, is kept in Buffer for the next call; in the example
            // ProcessedCount grows by 24 + 64 + 12 = 100.
            if (count > 0)
                FillBuffer(data, ref offset, ref count, ref ProcessedCount);
        }
    }

    // MD4 based on https://tools.ietf.org/html/rfc1320
    internal sealed class Digest128Algorithm : HashAlgorithm
    {
        const int BLOCK_SIZE_BYTES = 64;
        /// <summary>
        /// Sixteen words decoded little-endian from the current block, overwritten by every Process
        /// call.
        /// </summary>
        readonly uint[] X = new uint[16];
        /// <summary>
        /// Chaining words A, B, C and D, carried from block to block and emitted by HashFinal.
        /// </summary>
        readonly uint[] state = new uint[4];
        byte[] buffer = new byte[BLOCK_SIZE_BYTES];
        /// <summary>
        /// Total bytes fed in, including HashFinal's padding. Its remainder mod 64 is the number of
        /// bytes waiting in buffer.
        /// </summary>
        long count; // Number of bytes proceesed modulo 2 power of 64 (msb set aside)

        public Digest128Algorithm()
        {
            HashSizeValue = 128; //must be set prior to calling Initialize
            Initialize();
        }

        public override void Initialize()
        {
            //Load magic initialization constants.
            state[0] = 0x67452301;
            state[1] = 0xefcdab89;
            state[2] = 0x98badcfe;
            state[3] = 0x10325476;
            count = 0;
            for (int i = 0; i < BLOCK_SIZE_BYTES; ++i)
                buffer[i] = 0;
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            if (ibStart < 0)
                throw new System.ArgumentOutOfRangeException(nameof(ibStart));

            if (cbSize < 0)
                throw new System.ArgumentOutOfRangeException(nameof(cbSize));

            if (((long)ibStart + cbSize) > (long)array.Length)
                throw new System.ArgumentOutOfRangeException(nameof(array));

            // The number of already-buffered bytes comes from the running total. Example: with 10
            // bytes buffered and cbSize 130, 54 bytes complete the buffer, one block is processed
            // in place at offset 54 and the last 12 bytes are kept, which matches 140 mod 64 = 12.
            int bufferLength = (int)(count % BLOCK_SIZE_BYTES);
            count += cbSize;
            int partLength = BLOCK_SIZE_BYTES - bufferLength;
            int i = 0;
            if (cbSize >= partLength)
            {
                System.Array.Copy(array, ibStart + i, buffer, bufferLength, partLength);
                Process(ref buffer, 0);
                i = partLength;
                // Continues while at least 64 bytes remain from position i.
                while (((i + (BLOCK_SIZE_BYTES - 1)) < cbSize))
                {
                    Process(ref array, ibStart + i);
                    i += BLOCK_SIZE_BYTES;
                }
                bufferLength = 0;
            }
            if (i < cbSize)
                System.Array.Copy(array, ibStart + i, buffer, bufferLength, cbSize - i);
        }

        protected override byte[] HashFinal()
        {
            int bufferLength = (int)(count % BLOCK_SIZE_BYTES);
            // Up to 8 * 2 - 1 bytes to pad uint with
            int padding = (bufferLength < 56) ? (56 - bufferLength) : (120 - bufferLength);
            // The padding ends the message 8 bytes short of a block boundary. With 10 bytes
            // buffered, padding is 46 and the tail is 54 bytes (64 in total). With 60 bytes
            // buffered, padding is 60 and the tail is 68 bytes (128 in total).
            byte[] finalblock = new byte[padding + 8];
            finalblock[0] = 0x80;

            // Appends the bit length count * 8 as 8 little-endian bytes. count is read before the
            // tail passes through HashCore, so the length covers only the message.
            for (int i = 0; i < 8; i++)
                finalblock[(int)(padding + i)] = (byte)((count * 8) >> (8 * i));

            // Feeding the tail through HashCore processes the last one or two blocks.
            HashCore(finalblock, 0, finalblock.Length);
            byte[] output = new byte[16];
            // Each state word is written low byte first, giving 16 output bytes.
            for (int i = 0; i < 4; ++i)
                for (int j = 0; j < 4; ++j)
                    output[i * 4 + j] = (byte)(state[i] >> (8 * j));
            // Resets so the same instance can hash a new message.
            Initialize();
            return output;
        }

        void Process(ref byte[] input, int index)
        {
            for (int i = 0; i < 16; i++) //little-endian
                X[i] = (uint)((input[index++] & 0xFF) | ((input[index++] & 0xFF) << 8) | ((input[index++] & 0xFF) << 16) | ((input[index++] & 0xFF) << 24));

            /* Round 1 */
            uint A = state[0];
            uint B = state[1];
            uint C = state[2];
            uint D = state[3];

            // Each step updates one word from the other three and a message word, then rotates.
            // Round 1 visits the words in order 0 to 15.
            A = FF(A, B, C, D, X[0], 3);
            D = FF(D, A, B, C, X[1], 7);
            C = FF(C, D, A, B, X[2], 11);
            B = FF(B, C, D, A, X[3], 19);

            A = FF(A, B, C, D, X[4], 3);
            D = FF(D, A, B, C, X[5], 7);
            C = FF(C, D, A, B, X[6], 11);
            B = FF(B, C, D, A, X[7], 19);

            A = FF(A, B, C, D, X[8], 3);
            D = FF(D, A, B, C, X[9], 7);
            C = FF(C, D, A, B, X[10], 11);
            B = FF(B, C, D, A, X[11], 19);

            A = FF(A, B, C, D, X[12], 3);
            D = FF(D, A, B, C, X[13], 7);
            C = FF(C, D, A, B, X[14], 11);
            B = FF(B, C, D, A, X[15], 19);


            /* Round 2 */
            A = GG(A, B, C, D, X[0], 3);
            // Round 2 visits the message words column-wise: 0, 4, 8, 12, then 1, 5, 9, 13, and so
            // on.
            D = GG(D, A, B, C, X[4], 5);
            C = GG(C, D, A, B, X[8], 9);
            B = GG(B, C, D, A, X[12], 13);

            A = GG(A, B, C, D, X[1], 3);
            D = GG(D, A, B, C, X[5], 5);
            C = GG(C, D, A, B, X[9], 9);
            B = GG(B, C, D, A, X[13], 13);

            A = GG(A, B, C, D, X[2], 3);
            D = GG(D, A, B, C, X[6], 5);
            C = GG(C, D, A, B, X[10], 9);
            B = GG(B, C, D, A, X[14], 13);

            A = GG(A, B, C, D, X[3], 3);
            D = GG(D, A, B, C, X[7], 5);
            C = GG(C, D, A, B, X[11], 9);
            B = GG(B, C, D, A, X[15], 13);


            /* Round 3 */
            A = HH(A, B, C, D, X[0], 3);
            // Round 3 uses the order 0, 8, 4, 12, 2, 10, 6, 14, 1, 9, 5, 13, 3, 11, 7, 15.
            D = HH(D, A, B, C, X[8], 9);
            C = HH(C, D, A, B, X[4], 11);
            B = HH(B, C, D, A, X[12], 15);

            A = HH(A, B, C, D, X[2], 3);
            D = HH(D, A, B, C, X[10], 9);
            C = HH(C, D, A, B, X[6], 11);
            B = HH(B, C, D, A, X[14], 15);

            A = HH(A, B, C, D, X[1], 3);
            D = HH(D, A, B, C, X[9], 9);
            C = HH(C, D, A, B, X[5], 11);
            B = HH(B, C, D, A, X[13], 15);

            A = HH(A, B, C, D, X[3], 3);
            D = HH(D, A, B, C, X[11], 9);
            C = HH(C, D, A, B, X[7], 11);
            B = HH(B, C, D, A, X[15], 15);

            //Update state
            state[0] += A;
            state[1] += B;
            state[2] += C;
            state[3] += D;
        }

        //For round 1
        uint FF(uint a, uint b, uint c, uint d, uint x, int s)
        {
            // Takes bits of c where b is 1 and bits of d where b is 0, then rotates left. The
            // shifts used here are 3 to 19, so 32 - s never reaches 0 or 32.
            uint temp = a + ((b & c) | (~b & d)) + x;
            return (temp << s) | (temp >> (32 - s));
        }

        //For round 2
        uint GG(uint a, uint b, uint c, uint d, uint x, int s)
        {
            // The bit function is the bitwise majority of b, c and d.
            uint temp = a + ((b & (c | d)) | (c & d)) + x + 0x5a827999; //t ← a + ((b ∧ (c ∨ d)) ∨ (c ∧ d)) + x + 5A827999.
            return (temp << s) | (temp >> (32 - s));
        }

        //For round 3
        uint HH(uint a, uint b, uint c, uint d, uint x, int s)
        {
            // The bit function is the parity of b, c and d.
            uint temp = a + (b ^ c ^ d) + x + 0x6ed9eba1; //t ← a + (b xor c xor d) + x + 6ED9EBA1.
            return (temp << s) | (temp >> (32 - s));
        }
    }
}
