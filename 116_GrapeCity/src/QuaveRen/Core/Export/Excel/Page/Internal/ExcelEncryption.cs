/*
 * Encrypts the whole content of a seekable stream with AES-128 in ECB mode, using a key derived
 * from a password. It returns the ciphertext and hands back three values through out parameters:
 * the random salt, an encrypted random verifier, and that verifier's encrypted SHA-1 hash. The key
 * starts as a salted SHA-1 of the UTF-16 password and is rehashed 50,000 times with the iteration
 * counter prepended. It is hashed once more with a zero block index, then XORed into a 64-byte
 * buffer of 0x36 and hashed again, and the first 16 bytes are kept. One encryptor instance is used
 * for the verifier, its hash and the stream body.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal static class ExcelEncryption
    {
        /// <summary>
        /// Builds one buffer holding first followed by second and returns its 20-byte SHA-1. For
        /// example, a 16-byte salt and a 6-byte password give a 22-byte buffer.
        /// </summary>
        private static byte[] ComputeHash(byte[] first, byte[] second)
        {
            SHA1Managed sha1 = new SHA1Managed();
            byte[] buffer = new byte[first.Length + second.Length];
            first.CopyTo(buffer, 0);
            second.CopyTo(buffer, first.Length);
            return sha1.ComputeHash(buffer);
        }

        /// <summary>
        /// The input must support Seek and Length, because it is read from position 0 and rewound
        /// afterwards. With PaddingMode.None the output length is the input length rounded up to a
        /// multiple of the 16-byte block by appended zero bytes.
        /// </summary>
        public static byte[] EncryptToBytes(Stream inputStream, string password, out byte[] salt, out byte[] encryptedVerifier, out byte[] encryptedVerifierHash)
        {
            salt = OpenXmlUtils.GenerateRandomBytes(16);
            // Encoding.Unicode is UTF-16 little-endian, two bytes per character, so "abc" becomes
            // 6 bytes.
            byte[] passwordBytes = Encoding.Unicode.GetBytes(password);
            byte[] hash = ComputeHash(salt, passwordBytes);
            for (int iteration = 0; iteration < 50000; iteration++)
            {
                // BitConverter.GetBytes(int) gives four bytes in machine byte order, placed before
                // the previous 20-byte hash.
                hash = ComputeHash(BitConverter.GetBytes(iteration), hash);
            }

            hash = ComputeHash(hash, BitConverter.GetBytes(0));

            var sha1 = new SHA1Managed();
            // Only the first 20 bytes are XORed with the hash below; the other 44 stay 0x36.
            byte[] keyBuffer = new byte[0x40];
            for (int index = 0; index < keyBuffer.Length; index++)
            {
                keyBuffer[index] = 0x36;
            }

            for (int index = 0; index < hash.Length; index++)
            {
                keyBuffer[index] ^= hash[index];
            }

            hash = sha1.ComputeHash(keyBuffer);
            byte[] key = new byte[16];
            Array.Copy(hash, key, 16);

            using (AesManaged aes = new AesManaged())
            {
                aes.Mode = CipherMode.ECB;
                aes.KeySize = 128;
                aes.Key = key;
                aes.Padding = PaddingMode.None;
                ICryptoTransform encryptor = aes.CreateEncryptor();

                // The 20-byte SHA-1 of the verifier is zero-padded to 32 bytes so it fills exactly
                // two AES blocks, as PaddingMode.None requires whole blocks.
                byte[] verifier = OpenXmlUtils.GenerateRandomBytes(16);
                byte[] verifierHash = sha1.ComputeHash(verifier);
                byte[] paddedVerifierHash = new byte[32];
                Array.Copy(verifierHash, paddedVerifierHash, 20);

                encryptedVerifier = encryptor.TransformFinalBlock(verifier, 0, verifier.Length);
                encryptedVerifierHash = encryptor.TransformFinalBlock(paddedVerifierHash, 0, paddedVerifierHash.Length);

                using (MemoryStream outputStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(outputStream, encryptor, CryptoStreamMode.Write))
                    {
                        inputStream.Seek(0, SeekOrigin.Begin);
                        BinaryReader reader = new BinaryReader(inputStream);
                        while (inputStream.Position < inputStream.Length)
                        {
                            // Copies one byte at a time until Position reaches Length.
                            cryptoStream.WriteByte(reader.ReadByte());
                        }
                        inputStream.Seek(0, SeekOrigin.Begin);
                        int blockSize = encryptor.InputBlockSize;
                        if (blockSize > 1)
                        {
                            // For a 1000-byte input the remainder is 1000 % 16 = 8, so 8 zero
                            // bytes are written and 1008 bytes reach the cipher.
                            int remainder = (int)(inputStream.Length % blockSize);
                            if (remainder > 0)
                            {
                                byte[] padding = new byte[blockSize - remainder];
                                cryptoStream.Write(padding, 0, blockSize - remainder);
                            }
                        }

                        return outputStream.ToArray();
                    }
                }
            }
        }
    }
}
