/*
 * Converts doubles to and from the 10-byte big-endian 80-bit extended format. Bytes 0–1 hold a
 * sign bit and a 15-bit exponent biased by 16383, and bytes 2–9 hold a 64-bit mantissa with an
 * explicit leading bit, split into two 32-bit halves. Encoding uses Frexp and Scalbn to peel the
 * fraction into those halves, and decoding scales each half back and adds them. AiffStream decodes
 * its COMM sample rate with FromExtendedBytes.
 */
using System;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.OpenType
{
	// Apple Extended 80-bit Floating Point
	static class IeeeExtended
	{
		private static double TwoToThirtyOne(ulong x)
		{
			// Returns x unchanged as a double for any 32-bit x. For x = 0 the unsigned subtraction
			// wraps, the long cast gives -2147483648, and adding 2^31 restores 0.
			return (long)(x - 0x7fffffff - 1) + 0x7fffffff + 1;
		}

		private static double Scalbn(double y, int n)
		{
			return y * Math.Pow(2, n);
		}

		private static double Frexp(double value, out int exp)
		{
			// This splits value into m * 2^exp with m in [0.5, 1), and is valid only for positive
			// values. For 44100, log2 is about 15.43, so exp = 16 and m = 44100/65536.
			exp = (int)Math.Floor(Math.Log(value) / Math.Log(2)) + 1;
			return 1 - (Math.Pow(2, exp) - value) / Math.Pow(2, exp);
		}

		private static ulong XorTwoToThirtyOne(double x)
		{
			// This is the inverse of TwoToThirtyOne: a whole double in [0, 2^32) becomes the same
			// unsigned value.
			return (ulong)((long)(x - 2147483648.0) + 0x7fffffff + 1);
		}

		public static byte[] ToExtendedBytes(double value)
		{
			int sign;
			if (value < 0) {
				sign = 0x8000;
				value *= -1;
			} else {
				sign = 0;
			}

			int exp;
			ulong mantLo, mantHi;
			if (value == 0) {
				exp = 0;
				mantLo = 0;
				mantHi = 0;
			}
			else {
				var fMant = Frexp(value, out exp);
				// Comparisons with NaN are false, so a NaN mantissa also lands here.
				if ((exp > 16384) || !(fMant < 1)) {
					/* Infinity or NaN */
					exp = sign | 0x7fff;
					mantHi = 0;
					mantLo = 0;
				}
				else {
					// With the bias added, 44100 gets exp 16 + 16382 = 16398.
					exp += 16383 - 1;
					// A negative biased exponent cannot be stored, so the shortfall is folded into
					// the mantissa and the exponent is set to 0.
					if (exp < 0) {
						fMant = Scalbn(fMant, exp);
						exp = 0;
					}
					exp |= sign;
					// The top 32 fraction bits go to mantHi and the remainder, scaled again, goes
					// to mantLo. For 44100 this gives mantHi = 44100 * 65536 = 0xAC440000.
					fMant = Scalbn(fMant, 32);
					var fsMant = Math.Floor(fMant);
					mantHi = XorTwoToThirtyOne(fsMant);
					fMant = Scalbn(fMant - fsMant, 32);
					fsMant = Math.Floor(fMant);
					mantLo = XorTwoToThirtyOne(fsMant);
				}
			}

			var result = new byte[10];
			// The bytes are written most significant first.
			result[0] = (byte)((exp >> 8)  & 0xFF);
			result[1] = (byte)((exp >> 0)  & 0xFF);
			result[2] = (byte)((mantHi >> 24) & 0xFF);
			result[3] = (byte)((mantHi >> 16) & 0xFF);
			result[4] = (byte)((mantHi >> 8)  & 0xFF);
			result[5] = (byte)((mantHi >> 0)  & 0xFF);
			result[6] = (byte)((mantLo >> 24) & 0xFF);
			result[7] = (byte)((mantLo >> 16) & 0xFF);
			result[8] = (byte)((mantLo >> 8)  & 0xFF);
			result[9] = (byte)((mantLo >> 0)  & 0xFF);
			return result;
		}

		public static double FromExtendedBytes(byte[] bytes)
		{
			if (bytes.Length != 10) {
				throw new Exception("Incorrect length for IEEE extended.");
			}

			double f;
			var negative = ((bytes[0] & 0x80) == 0x80) ? -1 : 1;
			// The sign bit is masked off, leaving the biased exponent.
			var expBias = (((bytes[0] & 0x7f) << 8) | (bytes[1]));
			var high = (uint)(bytes[2] << 24) | (uint)(bytes[3] << 16) | (uint)(bytes[4] << 8) | (uint)(bytes[5]);
			var low  = (uint)(bytes[6] << 24) | (uint)(bytes[7] << 16) | (uint)(bytes[8] << 8) | (uint)(bytes[9]);

			if (expBias == 0 && high == 0 && low == 0) {
				f = 0;
			}
			else if (expBias == 0x7fff) {
				f = double.NaN;
			}
			else {
				// Decoding gives value = high * 2^(e-31) + low * 2^(e-63). For exponent 16398, e =
				// 15, so 0xAC440000 * 2^-16 = 44100.
				expBias -= 16383;
				var exp = expBias - 31;
				f  = Scalbn(TwoToThirtyOne(high), exp);
				exp -= 32;
				f += Scalbn(TwoToThirtyOne(low), exp);
			}

			return negative * f;
		}
	}
}
