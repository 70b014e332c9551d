/*
 * Verifies a PKCS #1 v1.5 RSA signature over a SHA-1 hash without the platform provider.
 * VerifySignature applies the public key to the signature, left-pads the result to the key length
 * and compares it byte for byte with the block from BuildDigestInfoBlock. That block is 0x00,
 * 0x01, a run of 0xFF, 0x00, then the DER DigestInfo naming SHA-1 and holding the hash. EncodeOid
 * and EncodeOidComponent produce the algorithm identifier inside that DigestInfo.
 */
using System;
using System.Globalization;

namespace GrapeCity.Documents.OpenType
{
	internal static class Pkcs1Padding
	{
		private static bool AreByteArraysEqual(byte[] a, byte[] b)
		{
			// Arrays of different lengths are unequal at once; otherwise the method returns false
			// at the first differing byte.
			bool result = a.Length == b.Length;
			if (result)
			{
				for (int i = 0; i < a.Length; i++)
				{
					if (a[i] != b[i])
					{
						return false;
					}
				}
			}
			return result;
		}
		//Zero-pad a byte array on the left to the specified length
		public static byte[] PadLeft(byte[] buffer, int length)
		{
			byte[] array = new byte[length];
			// The buffer must be no longer than length, or the destination offset goes negative
			// and BlockCopy throws.
			Buffer.BlockCopy(buffer, 0, array, array.Length - buffer.Length, buffer.Length);
			return array;
		}
		//Trim leading zeros
		public static byte[] TrimLeadingZeros(byte[] buffer)
		{
			// Trace: {0,0,5} stops at index 2, num ends at 2 and {5} comes back. An all-zero
			// {0,0,0} keeps its last byte and gives {0}. With no leading zero, the same array is
			// returned.
			int num = 0;
			byte[] array;
			int num2;
			do
			{
				array = buffer;
				num2 = num;
				num = num2 + 1;
			}
			while (array[num2] == 0 && num < buffer.Length);
			num--;
			if (num > 0)
			{
				byte[] result = new byte[buffer.Length - num];
				Buffer.BlockCopy(buffer, num, result, 0, result.Length);
				return result;
			}
			return buffer;
		}

		public static byte[] ApplyPublicKey(RsaPublicEngine rsaEngine, byte[] byteInput)
		{
			return rsaEngine.Encrypt(byteInput);
		}

		public static bool VerifySignature(RsaPublicEngine rsaEngine, byte[] hash, byte[] signature)
		{
			var d = rsaEngine.KeyByteLength;
			byte[] bT = TrimLeadingZeros(signature);
			byte[] i = ApplyPublicKey(rsaEngine, bT);
			byte[] i2 = PadLeft(i, d);
			// The expected block is rebuilt from the freshly computed hash. A result with a
			// different length or any differing byte fails.
			byte[] i3 = BuildDigestInfoBlock(hash, d);
			bool boolTemp = AreByteArraysEqual(i3, i2);
			return boolTemp;
		}

		public static byte[] BuildDigestInfoBlock(byte[] clearHash, int keyLength)
		{
			// This is the object identifier of SHA-1, which matches the hash from Sha1Digest.
			string text = "1.3.14.3.2.26";

			// The tags follow ASN.1: 48 (0x30) is SEQUENCE, 5 is NULL for the absent parameters,
			// and 4 is OCTET STRING for the hash.
			var algorithmIdSequence = new Asn1Element((byte)48);
			var oidAlgorithmID = new Asn1Element((byte)48);
			oidAlgorithmID.Add(new Asn1Element(EncodeOid(text)));
			oidAlgorithmID.Add(new Asn1Element((byte)5));
			algorithmIdSequence.Add(oidAlgorithmID);

			var oidClearHash = new Asn1Element((byte)4, clearHash);

			algorithmIdSequence.Add(oidClearHash);

			byte[] cls = algorithmIdSequence.Encode();

			// The fill length is keyLength minus the DigestInfo and three marker bytes, but never
			// below 8. For a 128-byte key and a 35-byte DigestInfo it is 90, giving 128 bytes in
			// all. A key too short for 8 fill bytes yields a longer block that cannot match.
			int num = Math.Max(8, keyLength - cls.Length - 3);

			byte[] to = new byte[num + cls.Length + 3];
			// Byte 0 stays 0, byte 1 is 1, bytes 2 to num+1 are 0xFF, and byte num+2 stays 0 as
			// the separator before the DigestInfo.
			to[1] = 1;
			for (int i = 2; i < num + 2; i++)
			{
				to[i] = byte.MaxValue;
			}
			Buffer.BlockCopy(cls, 0, to, num + 3, cls.Length);

			return to;
		}

		//Convert an object identifier string into an
		//encoded ASN.1 object
		private static byte[] EncodeOid(string str)
		{
			if (str == null)
			{
				throw new ArgumentNullException("str");
			}
			char[] separator =
			{
				'.'
			};
			string[] array = str.Split(separator);
			uint[] array2 = new uint[array.Length];
			for (int i = 0; i < array.Length; i++)
			{
				array2[i] = (uint)int.Parse(array[i], CultureInfo.InvariantCulture);
			}
			byte[] array3 = new byte[array2.Length * 5];
			int num = 0;
			// At least two arcs are needed because the first two are packed into one value.
			if (array2.Length < 2)
			{
				throw new Exception("Cryptography_InvalidOID");
			}
			// For 1.3 this is 1*40+3 = 43. The remaining arcs 14, 3, 2 and 26 are each below 128
			// and take one byte, so the content is 5 bytes and the result is 7.
			uint value = array2[0] * 40u + array2[1];
			byte[] array4 = EncodeOidComponent(value);
			Array.Copy(array4, 0, array3, num, array4.Length);
			num += array4.Length;
			for (int i = 2; i < array2.Length; i++)
			{
				array4 = EncodeOidComponent(array2[i]);
				Buffer.BlockCopy(array4, 0, array3, num, array4.Length);
				num += array4.Length;
			}
			// The content length must fit the one-byte short form of an ASN.1 length. 6 is the
			// OBJECT IDENTIFIER tag.
			if (num > 127)
			{
				throw new Exception("Cryptography_Config_EncodedOIDError");
			}
			array4 = new byte[num + 2];
			array4[0] = 6;
			array4[1] = (byte)num;
			Buffer.BlockCopy(array3, 0, array4, 2, num);
			return array4;
		}

		/// <summary>
		/// Writes the value in base 128, most significant group first, with the high bit set on
		/// every byte except the last: 200 becomes 0x81, 0x48.
		/// </summary>
		private static byte[] EncodeOidComponent(uint value)
		{
			byte[] array;
			if (value < 128)
			{
				array = new byte[1];
				array[0] = (byte)value;
				return array;
			}
			if (value < 16384)
			{
				array = new byte[2];
				array[0] = (byte)(value >> 7 | 128u);
				array[1] = (byte)(value & 127u);
				return array;
			}
			if (value < 2097152)
			{
				array = new byte[3];
				array[0] = (byte)(value >> 14 | 128u);
				array[1] = (byte)(value >> 7 | 128u);
				array[2] = (byte)(value & 127u);
				return array;
			}
			if (value < 268435456)
			{
				array = new byte[4];
				array[0] = (byte)(value >> 21 | 128u);
				array[1] = (byte)(value >> 14 | 128u);
				array[2] = (byte)(value >> 7 | 128u);
				array[3] = (byte)(value & 127u);
				return array;
			}
			array = new byte[5];
			array[0] = (byte)(value >> 28 | 128u);
			array[1] = (byte)(value >> 21 | 128u);
			array[2] = (byte)(value >> 14 | 128u);
			array[3] = (byte)(value >> 7 | 128u);
			array[4] = (byte)(value & 127u);
			return array;
		}
	}
}
