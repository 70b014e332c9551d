/*
 * Encrypts a string to Base64 text and back with a symmetric cipher chosen by CryptoMode. Both
 * directions share one fixed key and IV, so Decrypt reverses Encrypt only when it is given the
 * same mode.
 */
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using GrapeCity.QuaveRen.Data;


namespace GrapeCity.QuaveRen.Internal
{
	internal static class CryptoHelper
	{
		static readonly byte[] IV = new byte[16];
		static readonly byte[] Key = new byte[16];
        internal static string Encrypt(CryptoMode mode, string text)
        {
            using var msEncrypt = new MemoryStream();
            using var algorithm = CreateAlgorithm(mode);
            using var csEncrypt = new CryptoStream(msEncrypt, algorithm.CreateEncryptor(Key, IV), CryptoStreamMode.Write);
            // The writer must be disposed before ToArray so that the final padded block is flushed
            // through the crypto stream; reading the buffer earlier would lose the tail.
            using (var swEncrypt = new StreamWriter(csEncrypt))
            {
                swEncrypt.Write(text);
            }
            return System.Convert.ToBase64String(msEncrypt.ToArray());
        }

        internal static string Decrypt(CryptoMode mode, string text)
        {
            // Malformed Base64 throws FormatException here, before any decryption starts.
            using var msDecrypt = new MemoryStream(System.Convert.FromBase64String(text));
            using var algorithm = CreateAlgorithm(mode);
            using var csDecrypt = new CryptoStream(msDecrypt, algorithm.CreateDecryptor(Key, IV), CryptoStreamMode.Read);
            using var srDecrypt = new StreamReader(csDecrypt);
			return srDecrypt.ReadToEnd();
        }

        private static SymmetricAlgorithm CreateAlgorithm(CryptoMode mode)
        {
            switch (mode)
            {
                case CryptoMode.Rijndael:
                    return new RijndaelManaged();
                case CryptoMode.TripleDes:
                    return new TripleDESCryptoServiceProvider();
                default:
                    // Any mode other than the two handled ones fails fast.
                    throw new InvalidEnumArgumentException("Unknown crypto mode");
            }
        }
	}
}
