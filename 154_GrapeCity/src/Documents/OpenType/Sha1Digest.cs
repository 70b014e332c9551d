/*
 * Computes a SHA-1 hash incrementally. Write and WriteByte collect input into 4-byte big-endian
 * words through ProcessBlock, and every 16 words Transform runs the 80-round compression into h0
 * to h4. CopyHashTo then pads the message with Pad, writes the 20-byte digest and resets, so the
 * instance can hash the next message. All state is per instance and nothing is locked.
 */
using System;

namespace GrapeCity.Documents.OpenType
{
	internal class Sha1Digest
	{
		public const int HashSize = 20;
		private uint h0;
		private uint h1;
		private uint h2;
		private uint h3;
		private uint h4;
		/// <summary>
		/// The message schedule: slots 0 to 15 receive input words, and Transform fills slots 16 to
		/// 79.
		/// </summary>
		private readonly uint[] words = new uint[80];
		/// <summary>
		/// The number of input words currently held in slots 0 to 15.
		/// </summary>
		private int wordCount;
		/// <summary>
		/// Holds up to 3 bytes of a word that is not yet complete; byteCount says how many.
		/// </summary>
		private readonly byte[] byteBuffer = new byte[4];
		private int byteCount;
		/// <summary>
		/// The number of bytes accepted so far, from which Pad derives the bit length.
		/// </summary>
		private long totalLength;
		/// <summary>
		/// These are the standard SHA-1 round constants; Transform repeats the same values as
		/// literals.
		/// </summary>
		private const uint K1 = 1518500249u;
		private const uint K2 = 1859775393u;
		private const uint K3 = 2400959708u;
		private const uint K4 = 3395469782u;

		public Sha1Digest()
		{
			this.Reset();
		}

		public void WriteByte(byte inputByte)
		{
			// The buffer is flushed as a word as soon as its fourth byte arrives, so byteCount
			// stays between 0 and 3 between calls.
			this.byteBuffer[this.byteCount++] = inputByte;
			if (this.byteCount == this.byteBuffer.Length)
			{
				this.ProcessBlock(this.byteBuffer, 0);
				this.byteCount = 0;
			}
			this.totalLength += 1L;
		}

		public void Write(byte[] cbData, int cbStart, int cbSize)
		{
			// A negative size is treated as zero.
			cbSize = Math.Max(0, cbSize);
			int num = 0;
			// First completes a partly filled word from the start of the input, stopping as soon
			// as that word is flushed.
			if (this.byteCount != 0)
			{
				while (num < cbSize)
				{
					this.byteBuffer[this.byteCount++] = cbData[cbStart + num++];
					if (this.byteCount == 4)
					{
						this.ProcessBlock(this.byteBuffer, 0);
						this.byteCount = 0;
						break;
					}
				}
			}
			// Whole words are then read straight from cbData while 4 bytes remain. With 10 bytes
			// and an empty buffer, offsets 0 and 4 are processed and the last 2 bytes are
			// buffered.
			int num2 = cbSize - 3;
			while (num < num2)
			{
				this.ProcessBlock(cbData, cbStart + num);
				num += 4;
			}
			while (num < cbSize)
			{
				this.byteBuffer[this.byteCount++] = cbData[cbStart + num++];
			}
			this.totalLength += (long)cbSize;
		}

		public void Pad()
		{
			// The bit length is taken before padding because WriteByte also counts padding bytes:
			// 3 input bytes give 24.
			long num = this.totalLength << 3;
			this.WriteByte(128);
			// The 0x80 marker is followed by zero bytes up to the next word boundary.
			while (this.byteCount != 0)
			{
				this.WriteByte(0);
			}
			this.WriteLength(num);
			this.Transform();
		}

		internal void ProcessBlock(byte[] data, int index)
		{
			this.words[this.wordCount++] = ReadBigEndianUInt(data, index);
			if (this.wordCount == 16)
			{
				this.Transform();
			}
		}

		internal void WriteLength(long length)
		{
			// Words 14 and 15 hold the length. If the padded message already reaches past word 14,
			// the current block is compressed first and the length goes into a cleared block.
			if (this.wordCount > 14)
			{
				this.Transform();
			}
			this.words[14] = (uint)(length >> 32);
			this.words[15] = (uint)length;
		}

		public int CopyHashTo(byte[] destination, int offset)
		{
			// Pad compresses the final block, so h0 to h4 hold their final values here.
			this.Pad();
			WriteBigEndianUInt(this.h0, destination, offset);
			WriteBigEndianUInt(this.h1, destination, offset + 4);
			WriteBigEndianUInt(this.h2, destination, offset + 8);
			WriteBigEndianUInt(this.h3, destination, offset + 12);
			WriteBigEndianUInt(this.h4, destination, offset + 16);
			// Because of the reset, a second call hashes an empty message rather than the same
			// data again.
			this.Reset();
			return 20;
		}

		public void Reset()
		{
			this.totalLength = 0L;
			this.byteCount = 0;
			Array.Clear(this.byteBuffer, 0, this.byteBuffer.Length);
			// These are the standard SHA-1 initial hash values.
			this.h0 = 1732584193u;
			this.h1 = 4023233417u;
			this.h2 = 2562383102u;
			this.h3 = 271733878u;
			this.h4 = 3285377520u;
			this.wordCount = 0;
			Array.Clear(this.words, 0, this.words.Length);
		}

		private static uint Choose(uint u, uint v, uint w)
		{
			// Takes each bit from v where u has a 1, and from w where u has a 0.
			return (u & v) | (~u & w);
		}

		private static uint Parity(uint u, uint v, uint w)
		{
			return u ^ v ^ w;
		}

		private static uint Majority(uint u, uint v, uint w)
		{
			// Sets each bit that is set in at least two of the three inputs.
			return (u & v) | (u & w) | (v & w);
		}

		internal void Transform()
		{
			// Expands the 16 input words to 80, each one the XOR of four earlier words rotated
			// left by one bit.
			for (int i = 16; i < 80; i++)
			{
				uint num = this.words[i - 3] ^ this.words[i - 8] ^ this.words[i - 14] ^ this.words[i - 16];
				this.words[i] = (num << 1 | num >> 31);
			}
			uint num2 = this.h0;
			uint num3 = this.h1;
			uint num4 = this.h2;
			uint num5 = this.h3;
			uint num6 = this.h4;
			int num7 = 0;
			// Each loop of 4 iterations times 5 steps covers 20 rounds, using Choose, then Parity,
			// Majority and Parity with their constants. Instead of shifting the five working
			// values each round, each step updates a different variable and rotates another left
			// by 30, so the roles cycle and line up again after five steps.
			for (int j = 0; j < 4; j++)
			{
				num6 += (num2 << 5 | num2 >> 27) + Choose(num3, num4, num5) + this.words[num7++] + 1518500249u;
				num3 = (num3 << 30 | num3 >> 2);
				num5 += (num6 << 5 | num6 >> 27) + Choose(num2, num3, num4) + this.words[num7++] + 1518500249u;
				num2 = (num2 << 30 | num2 >> 2);
				num4 += (num5 << 5 | num5 >> 27) + Choose(num6, num2, num3) + this.words[num7++] + 1518500249u;
				num6 = (num6 << 30 | num6 >> 2);
				num3 += (num4 << 5 | num4 >> 27) + Choose(num5, num6, num2) + this.words[num7++] + 1518500249u;
				num5 = (num5 << 30 | num5 >> 2);
				num2 += (num3 << 5 | num3 >> 27) + Choose(num4, num5, num6) + this.words[num7++] + 1518500249u;
				num4 = (num4 << 30 | num4 >> 2);
			}
			for (int k = 0; k < 4; k++)
			{
				num6 += (num2 << 5 | num2 >> 27) + Parity(num3, num4, num5) + this.words[num7++] + 1859775393u;
				num3 = (num3 << 30 | num3 >> 2);
				num5 += (num6 << 5 | num6 >> 27) + Parity(num2, num3, num4) + this.words[num7++] + 1859775393u;
				num2 = (num2 << 30 | num2 >> 2);
				num4 += (num5 << 5 | num5 >> 27) + Parity(num6, num2, num3) + this.words[num7++] + 1859775393u;
				num6 = (num6 << 30 | num6 >> 2);
				num3 += (num4 << 5 | num4 >> 27) + Parity(num5, num6, num2) + this.words[num7++] + 1859775393u;
				num5 = (num5 << 30 | num5 >> 2);
				num2 += (num3 << 5 | num3 >> 27) + Parity(num4, num5, num6) + this.words[num7++] + 1859775393u;
				num4 = (num4 << 30 | num4 >> 2);
			}
			for (int l = 0; l < 4; l++)
			{
				num6 += (num2 << 5 | num2 >> 27) + Majority(num3, num4, num5) + this.words[num7++] + 2400959708u;
				num3 = (num3 << 30 | num3 >> 2);
				num5 += (num6 << 5 | num6 >> 27) + Majority(num2, num3, num4) + this.words[num7++] + 2400959708u;
				num2 = (num2 << 30 | num2 >> 2);
				num4 += (num5 << 5 | num5 >> 27) + Majority(num6, num2, num3) + this.words[num7++] + 2400959708u;
				num6 = (num6 << 30 | num6 >> 2);
				num3 += (num4 << 5 | num4 >> 27) + Majority(num5, num6, num2) + this.words[num7++] + 2400959708u;
				num5 = (num5 << 30 | num5 >> 2);
				num2 += (num3 << 5 | num3 >> 27) + Majority(num4, num5, num6) + this.words[num7++] + 2400959708u;
				num4 = (num4 << 30 | num4 >> 2);
			}
			for (int m = 0; m < 4; m++)
			{
				num6 += (num2 << 5 | num2 >> 27) + Parity(num3, num4, num5) + this.words[num7++] + 3395469782u;
				num3 = (num3 << 30 | num3 >> 2);
				num5 += (num6 << 5 | num6 >> 27) + Parity(num2, num3, num4) + this.words[num7++] + 3395469782u;
				num2 = (num2 << 30 | num2 >> 2);
				num4 += (num5 << 5 | num5 >> 27) + Parity(num6, num2, num3) + this.words[num7++] + 3395469782u;
				num6 = (num6 << 30 | num6 >> 2);
				num3 += (num4 << 5 | num4 >> 27) + Parity(num5, num6, num2) + this.words[num7++] + 3395469782u;
				num5 = (num5 << 30 | num5 >> 2);
				num2 += (num3 << 5 | num3 >> 27) + Parity(num4, num5, num6) + this.words[num7++] + 3395469782u;
				num4 = (num4 << 30 | num4 >> 2);
			}
			// Adds the block result into the running hash, with uint addition wrapping modulo 2^32
			// as SHA-1 requires.
			this.h0 += num2;
			this.h1 += num3;
			this.h2 += num4;
			this.h3 += num5;
			this.h4 += num6;
			this.wordCount = 0;
			// Only slots 0 to 15 are cleared, since slots 16 to 79 are recomputed from them on the
			// next call.
			Array.Clear(this.words, 0, 16);
		}

		internal static uint ReadBigEndianUInt(byte[] buffer, int offset)
		{
			// Bytes 01 02 03 04 are read as 0x01020304.
			return (uint)((int)buffer[offset] << 24 | (int)buffer[offset + 1] << 16 | (int)buffer[offset + 2] << 8) | (uint)buffer[offset + 3];
		}

		internal static void WriteBigEndianUInt(uint i, byte[] outbuff, int offset)
		{
			outbuff[offset] = (byte)(i >> 24);
			outbuff[offset + 1] = (byte)(i >> 16);
			outbuff[offset + 2] = (byte)(i >> 8);
			outbuff[offset + 3] = (byte)i;
		}
	}
}
