/*
 * Computes a 16-byte digest of a stream. ComputeMD5 gives standard MD5, while ComputeSimpleHash
 * uses the same padding and length encoding but runs only the first of the four rounds on each
 * block, so its result is not an MD5 value. Compute reads the stream in 64-byte blocks and hands
 * each full block to the chosen transform, which mixes it into an MD5Digest passed by reference;
 * it then pads the tail and appends the message length in bits. The digest words are written out
 * little-endian to form the result, and shared helpers convert between bytes and words and apply
 * the round functions.
 */
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Stateless: every call to Compute builds its own digest and buffer, so no data carries over
	/// between calls.
	/// </summary>
	internal static class HashCalculator
	{
		//Initial hash state
		private const UInt32 InitState0 = 0x67452301;
		private const UInt32 InitState1 = 0xEFCDAB89;
		private const UInt32 InitState2 = 0x98BADCFE;
		private const UInt32 InitState3 = 0x10325476;

		//Constants for MD5Transform routine.
		private const int S11 = 7;
		/// <summary>
		/// Each round cycles through its four shift amounts, so steps 1, 5, 9 and 13 all rotate by
		/// S11.
		/// </summary>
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
		/// There is one additive constant per step, used in step order; the trailing number is the
		/// step that uses it. TransformSimple uses only T01 to T16.
		/// </summary>
		private const uint T01 = 0xD76AA478; //1 
		private const uint T02 = 0xE8C7B756; //2 
		private const uint T03 = 0x242070DB; //3 
		private const uint T04 = 0xC1BDCEEE; //4 
		private const uint T05 = 0xF57C0FAF; //5 
		private const uint T06 = 0x4787C62A; //6 
		private const uint T07 = 0xA8304613; //7 
		private const uint T08 = 0xFD469501; //8 
		private const uint T09 = 0x698098D8; //9 
		private const uint T10 = 0x8B44F7AF; //10 
		private const uint T11 = 0xFFFF5BB1; //11 
		private const uint T12 = 0x895CD7BE; //12 
		private const uint T13 = 0x6B901122; //13 
		private const uint T14 = 0xFD987193; //14 
		private const uint T15 = 0xA679438E; //15 
		private const uint T16 = 0x49B40821; //16 
		private const uint T17 = 0xF61E2562; //17 
		private const uint T18 = 0xC040B340; //18 
		private const uint T19 = 0x265E5A51; //19 
		private const uint T20 = 0xE9B6C7AA; //20 
		private const uint T21 = 0xD62F105D; //21 
		private const uint T22 = 0x2441453; //22 
		private const uint T23 = 0xD8A1E681; //23 
		private const uint T24 = 0xE7D3FBC8; //24 
		private const uint T25 = 0x21E1CDE6; //25 
		private const uint T26 = 0xC33707D6; //26 
		private const uint T27 = 0xF4D50D87; //27 
		private const uint T28 = 0x455A14ED; //28 
		private const uint T29 = 0xA9E3E905; //29 
		private const uint T30 = 0xFCEFA3F8; //30 
		private const uint T31 = 0x676F02D9; //31 
		private const uint T32 = 0x8D2A4C8A; //32 
		private const uint T33 = 0xFFFA3942; //33 
		private const uint T34 = 0x8771F681; //34 
		private const uint T35 = 0x6D9D6122; //35 
		private const uint T36 = 0xFDE5380C; //36 
		private const uint T37 = 0xA4BEEA44; //37 
		private const uint T38 = 0x4BDECFA9; //38 
		private const uint T39 = 0xF6BB4B60; //39 
		private const uint T40 = 0xBEBFBC70; //40 
		private const uint T41 = 0x289B7EC6; //41 
		private const uint T42 = 0xEAA127FA; //42 
		private const uint T43 = 0xD4EF3085; //43 
		private const uint T44 = 0x4881D05; //44 
		private const uint T45 = 0xD9D4D039; //45 
		private const uint T46 = 0xE6DB99E5; //46 
		private const uint T47 = 0x1FA27CF8; //47 
		private const uint T48 = 0xC4AC5665; //48 
		private const uint T49 = 0xF4292244; //49 
		private const uint T50 = 0x432AFF97; //50 
		private const uint T51 = 0xAB9423A7; //51 
		private const uint T52 = 0xFC93A039; //52 
		private const uint T53 = 0x655B59C3; //53 
		private const uint T54 = 0x8F0CCC92; //54 
		private const uint T55 = 0xFFEFF47D; //55 
		private const uint T56 = 0x85845DD1; //56 
		private const uint T57 = 0x6FA87E4F; //57 
		private const uint T58 = 0xFE2CE6E0; //58 
		private const uint T59 = 0xA3014314; //59 
		private const uint T60 = 0x4E0811A1; //60 
		private const uint T61 = 0xF7537E82; //61 
		private const uint T62 = 0xBD3AF235; //62 
		private const uint T63 = 0x2AD7D2BB; //63 
		private const uint T64 = 0xEB86D391; //64 

		/// <summary>
		/// 64 bytes per block, read as 16 little-endian 32-bit words.
		/// </summary>
		private const int BlockSize = 64;

		/// <summary>
		/// Reads from the stream's current position to its end, and neither rewinds nor closes the
		/// stream.
		/// </summary>
		public static byte[] ComputeMD5(Stream stream)
		{
			return Compute(stream, TransformMD5);
		}

		/// <summary>
		/// Handles input the same way as ComputeMD5 but uses a reduced transform, so its bytes only
		/// match other ComputeSimpleHash results.
		/// </summary>
		public static byte[] ComputeSimpleHash(Stream stream)
		{
			return Compute(stream, TransformSimple);
		}

		/// <summary>
		/// The digest is passed by reference so that each transform adds its result into the
		/// caller's digest.
		/// </summary>
		private delegate void TransformDelegate(ref MD5Digest md5, byte[] block);

		/// <summary>
		/// Throws ArgumentNullException for a null stream; an empty stream still yields a digest,
		/// built from a single padding block.
		/// </summary>
		private static byte[] Compute(Stream stream, TransformDelegate transform)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			// Starts from the four fixed initial words; MD5Digest keeps its own copy of this
			// array.
			var md5 = new MD5Digest(
				new[] {
						InitState0,
						InitState1,
						InitState2,
						InitState3
					}
				);

			// Total input length in bits, stored in the last eight bytes of the final block.
			UInt64 bitLength = 0;

			// Reused for every block and for the padding, so bytes left from earlier reads are
			// overwritten before use.
			var inputBlock = new byte[BlockSize];

			int bytesRead;
			// Only a full block is transformed inside the loop. The first short block ends the
			// loop, and those bytes are handled by the padding below. If the stream length is a
			// multiple of 64, the final read returns 0 and the padding forms a block of its own.
			do
			{
				// Reads repeat until the block is full or the stream reports its end.
				bytesRead = 0;
				int n;
				while (bytesRead < BlockSize && (n = stream.Read(inputBlock, bytesRead, BlockSize - bytesRead)) > 0)
					bytesRead += n;

				if (bytesRead == BlockSize)
					transform(ref md5, inputBlock);

				//Add filled lenght to total.
				bitLength += (uint)(bytesRead << 3);

			} while (bytesRead == BlockSize); //While reading 64 bytes remains.

			//Padding last block
			for (int i = bytesRead; i < BlockSize; i++)
				if (i == bytesRead)
					inputBlock[i] = 0x80; //Add single '1' bit at the end of read data
				else
					inputBlock[i] = 0; //Fill reminder with zeros

			// Eight-byte length field, low word first, each word little-endian. For a 3-byte input
			// bitLength is 24, giving 18 00 00 00 00 00 00 00.
			var sizeField = DWordToByte(new[] { (UInt32)(bitLength & 0xFFFFFFFF), (UInt32)((bitLength >> 32) & 0xFFFFFFFF) });

			//Padding if there are 8 free bytes
			if (bytesRead < 56)
			{
				//This one is last block
				sizeField.CopyTo(inputBlock, 56);
				// Example: when 3 bytes were read, 0x80 sits at offset 3, zeros fill up to offset
				// 55 and the length occupies 56 to 63, so one final block suffices.
				transform(ref md5, inputBlock);
			}
			else
			{
				//Pad and  transform this block
				transform(ref md5, inputBlock);
				//Create another on and transform
				Array.Clear(inputBlock, 0, 64);
				// Example: when 60 bytes were read, 0x80 goes at offset 60 and zeros fill to 63,
				// leaving no room for the length. That block is transformed first, and this
				// otherwise all-zero block carries the length alone.
				sizeField.CopyTo(inputBlock, 56);
				transform(ref md5, inputBlock);
			}

			// Writes A, B, C and D in that order, each little-endian, giving 16 bytes.
			return DWordToByte(md5.Hash);
		}

		/// <summary>
		/// Rotates a 32-bit word left by n bits; callers pass only the shift constants, which range
		/// from 4 to 23.
		/// </summary>
		private static uint RotateLeft(uint x, int n)
		{
			return (x << n) | (x >> (32 - n));
		}

		/// <summary>
		/// Round-one step: the function takes C's bit wherever B has a 1 and D's bit elsewhere.
		/// Each step adds the function, the message word and the constant to A, rotates, then adds
		/// B, with every addition wrapping modulo 2^32.
		/// </summary>
		private static void FF(ref uint A, UInt32 B, UInt32 C, UInt32 D, UInt32 X, int S, UInt32 T)
		{
			uint F = (B & C) | (~B & D);
			A += F + X + T;
			A = RotateLeft(A, S);
			A += B;
		}

		/// <summary>
		/// Round two: takes B's bit wherever D has a 1, and C's bit elsewhere.
		/// </summary>
		private static void GG(ref UInt32 A, UInt32 B, UInt32 C, UInt32 D, UInt32 X, int S, UInt32 T)
		{
			uint F = (B & D) | (C & ~D);
			A += F + X + T;
			A = RotateLeft(A, S);
			A += B;
		}

		/// <summary>
		/// Round three: bitwise parity of B, C and D.
		/// </summary>
		private static void HH(ref uint A, UInt32 B, UInt32 C, UInt32 D, UInt32 X, int S, UInt32 T)
		{
			uint F = B ^ C ^ D;
			A += F + X + T;
			A = RotateLeft(A, S);
			A += B;
		}

		/// <summary>
		/// Round four: C XOR (B OR NOT D).
		/// </summary>
		private static void II(ref uint A, UInt32 B, UInt32 C, UInt32 D, UInt32 X, int S, UInt32 T)
		{
			uint F = C ^ (B | ~D);
			A += F + X + T;
			A = RotateLeft(A, S);
			A += B;
		}

		/// <summary>
		/// Packs each four bytes into one word, first byte lowest, so 01 02 03 04 becomes
		/// 0x04030201. An input length not divisible by 4 throws ArgumentException.
		/// </summary>
		private static uint[] ByteToDWord(byte[] input)
		{
			if (input.Length % 4 != 0)
				throw new ArgumentException("Incorrect buffers");

			var array = new UInt32[input.Length / 4];
			for (int i = 0, j = 0; i < input.Length; i += 4, j++)
			{
				array[j] = (UInt32)(input[i] | input[i + 1] << 8 | input[i + 2] << 16 | input[i + 3] << 24);
			}
			return array;
		}

		/// <summary>
		/// Inverse of ByteToDWord: each word becomes four bytes, lowest byte first.
		/// </summary>
		private static byte[] DWordToByte(UInt32[] input)
		{
			int length = input.Length;
			var array = new byte[length * 4];

			for (int i = 0, j = 0; i < length; i++, j += 4)
			{
				array[j] = (byte)(input[i] & 0xFF);
				array[j + 1] = (byte)(input[i] >> 8 & 0xFF);
				array[j + 2] = (byte)(input[i] >> 16 & 0xFF);
				array[j + 3] = (byte)(input[i] >> 24 & 0xFF);
			}
			return array;
		}

		/// <summary>
		/// Copies the four digest words into locals, runs 64 steps in four rounds of 16, then adds
		/// the locals back into the digest. Each step updates one register, and the roles rotate so
		/// that successive steps update A, D, C and B in turn.
		/// </summary>
		private static void TransformMD5(ref MD5Digest md5, byte[] block)
		{
			if (block.Length != BlockSize)
				throw new ArgumentException("Incorrect block size", "block");

			var A = md5[0];
			var B = md5[1];
			var C = md5[2];
			var D = md5[3];

			var X = ByteToDWord(block);

			/* Round 1 */
			FF(ref A, B, C, D, X[0], S11, T01); /* 1 */
			// Round one reads the message words X[0] to X[15] in order.
			FF(ref D, A, B, C, X[1], S12, T02); /* 2 */
			FF(ref C, D, A, B, X[2], S13, T03); /* 3 */
			FF(ref B, C, D, A, X[3], S14, T04); /* 4 */
			FF(ref A, B, C, D, X[4], S11, T05); /* 5 */
			FF(ref D, A, B, C, X[5], S12, T06); /* 6 */
			FF(ref C, D, A, B, X[6], S13, T07); /* 7 */
			FF(ref B, C, D, A, X[7], S14, T08); /* 8 */
			FF(ref A, B, C, D, X[8], S11, T09); /* 9 */
			FF(ref D, A, B, C, X[9], S12, T10); /* 10 */
			FF(ref C, D, A, B, X[10], S13, T11); /* 11 */
			FF(ref B, C, D, A, X[11], S14, T12); /* 12 */
			FF(ref A, B, C, D, X[12], S11, T13); /* 13 */
			FF(ref D, A, B, C, X[13], S12, T14); /* 14 */
			FF(ref C, D, A, B, X[14], S13, T15); /* 15 */
			FF(ref B, C, D, A, X[15], S14, T16); /* 16 */

			/* Round 2 */
			GG(ref A, B, C, D, X[1], S21, T17); /* 17 */
			// Round two reads word (1 + 5k) mod 16 at its k-th step counting from 0, so step 20 (k
			// = 3) reads X[0] because 16 mod 16 is 0.
			GG(ref D, A, B, C, X[6], S22, T18); /* 18 */
			GG(ref C, D, A, B, X[11], S23, T19); /* 19 */
			GG(ref B, C, D, A, X[0], S24, T20); /* 20 */
			GG(ref A, B, C, D, X[5], S21, T21); /* 21 */
			GG(ref D, A, B, C, X[10], S22, T22); /* 22 */
			GG(ref C, D, A, B, X[15], S23, T23); /* 23 */
			GG(ref B, C, D, A, X[4], S24, T24); /* 24 */
			GG(ref A, B, C, D, X[9], S21, T25); /* 25 */
			GG(ref D, A, B, C, X[14], S22, T26); /* 26 */
			GG(ref C, D, A, B, X[3], S23, T27); /* 27 */
			GG(ref B, C, D, A, X[8], S24, T28); /* 28 */
			GG(ref A, B, C, D, X[13], S21, T29); /* 29 */
			GG(ref D, A, B, C, X[2], S22, T30); /* 30 */
			GG(ref C, D, A, B, X[7], S23, T31); /* 31 */
			GG(ref B, C, D, A, X[12], S24, T32); /* 32 */

			/* Round 3 */
			HH(ref A, B, C, D, X[5], S31, T33); /* 33 */
			// Round three reads word (5 + 3k) mod 16, so step 37 (k = 4) reads X[1], from 17 mod
			// 16.
			HH(ref D, A, B, C, X[8], S32, T34); /* 34 */
			HH(ref C, D, A, B, X[11], S33, T35); /* 35 */
			HH(ref B, C, D, A, X[14], S34, T36); /* 36 */
			HH(ref A, B, C, D, X[1], S31, T37); /* 37 */
			HH(ref D, A, B, C, X[4], S32, T38); /* 38 */
			HH(ref C, D, A, B, X[7], S33, T39); /* 39 */
			HH(ref B, C, D, A, X[10], S34, T40); /* 40 */
			HH(ref A, B, C, D, X[13], S31, T41); /* 41 */
			HH(ref D, A, B, C, X[0], S32, T42); /* 42 */
			HH(ref C, D, A, B, X[3], S33, T43); /* 43 */
			HH(ref B, C, D, A, X[6], S34, T44); /* 44 */
			HH(ref A, B, C, D, X[9], S31, T45); /* 45 */
			HH(ref D, A, B, C, X[12], S32, T46); /* 46 */
			HH(ref C, D, A, B, X[15], S33, T47); /* 47 */
			HH(ref B, C, D, A, X[2], S34, T48); /* 48 */

			/* Round 4 */
			II(ref A, B, C, D, X[0], S41, T49); /* 49 */
			// Round four reads word 7k mod 16, so step 52 (k = 3) reads X[5], from 21 mod 16.
			II(ref D, A, B, C, X[7], S42, T50); /* 50 */
			II(ref C, D, A, B, X[14], S43, T51); /* 51 */
			II(ref B, C, D, A, X[5], S44, T52); /* 52 */
			II(ref A, B, C, D, X[12], S41, T53); /* 53 */
			II(ref D, A, B, C, X[3], S42, T54); /* 54 */
			II(ref C, D, A, B, X[10], S43, T55); /* 55 */
			II(ref B, C, D, A, X[1], S44, T56); /* 56 */
			II(ref A, B, C, D, X[8], S41, T57); /* 57 */
			II(ref D, A, B, C, X[15], S42, T58); /* 58 */
			II(ref C, D, A, B, X[6], S43, T59); /* 59 */
			II(ref B, C, D, A, X[13], S44, T60); /* 60 */
			II(ref A, B, C, D, X[4], S41, T61); /* 61 */
			II(ref D, A, B, C, X[11], S42, T62); /* 62 */
			II(ref C, D, A, B, X[2], S43, T63); /* 63 */
			II(ref B, C, D, A, X[9], S44, T64); /* 64 */

			// Adds this block's result into the chaining words, wrapping modulo 2^32, so the next
			// block starts from the combined state.
			md5.Update(A, B, C, D);
		}


		/// <summary>
		/// Runs only round one's 16 steps before the same feed-forward, so it is cheaper, but its
		/// output is not an MD5 value.
		/// </summary>
		private static void TransformSimple(ref MD5Digest md5, byte[] block)
		{
			if (block.Length != BlockSize)
				throw new ArgumentException("Incorrect block size", "block");

			var A = md5[0];
			var B = md5[1];
			var C = md5[2];
			var D = md5[3];

			var X = ByteToDWord(block);

			/* Round 1 */
			FF(ref A, B, C, D, X[0], S11, T01); /* 1 */
			FF(ref D, A, B, C, X[1], S12, T02); /* 2 */
			FF(ref C, D, A, B, X[2], S13, T03); /* 3 */
			FF(ref B, C, D, A, X[3], S14, T04); /* 4 */
			FF(ref A, B, C, D, X[4], S11, T05); /* 5 */
			FF(ref D, A, B, C, X[5], S12, T06); /* 6 */
			FF(ref C, D, A, B, X[6], S13, T07); /* 7 */
			FF(ref B, C, D, A, X[7], S14, T08); /* 8 */
			FF(ref A, B, C, D, X[8], S11, T09); /* 9 */
			FF(ref D, A, B, C, X[9], S12, T10); /* 10 */
			FF(ref C, D, A, B, X[10], S13, T11); /* 11 */
			FF(ref B, C, D, A, X[11], S14, T12); /* 12 */
			FF(ref A, B, C, D, X[12], S11, T13); /* 13 */
			FF(ref D, A, B, C, X[13], S12, T14); /* 14 */
			FF(ref C, D, A, B, X[14], S13, T15); /* 15 */
			FF(ref B, C, D, A, X[15], S14, T16); /* 16 */

			// Same feed-forward as in TransformMD5.
			md5.Update(A, B, C, D);
		}
	}
}
