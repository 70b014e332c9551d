using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.Support
{
	/// <summary>
	/// Produces a 128 bit (16 byte) hash digest of the given data, based upon the specification
	/// defined in RFC 1321. This algorithm is meant only for integrity, and should not be used
	/// for cryptographic applications (as it is no longer considered secure).
	/// </summary>
	internal static class HashDigest
	{
		#region Hash Specification Constants

		#region Constants for Hash Algorithm

		private const uint S0 = 0x67452301;
		private const uint S1 = 0xefcdab89;
		private const uint S2 = 0x98badcfe;
		private const uint S3 = 0x10325476;

		#region Shift Constants

		// round 1
		private const Int32 S11 = 7;
		private const Int32 S12 = 12;
		private const Int32 S13 = 17;
		private const Int32 S14 = 22;

		// round 2
		private const Int32 S21 = 5;
		private const Int32 S22 = 9;
		private const Int32 S23 = 14;
		private const Int32 S24 = 20;

		// round 3
		private const Int32 S31 = 4;
		private const Int32 S32 = 11;
		private const Int32 S33 = 16;
		private const Int32 S34 = 23;

		// round 4
		private const Int32 S41 = 6;
		private const Int32 S42 = 10;
		private const Int32 S43 = 15;
		private const Int32 S44 = 21;

		#endregion

		#region Transformation Constants
		/* Transformation constants
		 * 
		 * there are 64 integer constants based off the absolute value
		 * of the sine of each integer from 1 through 64
		 */

		// round 1
		private const UInt32 T01 = 0xd76aa478;
		private const UInt32 T02 = 0xe8c7b756;
		private const UInt32 T03 = 0x242070db;
		private const UInt32 T04 = 0xc1bdceee;
		private const UInt32 T05 = 0xf57c0faf;
		private const UInt32 T06 = 0x4787c62a;
		private const UInt32 T07 = 0xa8304613;
		private const UInt32 T08 = 0xfd469501;
		private const UInt32 T09 = 0x698098d8;
		private const UInt32 T10 = 0x8b44f7af;
		private const UInt32 T11 = 0xffff5bb1;
		private const UInt32 T12 = 0x895cd7be;
		private const UInt32 T13 = 0x6b901122;
		private const UInt32 T14 = 0xfd987193;
		private const UInt32 T15 = 0xa679438e;
		private const UInt32 T16 = 0x49b40821;

		// round 2
		private const UInt32 T17 = 0xf61e2562;
		private const UInt32 T18 = 0xc040b340;
		private const UInt32 T19 = 0x265e5a51;
		private const UInt32 T20 = 0xe9b6c7aa;
		private const UInt32 T21 = 0xd62f105d;
		private const UInt32 T22 = 0x02441453;
		private const UInt32 T23 = 0xd8a1e681;
		private const UInt32 T24 = 0xe7d3fbc8;
		private const UInt32 T25 = 0x21e1cde6;
		private const UInt32 T26 = 0xc33707d6;
		private const UInt32 T27 = 0xf4d50d87;
		private const UInt32 T28 = 0x455a14ed;
		private const UInt32 T29 = 0xa9e3e905;
		private const UInt32 T30 = 0xfcefa3f8;
		private const UInt32 T31 = 0x676f02d9;
		private const UInt32 T32 = 0x8d2a4c8a;

		// round 3
		private const UInt32 T33 = 0xfffa3942;
		private const UInt32 T34 = 0x8771f681;
		private const UInt32 T35 = 0x6d9d6122;
		private const UInt32 T36 = 0xfde5380c;
		private const UInt32 T37 = 0xa4beea44;
		private const UInt32 T38 = 0x4bdecfa9;
		private const UInt32 T39 = 0xf6bb4b60;
		private const UInt32 T40 = 0xbebfbc70;
		private const UInt32 T41 = 0x289b7ec6;
		private const UInt32 T42 = 0xeaa127fa;
		private const UInt32 T43 = 0xd4ef3085;
		private const UInt32 T44 = 0x04881d05;
		private const UInt32 T45 = 0xd9d4d039;
		private const UInt32 T46 = 0xe6db99e5;
		private const UInt32 T47 = 0x1fa27cf8;
		private const UInt32 T48 = 0xc4ac5665;

		// round 4
		private const UInt32 T49 = 0xf4292244;
		private const UInt32 T50 = 0x432aff97;
		private const UInt32 T51 = 0xab9423a7;
		private const UInt32 T52 = 0xfc93a039;
		private const UInt32 T53 = 0x655b59c3;
		private const UInt32 T54 = 0x8f0ccc92;
		private const UInt32 T55 = 0xffeff47d;
		private const UInt32 T56 = 0x85845dd1;
		private const UInt32 T57 = 0x6fa87e4f;
		private const UInt32 T58 = 0xfe2ce6e0;
		private const UInt32 T59 = 0xa3014314;
		private const UInt32 T60 = 0x4e0811a1;
		private const UInt32 T61 = 0xf7537e82;
		private const UInt32 T62 = 0xbd3af235;
		private const UInt32 T63 = 0x2ad7d2bb;
		private const UInt32 T64 = 0xeb86d391;

		#endregion

		#endregion

		#region Private Nested Struct

		/// <summary>
		/// Holds the four 32-bit chaining words. It is immutable, so each block returns a new state
		/// instead of changing the one passed in.
		/// </summary>
		private struct DigestState
		{
			public readonly uint StateA;
			public readonly uint StateB;
			public readonly uint StateC;
			public readonly uint StateD;

			public DigestState(uint stateA, uint stateB, uint stateC, uint stateD)
			{
				this.StateA = stateA;
				this.StateB = stateB;
				this.StateC = stateC;
				this.StateD = stateD;
			}
		}

		#endregion

		#endregion

		#region Public Methods

		/// <summary>
		/// Projects a byte stream to a 128-bit (16-element) byte[] object
		/// </summary>
		/// <param name="inputStream">Represents the stream to be hashed</param>
		/// <returns>Returns a relative 128 bit (16-element) Byte[] object that represents the hash
		/// value of the inputStream parameter.</returns>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
		public static byte[] ComputeHash(Stream inputStream)
		{
			return ProcessInternal(inputStream, ProcessBlock);
		}

		/// <summary>
		/// Projects a byte array to a 128-bit (16-element) byte[] object
		/// </summary>
		/// <param name="inputBytes">Represents the byte array to be hashed</param>
		/// <returns>Returns a relative 128 bit (16-element) Byte[] object that represents the hash
		/// value of the inputBytes parameter.</returns>
		public static byte[] ComputeHash(byte[] inputBytes)
		{
			return ProcessInternal(inputBytes, ProcessBlock);
		}

		/// <summary>
		/// Translates the contents of a given byte stream into a Hexadecimal string with upper case letters.
		/// </summary>
		/// <param name="inputStream">The byte stream to hash</param>
		/// <returns>Returns a Hexadecimal string with upper case letters.</returns>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static string ComputeHashHex(Stream inputStream)
		{
			// The hex text uses ProcessStringBlock, so it is not the hex form of ComputeHash for
			// the same data.
			return BitConverter.ToString(ProcessInternal(inputStream, ProcessStringBlock)).Replace(ResourceStrings.GetString(36229), String.Empty);
		}

		/// <summary>
		/// Translates the contents of a given byte array into a Hexadecimal string with upper case letters.
		/// </summary>
		/// <param name="inputBytes">The byte array to hash</param>
		/// <returns>Returns a Hexadecimal string with upper case letters.</returns>
		public static string ComputeHashHex(byte[] inputBytes)
		{
			return BitConverter.ToString(ProcessInternal(inputBytes, ProcessStringBlock)).Replace(ResourceStrings.GetString(36231), string.Empty);
		}

		/// <summary>
		/// Projects a byte stream to a 16-element Byte Array object that represents the
		/// hashed version of the data contained in the original source.
		/// </summary>
		/// <param name="inputStream">The byte stream to hash</param>
		/// <returns>Returns a 16-element byte array that represents the hashed version of
		/// the inputStream parameter.</returns>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static byte[] ComputeHashAlternate(Stream inputStream)
		{
			// Uses the reduced block transform, which runs only the first of the four rounds. The
			// result matches ComputeHashHex but not ComputeHash.
			return ProcessInternal(inputStream, ProcessStringBlock);
		}

		/// <summary>
		/// Projects a byte array to a 16-element Byte Array object that represents the
		/// hashed version of the data contained in the original source.
		/// </summary>
		/// <param name="inputBytes">The byte array to hash</param>
		/// <returns>Returns a 16-element byte array that represents the hashed version of
		/// the inputBytes parameter.</returns>
		public static byte[] ComputeHashAlternate(byte[] inputBytes)
		{
			return ProcessInternal(inputBytes, ProcessStringBlock);
		}

		#endregion

		#region Private Nested Functions

		/// <summary>
		/// definition of auxiliary function F as described by RFC 1321 section 3.4
		/// </summary>
		/// <param name="x">unint32 (32-bit) object in A,B, and C parameters</param>
		/// <param name="y">unint32 (32-bit) object in A,B, and C parameters</param>
		/// <param name="z">unint32 (32-bit) object in A,B, and C parameters</param>
		/// <returns>unint32 (32-bit) object that represents a F value</returns>
		private static uint F(uint x, uint y, uint z)
		{
			// Where x is 1 this takes the bit from y; elsewhere it takes the bit from z.
			return (x & y) | (~x & z);
		}

		/// <summary>
		/// definition of auxiliary function G as described by RFC 1321 section 3.4
		/// </summary>
		/// <param name="x">unint32 (32-bit) object in A,B, and C parameters</param>
		/// <param name="y">unint32 (32-bit) object in A,B, and C parameters</param>
		/// <param name="z">unint32 (32-bit) object in A,B, and C parameters</param>
		/// <returns>unint32 (32-bit) object that represents a G value</returns>
		private static uint G(uint x, uint y, uint z)
		{
			// Where z is 1 this takes the bit from x; elsewhere it takes the bit from y.
			return (x & z) | (y & ~z);
		}

		/// <summary>
		/// definition of auxiliary function H as described by RFC 1321 section 3.4
		/// </summary>
		/// <param name="x">unint32 (32-bit) object in A,B, and C parameters</param>
		/// <param name="y">unint32 (32-bit) object in A,B, and C parameters</param>
		/// <param name="z">unint32 (32-bit) object in A,B, and C parameters</param>
		/// <returns>unint32 (32-bit) object that represents a H value</returns>
		private static uint H(uint x, uint y, uint z)
		{
			return x ^ y ^ z;
		}

		/// <summary>
		/// definition of auxiliary function I as described by RFC 1321 section 3.4
		/// </summary>
		/// <param name="x">unint32 (32-bit) object in A,B, and C parameters</param>
		/// <param name="y">unint32 (32-bit) object in A,B, and C parameters</param>
		/// <param name="z">unint32 (32-bit) object in A,B, and C parameters</param>
		/// <returns>unint32 (32-bit) object that represents a I value</returns>
		private static uint I(uint x, uint y, uint z)
		{
			return y ^ (x | ~z);
		}

		/// <summary>
		/// Performs a byte stream block transform with the specific function
		/// </summary>
		/// <param name="a">The first context part of the hash</param>
		/// <param name="b">The second context part of the hash</param>
		/// <param name="c">The third context part of the hash</param>
		/// <param name="d">The fourth context part of the hash</param>
		/// <param name="x">The Transformed block as a uint</param>
		/// <param name="shift">The shift to be performed on the byte stream</param>
		/// <param name="additive">The additive to be used on the byte stream</param>
		private static void FF(ref uint a, uint b, uint c, uint d, uint x, Int32 shift, uint additive)
		{
			uint fResult = F(b, c, d);
			// All additions wrap modulo 2^32. A reordered or widened sum would still need to wrap
			// the same way to keep the same result.
			a = a + fResult + x + additive;
			a = LShift(a, shift);
			a = a + b;
		}

		/// <summary>
		/// Performs a byte stream block transform with the specific function
		/// </summary>
		/// <param name="a">The first context part of the hash</param>
		/// <param name="b">The second context part of the hash</param>
		/// <param name="c">The third context part of the hash</param>
		/// <param name="d">The fourth context part of the hash</param>
		/// <param name="x">The Transformed block as a uint</param>
		/// <param name="shift">The shift to be performed on the byte stream</param>
		/// <param name="additive">The additive to be used on the byte stream</param>
		private static void GG(ref uint a, uint b, uint c, uint d, uint x, Int32 shift, uint additive)
		{
			uint result = G(b, c, d);
			a = a + result + x + additive;
			a = LShift(a, shift);
			a = a + b;
		}

		/// <summary>
		/// Performs a byte stream block transform with the specific function
		/// </summary>
		/// <param name="a">The first context part of the hash</param>
		/// <param name="b">The second context part of the hash</param>
		/// <param name="c">The third context part of the hash</param>
		/// <param name="d">The fourth context part of the hash</param>
		/// <param name="x">The Transformed block as a uint</param>
		/// <param name="shift">The shift to be performed on the byte stream</param>
		/// <param name="additive">The additive to be used on the byte stream</param>
		private static void HH(ref uint a, uint b, uint c, uint d, uint x, Int32 shift, uint additive)
		{
			uint fResult = H(b, c, d);
			a = a + fResult + x + additive;
			a = LShift(a, shift);
			a = a + b;
		}

		/// <summary>
		/// Performs a byte stream block transform with the specific function
		/// </summary>
		/// <param name="a">The first context part of the hash</param>
		/// <param name="b">The second context part of the hash</param>
		/// <param name="c">The third context part of the hash</param>
		/// <param name="d">The fourth context part of the hash</param>
		/// <param name="x">The Transformed block as a uint</param>
		/// <param name="shift">The shift to be performed on the byte stream</param>
		/// <param name="additive">The additive to be used on the byte stream</param>
		private static void II(ref uint a, uint b, uint c, uint d, uint x, Int32 shift, uint additive)
		{
			uint fResult = I(b, c, d);
			a = a + fResult + x + additive;
			a = LShift(a, shift);
			a = a + b;
		}

		#region Conversion Processes
		/// <summary>
		/// Projects a byte array into an unsigned integer array.
		/// </summary>
		private static uint[] ByteArrayToUnint32(byte[] input)
		{
			int inputLength = input.Length;
			// Callers always pass 64-byte blocks, which give 16 words.
			if (inputLength % 4 != 0)
				throw new ArgumentException(ResourceStrings.GetString(36341));

			uint[] output = new uint[inputLength / 4];

			for (int i = 0, j = 0; j < inputLength; i++, j += 4)
			{
				// Words are little-endian: bytes 01 02 03 04 give 0x04030201.
				output[i] = (UInt32)(
					(input[j]) |
					(input[j + 1] << 8) |
					(input[j + 2] << 16) |
					(input[j + 3] << 24));
			}

			return output;
		}

		/// <summary>
		/// Projects an unsigned integer array to an unsigned byte array.
		/// </summary>
		private static byte[] Unint32ToByteArray(uint[] input)
		{
			int inputLength = input.Length;

			byte[] output = new byte[inputLength * 4];

			for (int i = 0; i < inputLength; i++)
			{
				// This is the inverse of ByteArrayToUnint32: the low byte is written first.
				output[i * 4] = (byte)(input[i] & 0xff);
				output[(i * 4) + 1] = (byte)((input[i] >> 8) & 0xff);
				output[(i * 4) + 2] = (byte)((input[i] >> 16) & 0xff);
				output[(i * 4) + 3] = (byte)((input[i] >> 24) & 0xff);
			}

			return output;
		}

		#endregion

		#region Process Methods

		private static DigestState ProcessBlock(DigestState context, byte[] block)
		{
			int blockLength = block.Length;
			// Every block must be exactly 64 bytes. Any shorter tail has already been padded by
			// ProcessFinalBlock before it gets here.
			if (blockLength != 64)
				throw new ArgumentException(ResourceStrings.GetString(36327),
					ResourceStrings.GetString(36298));

			uint a = context.StateA;
			uint b = context.StateB;
			uint c = context.StateC;
			uint d = context.StateD;

			uint[] transform = ByteArrayToUnint32(block);

			// The first argument rotates through a, d, c, b. Each step updates one word from the
			// other three, so the order of the calls is part of the result.
			FF(ref a, b, c, d, transform[0], S11, T01);
			FF(ref d, a, b, c, transform[1], S12, T02);
			FF(ref c, d, a, b, transform[2], S13, T03);
			FF(ref b, c, d, a, transform[3], S14, T04);
			FF(ref a, b, c, d, transform[4], S11, T05);
			FF(ref d, a, b, c, transform[5], S12, T06);
			FF(ref c, d, a, b, transform[6], S13, T07);
			FF(ref b, c, d, a, transform[7], S14, T08);
			FF(ref a, b, c, d, transform[8], S11, T09);
			FF(ref d, a, b, c, transform[9], S12, T10);
			FF(ref c, d, a, b, transform[10], S13, T11);
			FF(ref b, c, d, a, transform[11], S14, T12);
			FF(ref a, b, c, d, transform[12], S11, T13);
			FF(ref d, a, b, c, transform[13], S12, T14);
			FF(ref c, d, a, b, transform[14], S13, T15);
			FF(ref b, c, d, a, transform[15], S14, T16);

			// Round 2

			GG(ref a, b, c, d, transform[1], S21, T17);
			GG(ref d, a, b, c, transform[6], S22, T18);
			GG(ref c, d, a, b, transform[11], S23, T19);
			GG(ref b, c, d, a, transform[0], S24, T20);
			GG(ref a, b, c, d, transform[5], S21, T21);
			GG(ref d, a, b, c, transform[10], S22, T22);
			GG(ref c, d, a, b, transform[15], S23, T23);
			GG(ref b, c, d, a, transform[4], S24, T24);
			GG(ref a, b, c, d, transform[9], S21, T25);
			GG(ref d, a, b, c, transform[14], S22, T26);
			GG(ref c, d, a, b, transform[3], S23, T27);
			GG(ref b, c, d, a, transform[8], S24, T28);
			GG(ref a, b, c, d, transform[13], S21, T29);
			GG(ref d, a, b, c, transform[2], S22, T30);
			GG(ref c, d, a, b, transform[7], S23, T31);
			GG(ref b, c, d, a, transform[12], S24, T32);

			// Round 3

			HH(ref a, b, c, d, transform[5], S31, T33);
			HH(ref d, a, b, c, transform[8], S32, T34);
			HH(ref c, d, a, b, transform[11], S33, T35);
			HH(ref b, c, d, a, transform[14], S34, T36);
			HH(ref a, b, c, d, transform[1], S31, T37);
			HH(ref d, a, b, c, transform[4], S32, T38);
			HH(ref c, d, a, b, transform[7], S33, T39);
			HH(ref b, c, d, a, transform[10], S34, T40);
			HH(ref a, b, c, d, transform[13], S31, T41);
			HH(ref d, a, b, c, transform[0], S32, T42);
			HH(ref c, d, a, b, transform[3], S33, T43);
			HH(ref b, c, d, a, transform[6], S34, T44);
			HH(ref a, b, c, d, transform[9], S31, T45);
			HH(ref d, a, b, c, transform[12], S32, T46);
			HH(ref c, d, a, b, transform[15], S33, T47);
			HH(ref b, c, d, a, transform[2], S34, T48);

			// Round 4

			II(ref a, b, c, d, transform[0], S41, T49);
			II(ref d, a, b, c, transform[7], S42, T50);
			II(ref c, d, a, b, transform[14], S43, T51);
			II(ref b, c, d, a, transform[5], S44, T52);
			II(ref a, b, c, d, transform[12], S41, T53);
			II(ref d, a, b, c, transform[3], S42, T54);
			II(ref c, d, a, b, transform[10], S43, T55);
			II(ref b, c, d, a, transform[1], S44, T56);
			II(ref a, b, c, d, transform[8], S41, T57);
			II(ref d, a, b, c, transform[15], S42, T58);
			II(ref c, d, a, b, transform[6], S43, T59);
			II(ref b, c, d, a, transform[13], S44, T60);
			II(ref a, b, c, d, transform[4], S41, T61);
			II(ref d, a, b, c, transform[11], S42, T62);
			II(ref c, d, a, b, transform[2], S43, T63);
			II(ref b, c, d, a, transform[9], S44, T64);

			// Each word is added to its value before the block. The addition wraps modulo 2^32
			// because the project does not compile with overflow checking.
			return new DigestState(
				stateA: context.StateA + a,
				stateB: context.StateB + b,
				stateC: context.StateC + c,
				stateD: context.StateD + d
				);
		}

		/// <summary>
		/// This is the same as ProcessBlock but stops after round 1. Digests from it differ from
		/// full ones, so the two kinds must not be compared.
		/// </summary>
		private static DigestState ProcessStringBlock(DigestState context, byte[] block)
		{
			int blockLength = block.Length;
			if (blockLength != 64)
				throw new ArgumentException(ResourceStrings.GetString(36288),
					ResourceStrings.GetString(33335));

			uint a = context.StateA;
			uint b = context.StateB;
			uint c = context.StateC;
			uint d = context.StateD;

			uint[] transform = ByteArrayToUnint32(block);

			FF(ref a, b, c, d, transform[0], S11, T01);
			FF(ref d, a, b, c, transform[1], S12, T02);
			FF(ref c, d, a, b, transform[2], S13, T03);
			FF(ref b, c, d, a, transform[3], S14, T04);
			FF(ref a, b, c, d, transform[4], S11, T05);
			FF(ref d, a, b, c, transform[5], S12, T06);
			FF(ref c, d, a, b, transform[6], S13, T07);
			FF(ref b, c, d, a, transform[7], S14, T08);
			FF(ref a, b, c, d, transform[8], S11, T09);
			FF(ref d, a, b, c, transform[9], S12, T10);
			FF(ref c, d, a, b, transform[10], S13, T11);
			FF(ref b, c, d, a, transform[11], S14, T12);
			FF(ref a, b, c, d, transform[12], S11, T13);
			FF(ref d, a, b, c, transform[13], S12, T14);
			FF(ref c, d, a, b, transform[14], S13, T15);
			FF(ref b, c, d, a, transform[15], S14, T16);

			// Applies the same feed-forward addition as the full transform.
			return new DigestState(
				stateA: context.StateA + a,
				stateB: context.StateB + b,
				stateC: context.StateC + c,
				stateD: context.StateD + d
				);
		}

		#endregion

		#region Get Hash Internal Process Abstractions
		/// <summary>
		/// Performs the hash transformation given a byte stream.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		private static byte[] ProcessInternal(Stream inputStream, Func<DigestState, byte[], DigestState> func)
		{
			if (inputStream == null)
				throw new ArgumentNullException(ResourceStrings.GetString(36348));

			// These four initial words start every digest. Changing any of them changes every
			// hash.
			DigestState context = new DigestState(
				stateA: S0,
				stateB: S1,
				stateC: S2,
				stateD: S3
				);

			long totalBytesCopied = 0;
			var buffer = new byte[64];
			Int32 bytesCopied;

			// Full 64-byte reads are hashed at once. The first shorter read, which may be 0 at end
			// of stream, is left in buffer for padding.
			while ((bytesCopied = ReadBlock(inputStream, buffer)) == 64)
			{
				context = func(context, buffer);
				unchecked
				{
					// The running length is counted in bits: bytes × 8, so 100 bytes give 800.
					totalBytesCopied += (bytesCopied << 3);
				}
			}

			unchecked
			{
				// This adds the bits of the short final read, for example 36 bytes give 288.
				totalBytesCopied += (bytesCopied << 3);
			}

			return ProcessFinalBlock(context, bytesCopied, buffer, (ulong)totalBytesCopied, func);
		}

		/// <summary>
		/// Reads until the 64-byte buffer is full or the stream ends, and returns the byte count.
		/// </summary>
		private static int ReadBlock(Stream inputStream, byte[] buffer)
		{
			int total = 0;
			int read;
			while (total < 64 && (read = inputStream.Read(buffer, total, 64 - total)) > 0)
				total += read;
			return total;
		}

		/// <summary>
		/// Calculate the hash value from the byte array.
		/// </summary>
		private static byte[] ProcessInternal(byte[] inputBytes, Func<DigestState, byte[], DigestState> func)
		{
			if (inputBytes == null)
				throw new ArgumentNullException(ResourceStrings.GetString(36345));

			DigestState context = new DigestState(
				stateA: S0,
				stateB: S1,
				stateC: S2,
				stateD: S3
				);

			ulong totalBytesCopied = 0;
			int len = inputBytes.Length;
			int offset = 0;
			byte[] buffer = new byte[64];
			int bytesBuffered;

			while (true)
			{
				// This is 64 for each full block and 0 to 63 for the tail. An input whose length
				// is an exact multiple of 64, or an empty input, ends with 0 here.
				bytesBuffered = Math.Min(len - offset, 64);
				if (bytesBuffered == 0)
					break;

				Array.Copy(inputBytes, offset, buffer, 0, bytesBuffered);

				offset += bytesBuffered;

				if (bytesBuffered == 64)
				{
					context = func(context, buffer);
				}

				// The shift is at most 64 << 3 = 512, so the cast to uint cannot lose bits.
				totalBytesCopied += (uint)(bytesBuffered << 3);
				if (bytesBuffered != 64)
				{
					break;
				}
			}

			return ProcessFinalBlock(context, bytesBuffered, buffer, totalBytesCopied, func);
		}

		/// <summary>
		/// Processes the final hash block. 
		/// </summary>
		private static byte[] ProcessFinalBlock(DigestState context, int currentBytesRead,
			byte[] buffer, ulong totalBytesCopied, Func<DigestState, byte[], DigestState> func)
		{
			// Padding is 0x80 right after the data, then zeros. For empty input, byte 0 becomes
			// 0x80.
			for (int index = currentBytesRead; index < 64; index++)
				buffer[index] = (byte)(index == currentBytesRead ? 128 : 0);

			// The bit length is written as 8 little-endian bytes, low word first. For example, 3
			// bytes give 24, 0, 0, 0, 0, 0, 0, 0.
			var totalLengthBytes = Unint32ToByteArray(new uint[] {
				(uint)(totalBytesCopied & 0xffffffff),
				(uint)((totalBytesCopied >> 32) & 0xffffffff)
				});

			// Bytes 56 to 63 hold the length. A tail of 56 or more bytes leaves no room for it
			// after the 0x80, so one more block of zeros and the length follows. For example, a
			// 60-byte tail needs two final blocks.
			if (currentBytesRead < 56)
			{
				totalLengthBytes.CopyTo(buffer, 56);
				context = func(context, buffer);
			}
			else
			{
				context = func(context, buffer);
				// The second block must be all zeros except the length, so the data and padding
				// left from the previous block are cleared.
				Array.Clear(buffer, 0, 64);
				totalLengthBytes.CopyTo(buffer, 56);
				context = func(context, buffer);
			}

			// The digest is the four state words written little-endian, 16 bytes in all, starting
			// with StateA.
			return Unint32ToByteArray(new uint[]
			{
				context.StateA,
				context.StateB,
				context.StateC,
				context.StateD
			});
		}

		#endregion

		#region Shift and Transformation Processes

		/// <summary>
		/// Performs the shifting actions on the given input.
		/// </summary>
		/// <param name="input">UInt32 value to be shifted to the left</param>
		/// <param name="shift">The numerical offset to shift the input by</param>
		private static uint LShift(uint input, Int32 shift)
		{
			// This rotates left rather than shifting, so the high bits wrap around to the low end.
			// The shift constants used are all from 4 to 23.
			return (uint)(input << shift) | (uint)(input >> (32 - shift));
		}

		#endregion
		#endregion
	}
}
