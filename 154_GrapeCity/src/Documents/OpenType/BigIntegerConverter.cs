/*
 * Converts between unsigned big-endian byte arrays, as RSA key and signature bytes are held, and
 * BigInteger, which reads and writes little-endian two's-complement bytes.
 */
using System;
using System.Linq;
using System.Numerics;

namespace GrapeCity.Documents.OpenType
{
	internal class BigIntegerConverter
	{
		public static BigInteger FromBigEndianBytes(byte[] input)
		{
			// Reversing makes the bytes little-endian, and the appended zero byte stops a set top
			// bit from being read as a sign, so {0xFF} gives 255 and not -1.
			return new BigInteger(Enumerable.ToArray(Enumerable.Concat(Enumerable.Reverse(Enumerable.AsEnumerable<byte>(input)), Enumerable.AsEnumerable<byte>(new byte[1]))));
		}

		public static byte[] ToBigEndianBytes(BigInteger bigInteger)
		{
			// Leading zero bytes are dropped, including BigInteger's sign byte, so zero becomes an
			// empty array.
			return Enumerable.ToArray(Enumerable.SkipWhile(Enumerable.Reverse(Enumerable.AsEnumerable<byte>(bigInteger.ToByteArray())), (byte a) => a == 0));
		}
	}
}
