/*
 * Verifies RSA signatures over UTF-8 text with a public key embedded as constants, and converts
 * between bytes and Base64 written without trailing '=' padding. VerifySign rebuilds the key
 * parameters, imports them into a new RSA instance and checks a SHA-256 PKCS#1 v1.5 signature.
 * FromBase64 restores the padding that ToBase64 strips, so both accept the unpadded form.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace GrapeCity.Common
{
    internal static class Crypto
    {
        private static RSAParameters PublicKey
        {
            get
            {
                var param = new RSAParameters()
                {
                    Modulus = FromBase64("+US+f7+816LsJEa/Gd0daNSWKehDM7uF72OpCHfSECb"
                                         + "jX9WlrrOxIq8kOgIVxkDfJeWmP6OwZw9Xn+VJa8Sxze7jKUopRH1awfK1p+RiQnOcmqUpi"
                                         + "4GTUHK+6F9nSc/Y0T5H7pgDNSk8CkB/LwfaaCj0FmrEXns8fguG2l3VrCU="),
                    Exponent = FromBase64("AQAB")
                };

                return param;
            }
        }

        public static bool VerifySign(string data, string sign)
        {
            using (var rsa = RSA.Create())
            {
                rsa.ImportParameters(PublicKey);
                return rsa.VerifyData(
                    Encoding.UTF8.GetBytes(data),
                    FromBase64(sign),
                    HashAlgorithmName.SHA256,
                    RSASignaturePadding.Pkcs1);
            }
        }

        public static string ToBase64(byte[] bytes)
        {
            return Convert.ToBase64String(bytes).TrimEnd('=');
        }

        public static byte[] FromBase64(string data)
        {
            if (string.IsNullOrEmpty(data))
                return new byte[0];

            // Pads the text to a multiple of four. For example, 22 characters get 4 - 22 % 4 = 2
            // '=' signs.
            if ((data.Length % 4) != 0)
            {
                var trim = (4 - (data.Length % 4));
                data += new string('=', trim);
            }

            return Convert.FromBase64String(data);
        }
    }
}
