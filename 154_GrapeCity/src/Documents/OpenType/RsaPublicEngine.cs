/*
 * Performs the raw RSA public-key operation, the input raised to the exponent modulo the modulus,
 * over unsigned big-endian bytes. LoadKey must run before Encrypt.
 */
using System;
using System.Numerics;

namespace GrapeCity.Documents.OpenType
{
	internal class RsaPublicEngine
	{
		private BigInteger modulus;

		private BigInteger exponent;

		private int num;

		public RsaPublicEngine()
		{
		}

		public byte[] Encrypt(byte[] byteInput)
		{
			BigInteger value = BigIntegerConverter.FromBigEndianBytes(byteInput);
			BigInteger value2 = BigInteger.ModPow(value, exponent, modulus);
			byte[] buffer = this.ConvertToByteArray(value2, num);
			return buffer;
		}

		public void LoadKey(RsaKeyParameters rsaParameters)
		{
			exponent = BigIntegerConverter.FromBigEndianBytes(rsaParameters.Exponent);
			modulus = BigIntegerConverter.FromBigEndianBytes(rsaParameters.Modulus);
			// The key length is the modulus byte count as given, including any leading zero bytes,
			// and sets the width that Encrypt pads its output to.
			this.KeyByteLength = rsaParameters.Modulus.Length;
		}

		public int KeyByteLength
		{
			get
			{
				return num;
			}
			private set
			{
				num = value;
			}
		}

		//Convert an unsigned BigInteger to a byte array
		//left-padded with zeros to the key length
		private byte[] ConvertToByteArray(BigInteger bigIntnVal, int keyLength)
		{
			byte[] b = BigIntegerConverter.ToBigEndianBytes(bigIntnVal);
			// A result at least keyLength long is returned unpadded. Shorter ones are
			// right-aligned in a zeroed array, so 0x05 with keyLength 3 becomes 00 00 05.
			if (b.Length >= keyLength)
			{
				return b;
			}
			byte[] array = new byte[keyLength];
			Buffer.BlockCopy(b, 0, array, keyLength - b.Length, b.Length);
			// Clears the intermediate copy once it has been copied.
			Array.Clear(b, 0, b.Length);
			return array;
		}
	}
}
