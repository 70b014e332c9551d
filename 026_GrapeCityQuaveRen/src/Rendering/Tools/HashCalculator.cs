/*
 * Two static helpers live here. HashCalculator produces a 16-byte MD5 digest, or a shortened
 * variant, from a byte array or a stream. Input goes in 64-byte blocks through a transform
 * delegate that updates a four-word state. Finalize pads the last partial block and appends the
 * bit length. Kinsoku picks line-break positions: GetLineBreak walks back from a requested index,
 * asks CanBreak about each character pair, and WithEndLineChars moves the chosen index past a
 * newline that follows it.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
	public static class HashCalculator
	{
		/// <summary>
		/// Every Compute call starts from these four state words, whichever transform it is given.
		/// </summary>
		private const uint InitState0 = 0x67452301;
		private const uint InitState1 = 0xEFCDAB89;
		private const uint InitState2 = 0x98BADCFE;
		private const uint InitState3 = 0x10325476;

		/// <summary>
		/// These are the rotate amounts per step, named by round and then by position inside each
		/// group of four steps.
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
		/// These are the additive constants for the 64 steps, in call order; TransformSimple uses
		/// only T01 to T16.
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
		/// Every caller passes n between 4 and 23, so both shift counts stay inside 1 to 31.
		/// </summary>
		private static uint RotateLeft(uint x, int n)
		{
			return (x << n) | (x >> (32 - n));
		}

		/// <summary>
		/// Each bit of F comes from C where B has a 1 and from D where B has a 0. The result lands
		/// in A by ref, and callers rotate which local plays A.
		/// </summary>
		private static void FF(ref uint A, uint B, uint C, uint D, uint X, int S, uint T)
		{
			uint F = (B & C) | ((~B) & D);
			{
				A += F + X + T;
			}

			A = RotateLeft(A, S);
			A += B;
		}

		/// <summary>
		/// Each bit comes from B where D has a 1 and from C where D has a 0.
		/// </summary>
		private static void GG(ref uint A, uint B, uint C, uint D, uint X, int S, uint T)
		{
			uint G = (B & D) | (C & (~D));
			{
				A += G + X + T;
			}

			A = RotateLeft(A, S);
			A += B;
		}

		/// <summary>
		/// This is the bitwise parity of the three words.
		/// </summary>
		private static void HH(ref uint A, uint B, uint C, uint D, uint X, int S, uint T)
		{
			uint H = B ^ C ^ D;
			{
				A += H + X + T;
			}

			A = RotateLeft(A, S);
			A += B;
		}

		private static void II(ref uint A, uint B, uint C, uint D, uint X, int S, uint T)
		{
			uint I = C ^ (B | (~D));
			{
				A += I + X + T;
			}

			A = RotateLeft(A, S);
			A += B;
		}

		/// <summary>
		/// Words are built little-endian, so bytes 01 02 03 04 become 0x04030201. A 64-byte block
		/// yields the 16 words x[0] to x[15].
		/// </summary>
		private static uint[] ByteToDWord(byte[] input)
		{
			if (input.Length < 0 ||
				input.Length % 4 != 0)
				throw new ArgumentException("Incorrect buffers");

			uint[] result = new uint[input.Length / 4];
			for (int i = 0, j = 0; j < input.Length; i++, j += 4)
			{
				result[i] = (uint)(
					input[j + 0] |
					(input[j + 1] << 8) |
					(input[j + 2] << 16) |
					(input[j + 3] << 24)
				);
			}

			return result;
		}

		/// <summary>
		/// This is the inverse of ByteToDWord: each word becomes four bytes, lowest byte first.
		/// </summary>
		private static byte[] DWordToByte(uint[] input)
		{
			byte[] result = new byte[input.Length * 4];
			for (int i = 0, j = 0; i < input.Length; i++, j += 4)
			{
				result[j + 0] = (byte)(input[i] & 0xff);
				result[j + 1] = (byte)((input[i] >> 8) & 0xff);
				result[j + 2] = (byte)((input[i] >> 16) & 0xff);
				result[j + 3] = (byte)((input[i] >> 24) & 0xff);
			}

			return result;
		}

		/// <summary>
		/// The struct is immutable, so each transform returns a new value rather than changing its
		/// argument.
		/// </summary>
		private struct MD5Digest
		{
			public MD5Digest(uint a, uint b, uint c, uint d)
			{
				WordA = a;
				WordB = b;
				WordC = c;
				WordD = d;
			}

			public readonly uint WordA;
			public readonly uint WordB;
			public readonly uint WordC;
			public readonly uint WordD;
		}

		/// <summary>
		/// Finalize reserves the last 8 bytes of a block for the message length.
		/// </summary>
		private const int BlockSize = 64;

		public static byte[] ComputeMD5(System.IO.Stream stream)
		{
			return Compute(stream, TransformMD5);
		}

		public static byte[] ComputeMD5(byte[] stream)
		{
			return Compute(stream, TransformMD5);
		}

		public static string ComputeSimpleStringHash(System.IO.Stream stream)
		{
			// BitConverter.ToString gives uppercase hex pairs joined by dashes. Removing the
			// dashes leaves 32 hex characters for the 16-byte result.
			return BitConverter.ToString(Compute(stream, TransformSimple)).Replace("-", String.Empty);
		}

		public static string ComputeSimpleStringHash(byte[] stream)
		{
			return BitConverter.ToString(Compute(stream, TransformSimple)).Replace("-", String.Empty);
		}

		public static byte[] ComputeSimpleHash(System.IO.Stream stream)
		{
			return Compute(stream, TransformSimple);
		}

		public static byte[] ComputeSimpleHash(byte[] stream)
		{
			return Compute(stream, TransformSimple);
		}

		/// <summary>
		/// The array is read in 64-byte slices, and each full slice is transformed at once. The
		/// loop stops at the first short slice, which is empty when the length is a multiple of 64.
		/// For example, 130 bytes give two full blocks, then a 2-byte slice that goes to Finalize
		/// with bitCount 1040.
		/// </summary>
		private static byte[] Compute(byte[] data, Func<MD5Digest, byte[], MD5Digest> transform)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			MD5Digest md5 = new MD5Digest(InitState0, InitState1, InitState2, InitState3);
			ulong bitCount = 0;
			byte[] buffer = new byte[BlockSize];
			int index = 0;
			int bytesRead;
			while (true)
			{
				bytesRead = Math.Min(data.Length - index, BlockSize);
				if (bytesRead == 0)
				{
					break;
				}

				Array.Copy(data, index, buffer, 0, bytesRead);
				index += bytesRead;
				if (bytesRead == BlockSize)
				{
					md5 = transform(md5, buffer);
				}

				// A slice adds at most 512 bits, so the uint cast cannot overflow; the running
				// total is kept in a ulong.
				bitCount += (uint)(bytesRead << 3);
				if (bytesRead != BlockSize)
				{
					break;
				}
			}

			return Finalize(md5, bytesRead, buffer, bitCount, transform);
		}

		/// <summary>
		/// Stream.Read starts at the stream's current position, so only the bytes from there to the
		/// end are hashed.
		/// </summary>
		private static byte[] Compute(System.IO.Stream stream, Func<MD5Digest, byte[], MD5Digest> transform)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			MD5Digest md5 = new MD5Digest(InitState0, InitState1, InitState2, InitState3);
			ulong bitCount = 0;
			byte[] buffer = new byte[BlockSize];
			int bytesRead;
			while (true)
			{
				// Reads repeat until the block is full or the stream reports its end; a short
				// block stays in buffer for Finalize.
				bytesRead = 0;
				int n;
				// Read may return fewer bytes than asked, so the loop keeps filling the same
				// buffer until it is full or Read returns 0.
				while (bytesRead < BlockSize && (n = stream.Read(buffer, bytesRead, BlockSize - bytesRead)) > 0)
				{
					bytesRead += n;
				}
				if (bytesRead == BlockSize)
				{
					md5 = transform(md5, buffer);
				}

				bitCount += (uint)(bytesRead << 3);
				if (bytesRead != BlockSize)
				{
					break;
				}
			}

			return Finalize(md5, bytesRead, buffer, bitCount, transform);
		}

		/// <summary>
		/// bytesRead is always 0 to 63 here, because both loops exit only on a short block. Old
		/// bytes past bytesRead are overwritten: one 0x80 marker, then zeros.
		/// </summary>
		private static byte[] Finalize(MD5Digest md5, int bytesRead, byte[] buffer, ulong bitCount, Func<MD5Digest, byte[], MD5Digest> transform)
		{
			for (int i = bytesRead; i < BlockSize; i++)
			{
				if (i == bytesRead)
				{
					buffer[i] = 0x80;
				} else
				{
					buffer[i] = 0x0;
				}
			}

			// The 64-bit bit count is split into two words and serialized low word first, giving 8
			// little-endian bytes.
			byte[] bits =
				DWordToByte(new uint[] {
				(uint)(bitCount & 0xffffffff),
				(uint)((bitCount >> 32) & 0xffffffff)
			});
			// With 55 or fewer data bytes, the marker and the length fit in one block. With 56 to
			// 63 the length has no room. For 60 bytes, for example, the marker goes at index 60
			// and that block is transformed, then a zeroed block carrying only the length 480 is
			// transformed.
			if (bytesRead < BlockSize - 8)
			{
				bits.CopyTo(buffer, BlockSize - 8);
				md5 = transform(md5, buffer);
			} else
			{
				md5 = transform(md5, buffer);
				Array.Clear(buffer, 0, BlockSize);
				bits.CopyTo(buffer, BlockSize - 8);
				md5 = transform(md5, buffer);
			}

			// Digest bytes are A, B, C, D, each little-endian, 16 bytes in total.
			return DWordToByte(new uint[4] { md5.WordA, md5.WordB, md5.WordC, md5.WordD });
		}

		private static MD5Digest TransformMD5(MD5Digest md5, byte[] block)
		{
			if (block.Length != BlockSize)
			{
				throw new ArgumentException("Incorrect block size", "block");
			}

			// These are working copies; md5 keeps the incoming state for the addition at the end.
			uint a = md5.WordA;
			uint b = md5.WordB;
			uint c = md5.WordC;
			uint d = md5.WordD;
			// The four rounds read the same sixteen words in different index orders. Each step
			// feeds the next, so the step order cannot change.
			uint[] x = ByteToDWord(block);

			//Round 1,
			FF(ref a, b, c, d, x[0], S11, T01);
			FF(ref d, a, b, c, x[1], S12, T02);
			FF(ref c, d, a, b, x[2], S13, T03);
			FF(ref b, c, d, a, x[3], S14, T04);
			FF(ref a, b, c, d, x[4], S11, T05);
			FF(ref d, a, b, c, x[5], S12, T06);
			FF(ref c, d, a, b, x[6], S13, T07);
			FF(ref b, c, d, a, x[7], S14, T08);
			FF(ref a, b, c, d, x[8], S11, T09);
			FF(ref d, a, b, c, x[9], S12, T10);
			FF(ref c, d, a, b, x[10], S13, T11);
			FF(ref b, c, d, a, x[11], S14, T12);
			FF(ref a, b, c, d, x[12], S11, T13);
			FF(ref d, a, b, c, x[13], S12, T14);
			FF(ref c, d, a, b, x[14], S13, T15);
			FF(ref b, c, d, a, x[15], S14, T16);

			//Round 2
			GG(ref a, b, c, d, x[1], S21, T17);
			GG(ref d, a, b, c, x[6], S22, T18);
			GG(ref c, d, a, b, x[11], S23, T19);
			GG(ref b, c, d, a, x[0], S24, T20);
			GG(ref a, b, c, d, x[5], S21, T21);
			GG(ref d, a, b, c, x[10], S22, T22);
			GG(ref c, d, a, b, x[15], S23, T23);
			GG(ref b, c, d, a, x[4], S24, T24);
			GG(ref a, b, c, d, x[9], S21, T25);
			GG(ref d, a, b, c, x[14], S22, T26);
			GG(ref c, d, a, b, x[3], S23, T27);
			GG(ref b, c, d, a, x[8], S24, T28);
			GG(ref a, b, c, d, x[13], S21, T29);
			GG(ref d, a, b, c, x[2], S22, T30);
			GG(ref c, d, a, b, x[7], S23, T31);
			GG(ref b, c, d, a, x[12], S24, T32);

			//Round 3
			HH(ref a, b, c, d, x[5], S31, T33);
			HH(ref d, a, b, c, x[8], S32, T34);
			HH(ref c, d, a, b, x[11], S33, T35);
			HH(ref b, c, d, a, x[14], S34, T36);
			HH(ref a, b, c, d, x[1], S31, T37);
			HH(ref d, a, b, c, x[4], S32, T38);
			HH(ref c, d, a, b, x[7], S33, T39);
			HH(ref b, c, d, a, x[10], S34, T40);
			HH(ref a, b, c, d, x[13], S31, T41);
			HH(ref d, a, b, c, x[0], S32, T42);
			HH(ref c, d, a, b, x[3], S33, T43);
			HH(ref b, c, d, a, x[6], S34, T44);
			HH(ref a, b, c, d, x[9], S31, T45);
			HH(ref d, a, b, c, x[12], S32, T46);
			HH(ref c, d, a, b, x[15], S33, T47);
			HH(ref b, c, d, a, x[2], S34, T48);

			//Round 4
			II(ref a, b, c, d, x[0], S41, T49);
			II(ref d, a, b, c, x[7], S42, T50);
			II(ref c, d, a, b, x[14], S43, T51);
			II(ref b, c, d, a, x[5], S44, T52);
			II(ref a, b, c, d, x[12], S41, T53);
			II(ref d, a, b, c, x[3], S42, T54);
			II(ref c, d, a, b, x[10], S43, T55);
			II(ref b, c, d, a, x[1], S44, T56);
			II(ref a, b, c, d, x[8], S41, T57);
			II(ref d, a, b, c, x[15], S42, T58);
			II(ref c, d, a, b, x[6], S43, T59);
			II(ref b, c, d, a, x[13], S44, T60);
			II(ref a, b, c, d, x[4], S41, T61);
			II(ref d, a, b, c, x[11], S42, T62);
			II(ref c, d, a, b, x[2], S43, T63);
			II(ref b, c, d, a, x[9], S44, T64);

			// The incoming state is added back word by word, wrapping modulo 2^32, so each block's
			// result depends on all earlier blocks.
			return new MD5Digest(md5.WordA + a, md5.WordB + b, md5.WordC + c, md5.WordD + d);
		}

		/// <summary>
		/// Setup and final addition match TransformMD5, but only the sixteen round-one steps run.
		/// The output therefore differs from MD5 for the same input, while padding and length
		/// handling are shared.
		/// </summary>
		private static MD5Digest TransformSimple(MD5Digest md5, byte[] block)
		{
			if (block.Length != BlockSize)
			{
				throw new ArgumentException("Incorrect block size", "block");
			}

			uint a = md5.WordA;
			uint b = md5.WordB;
			uint c = md5.WordC;
			uint d = md5.WordD;
			uint[] x = ByteToDWord(block);

			//Round 1,
			FF(ref a, b, c, d, x[0], S11, T01);
			FF(ref d, a, b, c, x[1], S12, T02);
			FF(ref c, d, a, b, x[2], S13, T03);
			FF(ref b, c, d, a, x[3], S14, T04);
			FF(ref a, b, c, d, x[4], S11, T05);
			FF(ref d, a, b, c, x[5], S12, T06);
			FF(ref c, d, a, b, x[6], S13, T07);
			FF(ref b, c, d, a, x[7], S14, T08);
			FF(ref a, b, c, d, x[8], S11, T09);
			FF(ref d, a, b, c, x[9], S12, T10);
			FF(ref c, d, a, b, x[10], S13, T11);
			FF(ref b, c, d, a, x[11], S14, T12);
			FF(ref a, b, c, d, x[12], S11, T13);
			FF(ref d, a, b, c, x[13], S12, T14);
			FF(ref c, d, a, b, x[14], S13, T15);
			FF(ref b, c, d, a, x[15], S14, T16);

			return new MD5Digest(md5.WordA + a, md5.WordB + b, md5.WordC + c, md5.WordD + d);
		}
	}

	public static class Kinsoku
	{
		/// <summary>
		/// This returns false for the listed characters, such as closing brackets, sentence
		/// punctuation, small kana and prolonged-sound marks, in full- and half-width forms. Every
		/// other character may start a line.
		/// </summary>
		public static bool CanBeFirstCharOnNextLineJap(char ch)
		{
			return Array.IndexOf(new char[]
			{
				'!', '"', '%', ')', ',', '.', ':', ';', '?', ']', '}',
				'¢', '°', '’', '‰', '′', '″', '℃', '、', '。', '々', '〉', '》', '」', '』', '】', '〕',
				'ぁ', 'ぃ', 'ぅ', 'ぇ', 'ぉ', 'っ', 'ゃ', 'ゅ', 'ょ', 'ゎ', '゛', '゜', 'ゝ', 'ゞ',
				'ァ', 'ィ', 'ゥ', 'ェ', 'ォ', 'ッ', 'ャ', 'ュ', 'ョ', 'ヮ', 'ヵ', 'ヶ', '・', 'ー', 'ヽ', 'ヾ',
				'！', '％', '）', '，', '．', '：', '；', '？', '］', '｝',
				'｡', '｣', '､', '･', 'ｧ', 'ｨ', 'ｩ', 'ｪ', 'ｫ', 'ｬ', 'ｭ', 'ｮ', 'ｯ', 'ｰ', 'ﾞ', 'ﾟ', '￠'
			}, ch) == -1;
		}

		/// <summary>
		/// This returns false for opening brackets and currency signs, which must not end a line;
		/// the ASCII double quote is in both lists.
		/// </summary>
		public static bool CanBeLastCharOnLineJap(char ch)
		{
			return Array.IndexOf(new char[]
			{
				'"', '$', '(', '[', '\\', '{', '£', '¥', '‘',
				'〈', '《', '「', '『', '【', '〔', '＄', '（', '［', '｛', '｢', '￡', '￥'
			}, ch) == -1;
		}

		/// <summary>
		/// Kinsoku rules are on, non-Japanese pairs give no break, and the text counts as first in
		/// line.
		/// </summary>
		internal static int GetLineBreak(string text, int lineBreakPos)
		{
			return GetLineBreak(text, lineBreakPos, true, false, true);
		}

		/// <summary>
		/// The result is the index where the next line starts. For "hello world" with lineBreakPos
		/// 8 and breakNotJapan false, positions 8 and 7 are refused. At 6 the previous character is
		/// a space, which IsJapan counts as true, so 6 is returned: "hello " then "world".
		/// </summary>
		public static int GetLineBreak(string text, int lineBreakPos, bool useKinsoku, bool breakNotJapan, bool firstInLine = true)
		{
			if (string.IsNullOrEmpty(text))
				return 0;

			if (lineBreakPos <= 0)
				return 0;

			int pos = lineBreakPos;
			if (pos >= text.Length)
				return text.Length;

			// Iterate chars backwards starting at lineBreakPos
			// to discover the position at which we can break the line
			// (e.g. if lineBreakPos is in the middle of a word).
			for (int i = Math.Min(text.Length, lineBreakPos); i > 0; i--)
			{
				if (CanBreak(text, i, useKinsoku, breakNotJapan))
					return WithEndLineChars(text, i);
			}

			// When no position passes CanBreak, the line is cut at lineBreakPos itself, moved past
			// an immediate newline.
			var pos1 = WithEndLineChars(text, lineBreakPos);
			// When the text is not first in line and no newline moved the cut, 0 is returned
			// rather than a forced break inside a word.
			if (!firstInLine && pos1 == lineBreakPos)
				return 0;
			return pos1;
		}

		/// <summary>
		/// lineBreakPos must be between 1 and text.Length - 1, since both neighbours are indexed. A
		/// newline or CRLF at the index is pulled onto the current line; a lone '\r' is left in
		/// place.
		/// </summary>
		private static int WithEndLineChars(string text, int lineBreakPos)
		{
			if (text[lineBreakPos - 1] == '\n')
				return lineBreakPos;

			var ch = text[lineBreakPos];
			var nextCh = '\0';
			if (ch == '\r')
			{
				if (lineBreakPos + 1 < text.Length)
					nextCh = text[lineBreakPos + 1];
			}

			if (ch == '\n')
				lineBreakPos++;
			if (ch == '\r' && nextCh == '\n')
				lineBreakPos += 2;

			return lineBreakPos;
		}

		/// <summary>
		/// ch would start the next line and prevChar would end the current one. lineBreakPos needs
		/// the same range as in WithEndLineChars.
		/// </summary>
		private static bool CanBreak(string text, int lineBreakPos, bool useKinsouku, bool breakNotJapan)
		{
			char ch = text[lineBreakPos];
			if (useKinsouku && !CanBeFirstCharOnNextLineJap(ch))
				return false;

			char prevChar = text[lineBreakPos - 1];
			// A position after '-' char is always a good break place.
			switch (prevChar)
			{
				case ',':
				case '-':
				case '.':
				case '?':
				case '\u2010':
					return true;
			}

			// Delimit Japanease text using Kinsoku and IdeographicSpace rules
			if (IsJapan(prevChar))
			{
				if (useKinsouku && !CanBeLastCharOnLineJap(prevChar))
					return false;

				return true;
			}

			if (IsJapan(ch))
			{
				if (useKinsouku && !CanBeLastCharOnLineJap(ch))
					return false;

				return true;
			}

			// Between two non-Japanese characters, the caller's flag decides.
			return breakNotJapan;
		}

		/// <summary>
		/// '@' and U+0041 to U+015F count as false, and so do characters from '\'' through '9',
		/// such as digits and parentheses. Everything else counts as true, including space, control
		/// characters and ':' to '?'.
		/// </summary>
		private static bool IsJapan(char prevChar)
		{
			if (prevChar == '@' || prevChar >= 'A' && prevChar < '\u0160')
				return false;

			return prevChar < '\'' || prevChar > '9';
		}
	}
}
