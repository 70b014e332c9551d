/*
 * Turns strings into Base64 DES ciphertext and back using one key and IV held in static fields, so
 * PcsSmsDecrypt can only reverse what PcsSmsEncrypt produced with the same two fields. Both
 * methods push bytes through a CryptoStream that writes into a MemoryStream, and read the buffer
 * only after the final block has been flushed. Null or empty input returns an empty string in
 * either direction.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Valtatia.PcsServicePlugins.PosXeroSalesUpload.Internal
{
	internal static class Crypto
	{
		/// <summary>
		/// Both methods use this key and the IV below, so changing either one leaves earlier
		/// ciphertext undecryptable.
		/// </summary>
		private static readonly byte[] __key = Encoding.ASCII.GetBytes("CHANGEME");
		private static readonly byte[] __iv = Encoding.ASCII.GetBytes("IV8CHARS");

		public static string PcsSmsEncrypt(string plaintext)
		{
			if (string.IsNullOrEmpty(plaintext))
			{
				return string.Empty;
			}

			byte[] plaintextBytes = Encoding.UTF8.GetBytes(plaintext);

			using (DESCryptoServiceProvider provider = new DESCryptoServiceProvider() { Key = __key, IV = __iv })
			using (ICryptoTransform encryptor = provider.CreateEncryptor(provider.Key, provider.IV))
			using (MemoryStream memoryStream = new MemoryStream())
			{
				using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
				{
					cryptoStream.Write(plaintextBytes, 0, plaintextBytes.Length);
					// Flushing writes the padded last block; reading the MemoryStream before this
					// would lose the tail of the ciphertext.
					cryptoStream.FlushFinalBlock();
				}

				byte[] resultBytes = memoryStream.ToArray();

				return Convert.ToBase64String(resultBytes);
			}
		}


		public static string PcsSmsDecrypt(string ciphertext)
		{
			if (string.IsNullOrEmpty(ciphertext))
			{
				return string.Empty;
			}

			// Throws FormatException when the text is not valid Base64.
			byte[] cipherBytes = Convert.FromBase64String(ciphertext);

			using (DESCryptoServiceProvider provider = new DESCryptoServiceProvider() { Key = __key, IV = __iv })
			using (ICryptoTransform decryptor = provider.CreateDecryptor(provider.Key, provider.IV))
			using (MemoryStream memoryStream = new MemoryStream())
			{
				using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Write))
				{
					cryptoStream.Write(cipherBytes, 0, cipherBytes.Length);
					// Bad padding from corrupt data or a different key shows up here as a
					// CryptographicException.
					cryptoStream.FlushFinalBlock();
				}

				byte[] resultBytes = memoryStream.ToArray();

				return Encoding.UTF8.GetString(resultBytes);
			}
		}
	}
}
