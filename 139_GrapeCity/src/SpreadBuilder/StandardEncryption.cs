/*
 * Encrypts a document stream with AES-128 in ECB mode, using a key derived from a password and a
 * random 16-byte salt through iterated SHA-1. Besides the ciphertext, it returns the salt, an
 * encrypted random verifier and an encrypted hash of that verifier. A reader uses these to derive
 * the same key and check the password before decrypting.
 */
using GrapeCity.SpreadBuilder;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace GrapeCity.SpreadBuilder
{
    static class StandardEncryption
    {
        /// <summary>
        /// Returns the SHA-1 hash of b1 followed by b2.
        /// </summary>
        private static Byte[] H(byte[] b1, byte[] b2)
        {
            SHA1Managed sha = new SHA1Managed();
            byte[] b_tmp = new byte[b1.Length + b2.Length];
            b1.CopyTo(b_tmp, 0);
            b2.CopyTo(b_tmp, b1.Length);
            return sha.ComputeHash(b_tmp);
        }
        
        /// <summary>
        /// Fills the buffer from the platform's cryptographic random number generator.
        /// </summary>
        public static byte[] GenerateRandomBytes(Int32 length)
        {
            byte[] result = new byte[length];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(result);
            }
            return result;
        }

        public static byte[] EncryptToBytes(Stream inputStream, string password, out byte[] salt, out byte[] encryptedVerifier, out byte[] encryptedVerifierHash)
        {
            // Rewinds so that the whole stream is encrypted no matter where the caller left it.
            inputStream.Seek(0, SeekOrigin.Begin);

            salt = GenerateRandomBytes(16);
            // Encoding.Unicode gives UTF-16 little-endian bytes, two per character.
            var password_byte = Encoding.Unicode.GetBytes(password);

            //Generate H
            var h = H(salt, password_byte);
            // Each of the 50,000 rounds hashes the 4-byte counter, in BitConverter's platform byte
            // order, followed by the previous hash.
            for (int i = 0; i < 50000; i++)
            {
                h = H(BitConverter.GetBytes(i), h);
            }
            // A block number of 0 is appended for the final hash.
            h = H(h, BitConverter.GetBytes(0));

            var sha = new SHA1Managed();

            //AES Encryption Key
            var x1 = new byte[64];
            // The 64-byte buffer is filled with 0x36, and its first 20 bytes are XORed with the
            // 20-byte hash. Its SHA-1 hash is then cut to 16 bytes to form the 128-bit AES key.
            for (int i = 0; i < x1.Length; i++)
            {
                x1[i] = 0x36;
            }

            for (int i = 0; i < h.Length; i++)
            {
                x1[i] ^= h[i];
            }

            h = sha.ComputeHash(x1.ToArray());

            var x3 = new byte[16];
            Array.Copy(h, x3, 16);

            //Encryption intialization
            using (AesManaged tmp = new AesManaged())
            {
                // With no padding, every input must be a whole number of 16-byte blocks, so the
                // verifier is 16 bytes and its hash is padded to 32.
                tmp.Mode = CipherMode.ECB;
                tmp.KeySize = 128;
                tmp.Key = x3;
                tmp.Padding = PaddingMode.None;
                var en = tmp.CreateEncryptor();

                //Encrypted Verifier
                var verifier = GenerateRandomBytes(16);
                var Verifierhash = sha.ComputeHash(verifier);
                // The 20-byte SHA-1 hash is followed by 12 zero bytes, which makes exactly two
                // blocks.
                var verifierhashfinal = new byte[32];
                Array.Copy(Verifierhash, verifierhashfinal, 20);
                encryptedVerifier = en.TransformFinalBlock(verifier, 0, verifier.Length);

                //Encrypted VerifierHash
                encryptedVerifierHash = en.TransformFinalBlock(verifierhashfinal, 0, verifierhashfinal.Length);

                //Encrypt document's bytes
                using (var ms = new MemoryStream())
                {
                    using (var encStream = new CryptoStream(ms, en, CryptoStreamMode.Write))
                    {
                        var br = new BinaryReader(inputStream);
                        // Copies the input one byte at a time from position 0 to the end.
                        while (inputStream.Position < inputStream.Length)
                        {
                            var data = br.ReadByte();
                            encStream.WriteByte(data);
                        }
                        // Leaves the caller's stream rewound after reading.
                        inputStream.Seek(0, SeekOrigin.Begin);

                        //Convert to encryption block size
                        var block_size = en.InputBlockSize;
                        if (block_size > 1)
                        {
                            // Pads with zeros up to a whole block. For example, 1000 bytes leaves
                            // 1000 % 16 = 8, so 8 zero bytes are added.
                            var remaining_bytes = inputStream.Length % block_size;
                            if (0 < remaining_bytes)
                            {
                                //Fill in the missing bytes
                                var fill_bytes = new byte[block_size - remaining_bytes];
                                encStream.Write(fill_bytes, 0, (int)(block_size - remaining_bytes));
                            }
                        }
                        // Returns the encrypted bytes gathered in ms.
                        return ms.ToArray();
                    }
                }
            }
        }
    }
}
