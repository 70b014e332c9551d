/*
 * Verifies RSA signatures against one embedded public key and converts between byte arrays and
 * Base64 text without trailing '=' padding. VerifySign hashes the UTF-8 bytes of the data with
 * SHA-256 and checks them with PKCS#1 v1.5 padding. FromBase64 restores the padding first, so it
 * accepts both padded and unpadded input.
 */
namespace GrapeCity.Common;

using System;
using System.Security.Cryptography;
using System.Text;

internal static class Crypto {
    private static SHA256 sha256 = SHA256.Create();

    // Public Key

    private static RSAParameters publicKey = new RSAParameters {
        Modulus
            = FromBase64("+US+f7+816LsJEa/Gd0daNSWKehDM7uF72OpCHfSECbjX9WlrrOxIq8kOgIVxkDfJeWmP6OwZw9Xn+VJa8Sxze7jKUopRH1awfK1p+RiQnOcmqUpi4GTUHK+6F9nSc/Y0T5H7pgDNSk8CkB/LwfaaCj0FmrEXns8fguG2l3VrCU="),
        Exponent
            = FromBase64("AQAB"),
    };

    public static bool VerifySign(string data, string sign) {
        using RSA rsa = RSA.Create();
        rsa.ImportParameters(publicKey);

        return rsa.VerifyData(Encoding.UTF8.GetBytes(data), FromBase64(sign), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
    }

    public static string ToBase64(byte[] bytes) {
        // Strips the '=' padding; FromBase64 adds it back, so the two round-trip.
        return Convert.ToBase64String(bytes).TrimEnd('=');
    }

    public static byte[] FromBase64(string data) {
        if (string.IsNullOrEmpty(data)) {
            return Array.Empty<byte>();
        }

        if (data.Length % 4 != 0) {
            // Example: a 6-character input gives 6 % 4 = 2, so two '=' are appended to reach 8
            // characters.
            int padding = 4 - data.Length % 4;
            data += new string('=', padding);
        }

        return Convert.FromBase64String(data);
    }

}
