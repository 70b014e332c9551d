/*
 * Encrypts a whole stream with AES-128 in ECB mode, under a key derived from a password. It
 * returns the ciphertext along with a random salt and an encrypted random verifier and verifier
 * hash, which let a reader check the password. The key comes from salted SHA-1 hashing repeated
 * 50000 times, one more hash with block number 0, and a final SHA-1 over a 64-byte buffer, of
 * which the first 16 bytes are taken.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Serialization
{
	internal static class StandardEncryption
	{
		private static byte[] H(byte[] b1, byte[] b2)
		{
			var sha1 = new SHA1Managed();
			byte[] temp = new byte[b1.Length + b2.Length];
			b1.CopyTo(temp, 0);
			b2.CopyTo(temp, b1.Length);
			return sha1.ComputeHash(temp);
		}

		public static byte[] EncryptToBytes(
			Stream inputStream, string password,
			out byte[] salt, out byte[] encryptedVerifier, out byte[] encryptedVerifierHash)
		{
			salt = Utils.GenerateRandomBytes(16);
			var passwordBytes = Encoding.Unicode.GetBytes(password);

			// The call is qualified because the local H hides the method name. The password is
			// hashed as UTF-16 little-endian bytes placed after the salt.
			var H = StandardEncryption.H(salt, passwordBytes);

			// Each round puts the iteration counter in front of the previous hash, as the 4 bytes
			// BitConverter gives in the machine's byte order.
			for (var i = 0; i < 50000; i++)
				H = StandardEncryption.H(BitConverter.GetBytes(i), H);

			H = StandardEncryption.H(H, BitConverter.GetBytes(0));

			var sha1 = new SHA1Managed();

			var buf = new byte[64];
			for (var i = 0; i < buf.Length; i++)
				buf[i] = 0x36;

			for (var i = 0; i < H.Length; i++)
				buf[i] ^= H[i];

			H = sha1.ComputeHash(buf);

			// SHA-1 yields 20 bytes, and only the first 16 are kept to match the 128-bit key size.
			var key = new byte[16];
			Array.Copy(H, key, 16);

			using (var mgr = new AesManaged())
			{
				mgr.Mode = CipherMode.ECB;
				mgr.KeySize = 128;
				mgr.Key = key;
				mgr.Padding = PaddingMode.None;
				var encryptor = mgr.CreateEncryptor();

				var verifier = Utils.GenerateRandomBytes(16);
				var verifierHash = sha1.ComputeHash(verifier);
				// Without padding, AES input must be a multiple of 16 bytes, so the 20-byte hash
				// is zero-extended to 32.
				var verifierHash32 = new byte[32];
				Array.Copy(verifierHash, verifierHash32, 20);

				encryptedVerifier = encryptor.TransformFinalBlock(verifier, 0, verifier.Length);
				encryptedVerifierHash = encryptor.TransformFinalBlock(verifierHash32, 0, verifierHash32.Length);

				using (var memStr = new MemoryStream())
				{
					using (var cryptoStr = new CryptoStream(memStr, encryptor, CryptoStreamMode.Write))
					{
						// The input must be seekable. It is read from the start whatever its
						// current position, and it is rewound again afterwards.
						inputStream.Seek(0, SeekOrigin.Begin);
						var binaryReader = new BinaryReader(inputStream);

						while (inputStream.Position < inputStream.Length)
							cryptoStr.WriteByte(binaryReader.ReadByte());

						inputStream.Seek(0, SeekOrigin.Begin);

						var blockSize = encryptor.InputBlockSize;

						// PaddingMode.None adds nothing, so zero bytes fill the data up to a whole
						// block. For example, 100 bytes with 16-byte blocks leave 4, so 12 zeros
						// follow.
						if (blockSize > 1)
						{
							var remains = (int)(inputStream.Length % blockSize);
							if (remains > 0)
							{
								var tail = new byte[blockSize - remains];
								cryptoStr.Write(tail, 0, blockSize - remains);
							}
						}

						return memStr.ToArray();
					}
				}
			}
		}
	}
}
