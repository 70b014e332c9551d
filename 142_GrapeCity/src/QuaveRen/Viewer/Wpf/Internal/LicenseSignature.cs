/*
 * Checks RSA signatures against a built-in public key and converts Base64 in a form that drops and
 * then restores the trailing '=' padding. ToBase64 and FromBase64 are a pair: text without padding
 * from one is accepted by the other.
 */
namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    internal static class LicenseSignature
    {
        /// <summary>
        /// A new parameter set is built on every access, so the key is decoded each time a
        /// signature is verified.
        /// </summary>
        private static RSAParameters PublicKey => new RSAParameters
        {
            Modulus = FromBase64("+US+f7+816LsJEa/Gd0daNSWKehDM7uF72OpCHfSECbjX9WlrrOxIq8kOgIVxkDfJeWmP6OwZw9Xn+VJa8Sxze7jKUopRH1awfK1p+RiQnOcmqUpi4GTUHK+6F9nSc/Y0T5H7pgDNSk8CkB/LwfaaCj0FmrEXns8fguG2l3VrCU="),
            Exponent = FromBase64("AQAB")
        };

        public static bool VerifySign(string data, string sign)
        {
            using (var rsa = RSA.Create())
            {
                rsa.ImportParameters(PublicKey);
                // The data is hashed as UTF-8 with SHA-256 and checked with PKCS#1 v1.5 padding. A
                // sign that is not valid Base64 throws from FromBase64 instead of returning false.
                return rsa.VerifyData(Encoding.UTF8.GetBytes(data), FromBase64(sign), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            }
        }

        // compatible Base64 sure it ignores the '=' suffix.
        public static string ToBase64(byte[] bytes)
        {
            return Convert.ToBase64String(bytes).TrimEnd('=');
        }

        public static byte[] FromBase64(string data)
        {
            if (string.IsNullOrEmpty(data))
                return new byte[0];

            // Padding is restored to a multiple of four: a length of 10 gives mod 2, so "==" is
            // appended to make 12. A remainder of 1 stays invalid and Convert throws.
            int mod = data.Length % 4;
            if (mod != 0)
            {
                var missedCount = 4 - data.Length % 4;
                data += new string('=', missedCount);
            }

            return Convert.FromBase64String(data);
        }
    }
}
