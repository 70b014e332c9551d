/*
 * Encrypts a workbook stream with an AES-128 key derived from a password, and produces the salt
 * and verifier values that go with the ciphertext. EncryptToBytes derives the key from a random
 * salt and the password by iterated SHA-1 hashing through H. It then encrypts a random verifier
 * and its hash with that key, and finally encrypts the whole input stream, zero-padded to the
 * cipher's block size. The input stream must support Seek and Length. The returned array holds
 * only the ciphertext; salt and verifier values come back through out parameters.
 */
namespace GrapeCity.SpreadBuilder
{
  using System;
  using System.IO;
  using System.Security.Cryptography;
  using System.Text;

  internal static class StandardEncryption
  {
    /// <summary>
    /// SHA-1 of b1 followed by b2, giving a 20-byte digest.
    /// </summary>
    private static byte[] H(byte[] b1, byte[] b2)
    {
        var sha = new SHA1Managed();
        var result = new byte[b1.Length + b2.Length];
        b1.CopyTo(result, 0);
        b2.CopyTo(result, b1.Length);

        return sha.ComputeHash(result);
    }

    /// <summary>
    /// Fills length bytes from the cryptographic random number generator.
    /// </summary>
    public static byte[] GenerateRandomBytes(int length)
    {
        var bytes = new byte[length];
        using (var random = new RNGCryptoServiceProvider())
            random.GetBytes(bytes);
        return bytes;
    }

    public static byte[] EncryptToBytes(Stream inputStream, string password, out byte[] salt, out byte[] encryptedVerifier, out byte[] encryptedVerifierHash)
    {
        #region generate keys

        // https://go.microsoft.com/fwlink/?LinkID=310005 #2.3.5.2
        salt = GenerateRandomBytes(16);
        // The password is taken as UTF-16 little-endian bytes and hashed after the 16-byte salt.
        var pwd = Encoding.Unicode.GetBytes(password);
        var hash = H(salt, pwd);
        // Each of the 50000 rounds hashes the 4-byte loop counter ahead of the previous hash. A
        // final hash then appends the 4-byte encoding of 0.
        for (var i = 0; i < 50000; i++)
        {
            hash = H(BitConverter.GetBytes(i), hash);
        }
        hash = H(hash, BitConverter.GetBytes(0));

        var sha1 = new SHA1Managed();
        var buff = new byte[64];
        for (var i = 0; i < buff.Length; i++)
            buff[i] = 0x36;

        // https://go.microsoft.com/fwlink/?LinkID=310006 #3.7.2
        for (var i = 0; i < hash.Length; i++)
            buff[i] ^= hash[i];
        hash = sha1.ComputeHash(buff);
        var key = new byte[16];
        Array.Copy(hash, key, 16);

        #endregion generate keys

        using (var aes = new AesManaged())
        {
            // ECB with no padding encrypts each 16-byte block on its own and accepts only input
            // that is a whole number of blocks.
            aes.Mode = CipherMode.ECB;
            aes.KeySize = 128;
            aes.Key = key;
            aes.Padding = PaddingMode.None;
            var encrypt = aes.CreateEncryptor();

            #region encrypt password
            // https://go.microsoft.com/fwlink/?LinkID=310006 #2.3.7.1
            //vData - random value
            var vData = GenerateRandomBytes(16);
            var vDataHash = sha1.ComputeHash(vData);
            // The 20-byte SHA-1 digest is zero-filled to 32 bytes so that it forms two whole AES
            // blocks.
            var dataHashBuff = new byte[32];
            Array.Copy(vDataHash, dataHashBuff, 20);

            encryptedVerifier = encrypt.TransformFinalBlock(vData, 0, vData.Length);
            encryptedVerifierHash = encrypt.TransformFinalBlock(dataHashBuff, 0, dataHashBuff.Length);
            #endregion encrypt password

            using (var cryptoStream = new MemoryStream())
            {
                using (var cs = new CryptoStream(cryptoStream, encrypt, CryptoStreamMode.Write))
                {
                    // write excel-file as input to cryptostream, which automatically encrypts during writing.
                    inputStream.Seek(0, SeekOrigin.Begin);
                    var reader = new BinaryReader(inputStream);
                    while (inputStream.Position < inputStream.Length)
                    {
                        cs.WriteByte(reader.ReadByte());
                    }

                    // https://go.microsoft.com/fwlink/?LinkID=310006 #2.3.6.2
                    inputStream.Seek(0, SeekOrigin.Begin);
                    // The length is rounded up with zero bytes. For example, a 1000-byte input
                    // leaves 1000 % 16 = 8, so 8 zeros are written and the output is 1008 bytes.
                    // Without this step, the final partial block could not be encrypted under
                    // PaddingMode.None.
                    var blockSize = encrypt.InputBlockSize;
                    if (blockSize > 1)
                    {
                        var mod = (int)(inputStream.Length % blockSize);
                        if (mod > 0)
                        {
                            var modData = new byte[blockSize - mod];
                            cs.Write(modData, 0, blockSize - mod);
                        }
                    }
                }
                // ToArray runs after the CryptoStream has been disposed, so the final block has
                // already been flushed into the memory stream.
                return cryptoStream.ToArray();
            }
        }
    }
  }
}
