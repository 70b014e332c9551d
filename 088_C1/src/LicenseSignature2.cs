/*
 * Checks that a text carries an RSA signature made with the private key matching the embedded
 * public key, using SHA-256 and PKCS#1 v1.5 padding, and converts Base64 with its trailing '='
 * padding dropped on encoding and restored on decoding.
 */
using System;
using System.Security.Cryptography;
using System.Text;

#region LicenseSignature2

static class LicenseSignature2
{
    const string RsaModulus =
        "";

    const string RsaExponent = "AQAB";

    static RSAParameters KeyParams
    {
        get
        {
            return new RSAParameters()
            {
                Modulus = DecodeBase64(RsaModulus),
                Exponent = DecodeBase64(RsaExponent)
            };
        }
    }

    public static bool VerifySignature(string dataText, string signature)
    {
        using (var rsa = RSA.Create())
        {
            rsa.ImportParameters(KeyParams);
            return rsa.VerifyData(
                Encoding.UTF8.GetBytes(dataText), DecodeBase64(signature),
                HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }
    }

    public static string EncodeBase64(byte[] data)
    {
        return Convert.ToBase64String(data).TrimEnd('=');
    }

    /// <summary>
    /// Restores the padding: a 6-character text gets two '=' to reach 8, while a length of 4n+1
    /// still fails in FromBase64String. Null or empty input gives an empty array.
    /// </summary>
    public static byte[] DecodeBase64(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return Array.Empty<byte>();
        }
        if ((text.Length % 4) != 0)
        {
            int length = 4 - (text.Length % 4);
            text += new string('=', length);
        }
        return Convert.FromBase64String(text);
    }
}

#endregion
