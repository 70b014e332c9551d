/*
 * Encrypts and decrypts strings with the symmetric cipher chosen by CryptoMode, using one fixed
 * key and IV for both directions, and carries ciphertext as Base64 text.
 */
using GrapeCity.QuaveRen.Data;
using System;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;

static class CryptoHelper
{
	static readonly byte[] IV = new byte[] {0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15};
	static readonly byte[] Key = new byte[] {0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15};

	internal static string Encrypt(CryptoMode mode, string text)
	{
		using (var ms = new MemoryStream()) {
			using (var algorithm = CreateAlgorithm(mode)) {
				using (var cs = new CryptoStream(ms, algorithm.CreateEncryptor(Key, IV), CryptoStreamMode.Write)) {
					using (var sw = new StreamWriter(cs)) {
						sw.Write(text);
					}
					// The writer's dispose has already closed the CryptoStream, which writes the
					// final padded block; ToArray still works on a closed MemoryStream.
					return Convert.ToBase64String(ms.ToArray());
				}
			}
		}
	}

	internal static string Decrypt(CryptoMode mode, string text)
	{
		// Input must be Base64 produced by Encrypt with the same mode; anything else fails here or
		// while decrypting.
		using (var ms = new MemoryStream(Convert.FromBase64String(text))) {
			using (var algorithm = CreateAlgorithm(mode)) {
				using (var cs = new CryptoStream(ms, algorithm.CreateDecryptor(Key, IV), CryptoStreamMode.Read)) {
					using (var sr = new StreamReader(cs)) {
						return sr.ReadToEnd();
					}
				}
			}
		}
	}

	static SymmetricAlgorithm CreateAlgorithm(CryptoMode mode)
	{
		switch (mode) {
			case CryptoMode.Rijndael:
				return new RijndaelManaged();
			case CryptoMode.TripleDes:
				return new TripleDESCryptoServiceProvider();
			default:
				// Any value other than the two enum members ends here with an exception.
				throw new InvalidEnumArgumentException("Unknown crypto mode");
		}
	}
}

namespace GrapeCity.QuaveRen.Data
{
	enum CryptoMode
	{
		Rijndael = 0,
		TripleDes = 1
	}
}
