/*
 * Computes a 128-bit digest of a byte stream by folding it, 64 bytes at a time, into four 32-bit
 * chaining words. Prepare lazily creates the 64-byte buffer and loads the starting words.
 * ProcessBlock runs two independent lines of four 16-step rounds over one block, both starting
 * from the same chaining words, then merges them back into the state. HashFinal appends a 0x80
 * byte, zero bytes and the 64-bit bit length through HashCore, then emits the four words as 16
 * little-endian bytes. Initialize clears the counters and drops the state, so the next Prepare
 * starts a fresh message.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Block hash whose compression step splits the chaining value into a left and a right line and
    /// recombines them crosswise after every 64-byte block.
    /// </summary>
    internal sealed class DualLineHash128 : BlockHashAlgorithm
    {
        /// <summary>
        /// Additive round constants. The left line's rounds two to four add LeftConstant2 to
        /// LeftConstant4 and its first round adds none. The right line's rounds one to three add
        /// RightConstant1 to RightConstant3 and its last round adds none.
        /// </summary>
        private const uint RightConstant1 = 1352829926u;

        private const uint LeftConstant2 = 1518500249u;

        private const uint RightConstant2 = 1548603684u;

        private const uint LeftConstant3 = 1859775393u;

        private const uint RightConstant3 = 1836072691u;

        private const uint LeftConstant4 = 2400959708u;

        private const uint RightConstant4 = 2053994217u;

        private const uint LeftConstant5 = 2840853838u;

        /// <summary>
        /// Four chaining words, null until Prepare runs. ProcessBlock reads and rewrites them once
        /// per block, and HashFinal serializes them into the digest.
        /// </summary>
        private uint[] state;

        public DualLineHash128()
        {
            // Declares a 128-bit result, which matches the 16 bytes that HashFinal builds from the
            // four state words.
            base.HashSizeValue = 128;
        }

        /// <summary>
        /// Resets the buffered byte count and the processed byte count. Setting state to null
        /// forces the next Prepare to reload the starting words, so a reused instance does not keep
        /// chaining from the previous message. The buffer array itself is kept and reused.
        /// </summary>
        public override void Initialize()
        {
            BufferedLength = 0;
            ProcessedCount = 0u;
            this.state = null;
        }

        /// <summary>
        /// The 64-byte buffer and the state are made only when absent, so calling this mid-message
        /// discards neither the bytes of a partial block nor the blocks already processed.
        /// </summary>
        protected override void Prepare()
        {
            if (Buffer == null)
            {
                Buffer = new byte[64];
            }
            if (this.state == null)
            {
                // Starting chaining words. Changing any of them changes every digest this class
                // produces.
                this.state = new uint[4] { 1732584193u, 4023233417u, 2562383102u, 271733878u };
            }
        }

        /// <summary>
        /// Pads the message to a whole number of 64-byte blocks, pushes the padding through
        /// HashCore, and reads the final state out as the digest.
        /// </summary>
        protected override byte[] HashFinal()
        {
            // Turns the processed byte count into a bit count. It is captured before the padding
            // is fed through HashCore, so it covers only the message bytes.
            ulong bitCount = ProcessedCount * 8u;
            // Picks the number of bytes so that the buffered bytes, plus this padding, plus the
            // 8-byte length end exactly on a block boundary. With 20 buffered bytes it gives 36,
            // and 20+36+8 = 64. With 60 buffered bytes, 56 no longer fits in the block, so it
            // gives 120-60 = 60, and 60+60+8 = 128, two blocks. The result always lies between 1
            // and 64, so there is always room for the 0x80 byte.
            int paddingLength = ((BufferedLength < 56) ? (56 - BufferedLength) : (120 - BufferedLength));
            byte[] padding = new byte[paddingLength + 8];
            // Marker byte directly after the last message byte. The zeros that follow come from
            // the new array's default values.
            padding[0] = 128;
            // Places the 8-byte bit count in the last 8 positions of the padding array.
            // BitConverter.GetBytes yields the host's byte order.
            WriteLength(bitCount, padding, paddingLength);
            // Extends the length to cover the count bytes, so the single HashCore call carries
            // both the marker and zero bytes and the length field.
            paddingLength += 8;
            HashCore(padding, 0, paddingLength);
            byte[] digest = new byte[16];
            // Serializes state[0] through state[3] in order, each least significant byte first.
            // For example, 0x01020304 becomes 04 03 02 01.
            for (int i = 0; i < 4; i++)
            {
                digest[i * 4] = (byte)this.state[i];
                digest[i * 4 + 1] = (byte)(this.state[i] >> 8);
                digest[i * 4 + 2] = (byte)(this.state[i] >> 16);
                digest[i * 4 + 3] = (byte)(this.state[i] >> 24);
            }
            return digest;
        }

        /// <summary>
        /// Compresses the 64 bytes at data[offset] to data[offset+63] into the state. The caller
        /// must supply that many bytes and must have run Prepare so the state exists. Each step
        /// adds one message word, a boolean function of the other three registers and, in most
        /// rounds, a constant. It then rotates the register left. The registers are updated in the
        /// order a, d, c, b. Sums rely on C#'s default unchecked uint arithmetic wrapping modulo
        /// 2^32. The expression (v &lt;&lt; n) | (v &gt;&gt; (32 - n)) is a 32-bit left rotation.
        /// </summary>
        protected override void ProcessBlock(byte[] data, int offset)
        {
            // The sixteen message words are read little-endian. Each round uses every word exactly
            // once, in its own order.
            uint x0 = ReadUInt32(data, offset);
            uint x1 = ReadUInt32(data, offset + 4);
            uint x2 = ReadUInt32(data, offset + 8);
            uint x3 = ReadUInt32(data, offset + 12);
            uint x4 = ReadUInt32(data, offset + 16);
            uint x5 = ReadUInt32(data, offset + 20);
            uint x6 = ReadUInt32(data, offset + 24);
            uint x7 = ReadUInt32(data, offset + 28);
            uint x8 = ReadUInt32(data, offset + 32);
            uint x9 = ReadUInt32(data, offset + 36);
            uint x10 = ReadUInt32(data, offset + 40);
            uint x11 = ReadUInt32(data, offset + 44);
            uint x12 = ReadUInt32(data, offset + 48);
            uint x13 = ReadUInt32(data, offset + 52);
            uint x14 = ReadUInt32(data, offset + 56);
            uint x15 = ReadUInt32(data, offset + 60);
            // Both lines start from identical copies of the chaining words and never read each
            // other's registers until the merge at the end.
            uint aLeft = this.state[0];
            uint bLeft = this.state[1];
            uint cLeft = this.state[2];
            uint dLeft = this.state[3];
            uint aRight = aLeft;
            uint bRight = bLeft;
            uint cRight = cLeft;
            uint dRight = dLeft;
            // Left round one takes the plain XOR of the other three registers, adds no constant,
            // and uses the words in order x0 to x15.
            aLeft += x0 + (bLeft ^ cLeft ^ dLeft);
            aLeft = (aLeft << 11) | (aLeft >> 21);
            dLeft += x1 + (aLeft ^ bLeft ^ cLeft);
            dLeft = (dLeft << 14) | (dLeft >> 18);
            cLeft += x2 + (dLeft ^ aLeft ^ bLeft);
            cLeft = (cLeft << 15) | (cLeft >> 17);
            bLeft += x3 + (cLeft ^ dLeft ^ aLeft);
            bLeft = (bLeft << 12) | (bLeft >> 20);
            aLeft += x4 + (bLeft ^ cLeft ^ dLeft);
            aLeft = (aLeft << 5) | (aLeft >> 27);
            dLeft += x5 + (aLeft ^ bLeft ^ cLeft);
            dLeft = (dLeft << 8) | (dLeft >> 24);
            cLeft += x6 + (dLeft ^ aLeft ^ bLeft);
            cLeft = (cLeft << 7) | (cLeft >> 25);
            bLeft += x7 + (cLeft ^ dLeft ^ aLeft);
            bLeft = (bLeft << 9) | (bLeft >> 23);
            aLeft += x8 + (bLeft ^ cLeft ^ dLeft);
            aLeft = (aLeft << 11) | (aLeft >> 21);
            dLeft += x9 + (aLeft ^ bLeft ^ cLeft);
            dLeft = (dLeft << 13) | (dLeft >> 19);
            cLeft += x10 + (dLeft ^ aLeft ^ bLeft);
            cLeft = (cLeft << 14) | (cLeft >> 18);
            bLeft += x11 + (cLeft ^ dLeft ^ aLeft);
            bLeft = (bLeft << 15) | (bLeft >> 17);
            aLeft += x12 + (bLeft ^ cLeft ^ dLeft);
            aLeft = (aLeft << 6) | (aLeft >> 26);
            dLeft += x13 + (aLeft ^ bLeft ^ cLeft);
            dLeft = (dLeft << 7) | (dLeft >> 25);
            cLeft += x14 + (dLeft ^ aLeft ^ bLeft);
            cLeft = (cLeft << 9) | (cLeft >> 23);
            bLeft += x15 + (cLeft ^ dLeft ^ aLeft);
            bLeft = (bLeft << 8) | (bLeft >> 24);
            // Left round two uses a bitwise select: where the first operand's bit is 1 the second
            // operand's bit is taken, otherwise the third's. For example, with b=1100, c=1010 and
            // d=0110 the result is 1010 in the top two bits and 10 from d below, giving 1010.
            aLeft += x7 + LeftConstant2 + ((bLeft & cLeft) | (~bLeft & dLeft));
            aLeft = (aLeft << 7) | (aLeft >> 25);
            dLeft += x4 + LeftConstant2 + ((aLeft & bLeft) | (~aLeft & cLeft));
            dLeft = (dLeft << 6) | (dLeft >> 26);
            cLeft += x13 + LeftConstant2 + ((dLeft & aLeft) | (~dLeft & bLeft));
            cLeft = (cLeft << 8) | (cLeft >> 24);
            bLeft += x1 + LeftConstant2 + ((cLeft & dLeft) | (~cLeft & aLeft));
            bLeft = (bLeft << 13) | (bLeft >> 19);
            aLeft += x10 + LeftConstant2 + ((bLeft & cLeft) | (~bLeft & dLeft));
            aLeft = (aLeft << 11) | (aLeft >> 21);
            dLeft += x6 + LeftConstant2 + ((aLeft & bLeft) | (~aLeft & cLeft));
            dLeft = (dLeft << 9) | (dLeft >> 23);
            cLeft += x15 + LeftConstant2 + ((dLeft & aLeft) | (~dLeft & bLeft));
            cLeft = (cLeft << 7) | (cLeft >> 25);
            bLeft += x3 + LeftConstant2 + ((cLeft & dLeft) | (~cLeft & aLeft));
            bLeft = (bLeft << 15) | (bLeft >> 17);
            aLeft += x12 + LeftConstant2 + ((bLeft & cLeft) | (~bLeft & dLeft));
            aLeft = (aLeft << 7) | (aLeft >> 25);
            dLeft += x0 + LeftConstant2 + ((aLeft & bLeft) | (~aLeft & cLeft));
            dLeft = (dLeft << 12) | (dLeft >> 20);
            cLeft += x9 + LeftConstant2 + ((dLeft & aLeft) | (~dLeft & bLeft));
            cLeft = (cLeft << 15) | (cLeft >> 17);
            bLeft += x5 + LeftConstant2 + ((cLeft & dLeft) | (~cLeft & aLeft));
            bLeft = (bLeft << 9) | (bLeft >> 23);
            aLeft += x2 + LeftConstant2 + ((bLeft & cLeft) | (~bLeft & dLeft));
            aLeft = (aLeft << 11) | (aLeft >> 21);
            dLeft += x14 + LeftConstant2 + ((aLeft & bLeft) | (~aLeft & cLeft));
            dLeft = (dLeft << 7) | (dLeft >> 25);
            cLeft += x11 + LeftConstant2 + ((dLeft & aLeft) | (~dLeft & bLeft));
            cLeft = (cLeft << 13) | (cLeft >> 19);
            bLeft += x8 + LeftConstant2 + ((cLeft & dLeft) | (~cLeft & aLeft));
            bLeft = (bLeft << 12) | (bLeft >> 20);
            // Left round three uses (b | ~c) ^ d on the rotated register roles.
            aLeft += x3 + LeftConstant3 + ((bLeft | ~cLeft) ^ dLeft);
            aLeft = (aLeft << 11) | (aLeft >> 21);
            dLeft += x10 + LeftConstant3 + ((aLeft | ~bLeft) ^ cLeft);
            dLeft = (dLeft << 13) | (dLeft >> 19);
            cLeft += x14 + LeftConstant3 + ((dLeft | ~aLeft) ^ bLeft);
            cLeft = (cLeft << 6) | (cLeft >> 26);
            bLeft += x4 + LeftConstant3 + ((cLeft | ~dLeft) ^ aLeft);
            bLeft = (bLeft << 7) | (bLeft >> 25);
            aLeft += x9 + LeftConstant3 + ((bLeft | ~cLeft) ^ dLeft);
            aLeft = (aLeft << 14) | (aLeft >> 18);
            dLeft += x15 + LeftConstant3 + ((aLeft | ~bLeft) ^ cLeft);
            dLeft = (dLeft << 9) | (dLeft >> 23);
            cLeft += x8 + LeftConstant3 + ((dLeft | ~aLeft) ^ bLeft);
            cLeft = (cLeft << 13) | (cLeft >> 19);
            bLeft += x1 + LeftConstant3 + ((cLeft | ~dLeft) ^ aLeft);
            bLeft = (bLeft << 15) | (bLeft >> 17);
            aLeft += x2 + LeftConstant3 + ((bLeft | ~cLeft) ^ dLeft);
            aLeft = (aLeft << 14) | (aLeft >> 18);
            dLeft += x7 + LeftConstant3 + ((aLeft | ~bLeft) ^ cLeft);
            dLeft = (dLeft << 8) | (dLeft >> 24);
            cLeft += x0 + LeftConstant3 + ((dLeft | ~aLeft) ^ bLeft);
            cLeft = (cLeft << 13) | (cLeft >> 19);
            bLeft += x6 + LeftConstant3 + ((cLeft | ~dLeft) ^ aLeft);
            bLeft = (bLeft << 6) | (bLeft >> 26);
            aLeft += x13 + LeftConstant3 + ((bLeft | ~cLeft) ^ dLeft);
            aLeft = (aLeft << 5) | (aLeft >> 27);
            dLeft += x11 + LeftConstant3 + ((aLeft | ~bLeft) ^ cLeft);
            dLeft = (dLeft << 12) | (dLeft >> 20);
            cLeft += x5 + LeftConstant3 + ((dLeft | ~aLeft) ^ bLeft);
            cLeft = (cLeft << 7) | (cLeft >> 25);
            bLeft += x12 + LeftConstant3 + ((cLeft | ~dLeft) ^ aLeft);
            bLeft = (bLeft << 5) | (bLeft >> 27);
            // Left round four uses a select driven by the last operand: where d's bit is 1 the b
            // bit is taken, otherwise the c bit.
            aLeft += x1 + LeftConstant4 + ((bLeft & dLeft) | cLeft & ~dLeft);
            aLeft = (aLeft << 11) | (aLeft >> 21);
            dLeft += x9 + LeftConstant4 + ((aLeft & cLeft) | bLeft & ~cLeft);
            dLeft = (dLeft << 12) | (dLeft >> 20);
            cLeft += x11 + LeftConstant4 + ((dLeft & bLeft) | aLeft & ~bLeft);
            cLeft = (cLeft << 14) | (cLeft >> 18);
            bLeft += x10 + LeftConstant4 + ((cLeft & aLeft) | dLeft & ~aLeft);
            bLeft = (bLeft << 15) | (bLeft >> 17);
            aLeft += x0 + LeftConstant4 + ((bLeft & dLeft) | cLeft & ~dLeft);
            aLeft = (aLeft << 14) | (aLeft >> 18);
            dLeft += x8 + LeftConstant4 + ((aLeft & cLeft) | bLeft & ~cLeft);
            dLeft = (dLeft << 15) | (dLeft >> 17);
            cLeft += x12 + LeftConstant4 + ((dLeft & bLeft) | aLeft & ~bLeft);
            cLeft = (cLeft << 9) | (cLeft >> 23);
            bLeft += x4 + LeftConstant4 + ((cLeft & aLeft) | dLeft & ~aLeft);
            bLeft = (bLeft << 8) | (bLeft >> 24);
            aLeft += x13 + LeftConstant4 + ((bLeft & dLeft) | cLeft & ~dLeft);
            aLeft = (aLeft << 9) | (aLeft >> 23);
            dLeft += x3 + LeftConstant4 + ((aLeft & cLeft) | bLeft & ~cLeft);
            dLeft = (dLeft << 14) | (dLeft >> 18);
            cLeft += x7 + LeftConstant4 + ((dLeft & bLeft) | aLeft & ~bLeft);
            cLeft = (cLeft << 5) | (cLeft >> 27);
            bLeft += x15 + LeftConstant4 + ((cLeft & aLeft) | dLeft & ~aLeft);
            bLeft = (bLeft << 6) | (bLeft >> 26);
            aLeft += x14 + LeftConstant4 + ((bLeft & dLeft) | cLeft & ~dLeft);
            aLeft = (aLeft << 8) | (aLeft >> 24);
            dLeft += x5 + LeftConstant4 + ((aLeft & cLeft) | bLeft & ~cLeft);
            dLeft = (dLeft << 6) | (dLeft >> 26);
            cLeft += x6 + LeftConstant4 + ((dLeft & bLeft) | aLeft & ~bLeft);
            cLeft = (cLeft << 5) | (cLeft >> 27);
            bLeft += x2 + LeftConstant4 + ((cLeft & aLeft) | dLeft & ~aLeft);
            bLeft = (bLeft << 12) | (bLeft >> 20);
            // Right line, round one. It reuses the last-operand select from left round four with
            // RightConstant1 and its own word order and rotations, so the two lines mix the same
            // block differently.
            aRight += x5 + RightConstant1 + ((bRight & dRight) | cRight & ~dRight);
            aRight = (aRight << 8) | (aRight >> 24);
            dRight += x14 + RightConstant1 + ((aRight & cRight) | bRight & ~cRight);
            dRight = (dRight << 9) | (dRight >> 23);
            cRight += x7 + RightConstant1 + ((dRight & bRight) | aRight & ~bRight);
            cRight = (cRight << 9) | (cRight >> 23);
            bRight += x0 + RightConstant1 + ((cRight & aRight) | dRight & ~aRight);
            bRight = (bRight << 11) | (bRight >> 21);
            aRight += x9 + RightConstant1 + ((bRight & dRight) | cRight & ~dRight);
            aRight = (aRight << 13) | (aRight >> 19);
            dRight += x2 + RightConstant1 + ((aRight & cRight) | bRight & ~cRight);
            dRight = (dRight << 15) | (dRight >> 17);
            cRight += x11 + RightConstant1 + ((dRight & bRight) | aRight & ~bRight);
            cRight = (cRight << 15) | (cRight >> 17);
            bRight += x4 + RightConstant1 + ((cRight & aRight) | dRight & ~aRight);
            bRight = (bRight << 5) | (bRight >> 27);
            aRight += x13 + RightConstant1 + ((bRight & dRight) | cRight & ~dRight);
            aRight = (aRight << 7) | (aRight >> 25);
            dRight += x6 + RightConstant1 + ((aRight & cRight) | bRight & ~cRight);
            dRight = (dRight << 7) | (dRight >> 25);
            cRight += x15 + RightConstant1 + ((dRight & bRight) | aRight & ~bRight);
            cRight = (cRight << 8) | (cRight >> 24);
            bRight += x8 + RightConstant1 + ((cRight & aRight) | dRight & ~aRight);
            bRight = (bRight << 11) | (bRight >> 21);
            aRight += x1 + RightConstant1 + ((bRight & dRight) | cRight & ~dRight);
            aRight = (aRight << 14) | (aRight >> 18);
            dRight += x10 + RightConstant1 + ((aRight & cRight) | bRight & ~cRight);
            dRight = (dRight << 14) | (dRight >> 18);
            cRight += x3 + RightConstant1 + ((dRight & bRight) | aRight & ~bRight);
            cRight = (cRight << 12) | (cRight >> 20);
            bRight += x12 + RightConstant1 + ((cRight & aRight) | dRight & ~aRight);
            bRight = (bRight << 6) | (bRight >> 26);
            // Right round two uses (b | ~c) ^ d with RightConstant2.
            aRight += x6 + RightConstant2 + ((bRight | ~cRight) ^ dRight);
            aRight = (aRight << 9) | (aRight >> 23);
            dRight += x11 + RightConstant2 + ((aRight | ~bRight) ^ cRight);
            dRight = (dRight << 13) | (dRight >> 19);
            cRight += x3 + RightConstant2 + ((dRight | ~aRight) ^ bRight);
            cRight = (cRight << 15) | (cRight >> 17);
            bRight += x7 + RightConstant2 + ((cRight | ~dRight) ^ aRight);
            bRight = (bRight << 7) | (bRight >> 25);
            aRight += x0 + RightConstant2 + ((bRight | ~cRight) ^ dRight);
            aRight = (aRight << 12) | (aRight >> 20);
            dRight += x13 + RightConstant2 + ((aRight | ~bRight) ^ cRight);
            dRight = (dRight << 8) | (dRight >> 24);
            cRight += x5 + RightConstant2 + ((dRight | ~aRight) ^ bRight);
            cRight = (cRight << 9) | (cRight >> 23);
            bRight += x10 + RightConstant2 + ((cRight | ~dRight) ^ aRight);
            bRight = (bRight << 11) | (bRight >> 21);
            aRight += x14 + RightConstant2 + ((bRight | ~cRight) ^ dRight);
            aRight = (aRight << 7) | (aRight >> 25);
            dRight += x15 + RightConstant2 + ((aRight | ~bRight) ^ cRight);
            dRight = (dRight << 7) | (dRight >> 25);
            cRight += x8 + RightConstant2 + ((dRight | ~aRight) ^ bRight);
            cRight = (cRight << 12) | (cRight >> 20);
            bRight += x12 + RightConstant2 + ((cRight | ~dRight) ^ aRight);
            bRight = (bRight << 7) | (bRight >> 25);
            aRight += x4 + RightConstant2 + ((bRight | ~cRight) ^ dRight);
            aRight = (aRight << 6) | (aRight >> 26);
            dRight += x9 + RightConstant2 + ((aRight | ~bRight) ^ cRight);
            dRight = (dRight << 15) | (dRight >> 17);
            cRight += x1 + RightConstant2 + ((dRight | ~aRight) ^ bRight);
            cRight = (cRight << 13) | (cRight >> 19);
            bRight += x2 + RightConstant2 + ((cRight | ~dRight) ^ aRight);
            bRight = (bRight << 11) | (bRight >> 21);
            // Right round three uses the first-operand select with RightConstant3.
            aRight += x15 + RightConstant3 + ((bRight & cRight) | ~bRight & dRight);
            aRight = (aRight << 9) | (aRight >> 23);
            dRight += x5 + RightConstant3 + ((aRight & bRight) | ~aRight & cRight);
            dRight = (dRight << 7) | (dRight >> 25);
            cRight += x1 + RightConstant3 + ((dRight & aRight) | ~dRight & bRight);
            cRight = (cRight << 15) | (cRight >> 17);
            bRight += x3 + RightConstant3 + ((cRight & dRight) | ~cRight & aRight);
            bRight = (bRight << 11) | (bRight >> 21);
            aRight += x7 + RightConstant3 + ((bRight & cRight) | ~bRight & dRight);
            aRight = (aRight << 8) | (aRight >> 24);
            dRight += x14 + RightConstant3 + ((aRight & bRight) | ~aRight & cRight);
            dRight = (dRight << 6) | (dRight >> 26);
            cRight += x6 + RightConstant3 + ((dRight & aRight) | ~dRight & bRight);
            cRight = (cRight << 6) | (cRight >> 26);
            bRight += x9 + RightConstant3 + ((cRight & dRight) | ~cRight & aRight);
            bRight = (bRight << 14) | (bRight >> 18);
            aRight += x11 + RightConstant3 + ((bRight & cRight) | ~bRight & dRight);
            aRight = (aRight << 12) | (aRight >> 20);
            dRight += x8 + RightConstant3 + ((aRight & bRight) | ~aRight & cRight);
            dRight = (dRight << 13) | (dRight >> 19);
            cRight += x12 + RightConstant3 + ((dRight & aRight) | ~dRight & bRight);
            cRight = (cRight << 5) | (cRight >> 27);
            bRight += x2 + RightConstant3 + ((cRight & dRight) | ~cRight & aRight);
            bRight = (bRight << 14) | (bRight >> 18);
            aRight += x10 + RightConstant3 + ((bRight & cRight) | ~bRight & dRight);
            aRight = (aRight << 13) | (aRight >> 19);
            dRight += x0 + RightConstant3 + ((aRight & bRight) | ~aRight & cRight);
            dRight = (dRight << 13) | (dRight >> 19);
            cRight += x4 + RightConstant3 + ((dRight & aRight) | ~dRight & bRight);
            cRight = (cRight << 7) | (cRight >> 25);
            bRight += x13 + RightConstant3 + ((cRight & dRight) | ~cRight & aRight);
            bRight = (bRight << 5) | (bRight >> 27);
            // Right round four is plain XOR with no constant, mirroring left round one.
            aRight += x8 + (bRight ^ cRight ^ dRight);
            aRight = (aRight << 15) | (aRight >> 17);
            dRight += x6 + (aRight ^ bRight ^ cRight);
            dRight = (dRight << 5) | (dRight >> 27);
            cRight += x4 + (dRight ^ aRight ^ bRight);
            cRight = (cRight << 8) | (cRight >> 24);
            bRight += x1 + (cRight ^ dRight ^ aRight);
            bRight = (bRight << 11) | (bRight >> 21);
            aRight += x3 + (bRight ^ cRight ^ dRight);
            aRight = (aRight << 14) | (aRight >> 18);
            dRight += x11 + (aRight ^ bRight ^ cRight);
            dRight = (dRight << 14) | (dRight >> 18);
            cRight += x15 + (dRight ^ aRight ^ bRight);
            cRight = (cRight << 6) | (cRight >> 26);
            bRight += x0 + (cRight ^ dRight ^ aRight);
            bRight = (bRight << 14) | (bRight >> 18);
            aRight += x5 + (bRight ^ cRight ^ dRight);
            aRight = (aRight << 6) | (aRight >> 26);
            dRight += x12 + (aRight ^ bRight ^ cRight);
            dRight = (dRight << 9) | (dRight >> 23);
            cRight += x2 + (dRight ^ aRight ^ bRight);
            cRight = (cRight << 12) | (cRight >> 20);
            bRight += x13 + (cRight ^ dRight ^ aRight);
            bRight = (bRight << 9) | (bRight >> 23);
            aRight += x9 + (bRight ^ cRight ^ dRight);
            aRight = (aRight << 12) | (aRight >> 20);
            dRight += x7 + (aRight ^ bRight ^ cRight);
            dRight = (dRight << 5) | (dRight >> 27);
            cRight += x10 + (dRight ^ aRight ^ bRight);
            cRight = (cRight << 15) | (cRight >> 17);
            bRight += x14 + (cRight ^ dRight ^ aRight);
            bRight = (bRight << 8) | (bRight >> 24);
            // Merge step. Each new chaining word is one old chaining word plus one left register
            // plus one right register, taken crosswise. dRight is reused to hold the new state[0]
            // because state[1] is overwritten on the next line.
            dRight += cLeft + this.state[1];
            // Each assignment reads a state word that has not yet been overwritten. state[1] was
            // consumed above, and state[0] is read on the line before it is replaced. Reordering
            // these lines would mix new and old words.
            this.state[1] = this.state[2] + dLeft + aRight;
            this.state[2] = this.state[3] + aLeft + bRight;
            this.state[3] = this.state[0] + bLeft + cRight;
            // state[0] is written last because the previous line still needed its old value.
            this.state[0] = dRight;
        }

        /// <summary>
        /// Assembles a 32-bit value from four bytes, least significant first. For example, bytes 01
        /// 02 03 04 give 0x04030201. The two upper bytes are cast to uint before shifting, so a
        /// byte of 0x80 or more stays unsigned in the top position. The increments change only the
        /// local copy of offset, not the caller's.
        /// </summary>
        private uint ReadUInt32(byte[] data, int offset = 0)
        {
            return (uint)(data[offset++] | (data[offset++] << 8)) | ((uint)data[offset++] << 16) | ((uint)data[offset] << 24);
        }

        /// <summary>
        /// Copies all eight bytes of the value into target starting at offset, so target must have
        /// at least offset+8 bytes. HashFinal sizes its padding array as paddingLength+8 for this.
        /// </summary>
        private void WriteLength(ulong value, byte[] target, int offset)
        {
            Array.Copy(BitConverter.GetBytes(value), 0, target, offset, 8);
        }
    }
}
