/*
 * Checks RSA signatures made with SHA-256 over UTF-8 text against a public key built into the
 * class, and converts Base64 text that may lack its trailing '=' padding.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace GrapeCity.Common
{
    /// <summary>
    /// ライセンスキーの署名検証を行います。
    /// </summary>
    internal static class LicenseCrypto
    {
        /// <summary>
        /// A new parameter set is built from the stored modulus and exponent on every access.
        /// </summary>
        private static RSAParameters PublicKey => new RSAParameters
        {
            Modulus = DecodeBase64(""),
            Exponent = DecodeBase64("AQAB")
        };

        /// <summary>
        /// The signature may be given without padding, because DecodeBase64 restores it before
        /// verification.
        /// </summary>
        public static bool VerifySignature(string data, string signature)
        {
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.ImportParameters(PublicKey);
                return rsa.VerifyData(Encoding.UTF8.GetBytes(data), "SHA256", DecodeBase64(signature));
            }
        }

        public static string EncodeBase64(byte[] data)
        {
            // Strips the trailing '=' padding; DecodeBase64 adds it back.
            return Convert.ToBase64String(data).TrimEnd('=');
        }

        public static byte[] DecodeBase64(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new byte[0];
            }
            // Pads the length up to a multiple of four. For example, 6 characters get 4 - 6 % 4 =
            // 2 '=' signs. A length of 4k+1 gets three and still fails in FromBase64String.
            if (text.Length % 4 != 0)
            {
                var padding = 4 - text.Length % 4;
                text += new string('=', padding);
            }
            return Convert.FromBase64String(text);
        }
    }
}
