/*
 * Turns a header-prefixed input stream into a readable MemoryStream positioned at zero. The input
 * starts with two flags and a length-prefixed header that is XOR-masked with a 4-byte key. The
 * header supplies the AES IV and key. The rest of the input is then either AES-decrypted and
 * optionally inflated afterwards, only inflated through InflateHelper, or copied unchanged.
 */
using System;
using System.IO;
using System.Security.Cryptography;

#pragma warning disable
namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal class AesDecryptor
    {
       
        /// <summary>
        ///  Metodo para descriptar los datos en caso de que los stream esten protegidos y devolver un
        /// stream desprotegido
        /// </summary>
        /// <param name="input">stream que se quiere desencriptar</param>
        /// <returns>stream desencriptado</returns>
        public static System.IO.MemoryStream DecryptStream(System.IO.Stream input)
        {
            BinaryReader binaryReader = new BinaryReader(input);
            Aes aes = Aes.Create();

            // The first flag selects AES decryption of the body and the second selects inflation;
            // with both set, the plaintext is inflated after decryption.
            bool flag = binaryReader.ReadBoolean();
            bool flag2 = binaryReader.ReadBoolean();
            int num = (int)binaryReader.ReadUInt16();
            byte[] array = new byte[num];
            binaryReader.Read(array, 0, num);
            byte[] array2 = new byte[4];
            binaryReader.Read(array2, 0, 4);
            // Unmasks the header in place: each byte is XORed with the mask byte at its index
            // modulo 4, so header byte 5 uses mask byte 1.
            for (int i = 0; i < num; i++)
            {
                array[i] ^= array2[i % 4];
            }
            BinaryReader binaryReader2 = new BinaryReader(new MemoryStream(array, false));
            // The header's leading string and boolean are read only to skip them; the IV and the
            // key each follow a one-byte length.
            binaryReader2.ReadString();
            binaryReader2.ReadBoolean();
            int count = (int)binaryReader2.ReadByte();
            byte[] array3 = new byte[count];
            binaryReader2.Read(array3, 0, count);
            // Aes throws CryptographicException for an IV that is not its 16-byte block size, or a
            // key that is not 16, 24 or 32 bytes.
            aes.IV = array3;
            int count2 = (int)binaryReader2.ReadByte();
            byte[] key = new byte[count2];
            binaryReader2.Read(key, 0, count2);
            aes.Key = key;
            MemoryStream stream = new MemoryStream();
            if (flag)
            {
                // The cipher text is read from input starting where the header ended; disposing
                // this CryptoStream also closes input.
                CryptoStream cryptoStream = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read);
                try
                {
                    AesDecryptor.CopyRaw(cryptoStream, stream);
                }
                finally
                {
                    if (cryptoStream != null)
                    {
                        ((IDisposable)cryptoStream).Dispose();
                    }
                }
                if (flag2)
                {
                    stream.Position = 0L;
                    MemoryStream memoryStream = new MemoryStream();
                    InflateHelper.CopyStream(stream, memoryStream);
                    stream = memoryStream;
                }
            }
            else if (flag2)
            {
                InflateHelper.CopyStream(input, stream);
            }
            else
            {
                AesDecryptor.CopyRaw(input, stream);
            }
            // Rewinds so the caller reads from the first output byte.
            stream.Position = 0L;
            return stream;
        }

        /// <summary>
        /// Copies in 4096-byte chunks until Read returns zero.
        /// </summary>
        private static void CopyRaw(Stream a, Stream b)
        {
            byte[] array = new byte[4096];
            for (; ; )
            {
                int num = a.Read(array, 0, array.Length);
                if (num <= 0)
                {
                    break;
                }
                b.Write(array, 0, num);
            }
        }
    }
}
#pragma warning restore
