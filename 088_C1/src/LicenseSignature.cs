/*
 * Checks license signatures against an embedded RSA public key and converts between bytes and
 * unpadded Base64. VerifySignature hashes the UTF-8 bytes of the data with SHA-256 and checks a
 * PKCS#1 v1.5 signature supplied as unpadded Base64. Both helpers use the standard Base64 alphabet
 * with + and /: EncodeBase64Url only trims the trailing = padding, and DecodeBase64Url restores
 * it.
 */
using System;

/// <summary>
/// Provides helper methods for licensing.
/// </summary>
internal static class LicenseSignature
{
    /// <summary>
    /// Rebuilt from the encoded modulus and exponent on every access.
    /// </summary>
    private static System.Security.Cryptography.RSAParameters PublicKey
    {
        get
        {
            return new System.Security.Cryptography.RSAParameters()
            {
                // Base64 encoded Modulus & Exponent.
                Modulus = LicenseSignature.DecodeBase64Url("nmhuPw2KPN2w3Xw+R75ldAEbeLWS50Z+Qp+y4OevnXRhPVd0qn06Q1/P/hSrSRXxH0iQNGcMoFiZWHV8YpsQh+xlIEX3cgwIEHpZ92iKwJpKh03rRFg6dPMt5aDIeD5KvIC0/UbB8YGeKZFWpIgs4BkPaYwR4MPh3DSQy0XIn/WN0hJLApJIuVIfOEK22XxzpxtjhqxRNJyWzH1BKiu0WlmhznTejZtIRpIBCFOKjbfAUrFrKlI7hbkOBq1LLAJ8DDxml61H1OkHFguZrIByQ4zuUDUX0+wg6iMBhmVUveEtWIc9Qh22OfYxFUERF17jIs0V3eOUmUgEm0XjA9okDOW/DfiX1HiNbQAkRlSgasPX8BGPJTRz4bMHm2PQy5f7HWMEBH0CMTPIzzcW2AfRaBCVO5BaI+kj+LhzJM7A9U42z5fT18SJJ1tAxgeOySz/SSU83ho6ScwB/XsEa6utOCwoobZvDBREWeQqZ3L4Up9exgqSjiQ6BucieVFex"),
                Exponent = LicenseSignature.DecodeBase64Url("AQAB")
            };
        }
    }

    /// <summary>
    /// Returns true if the license key is valid.
    /// </summary>
    public static bool VerifySignature(string data, string signature)
    {
        // Check License Key
        using (var rsa = System.Security.Cryptography.RSA.Create())
        {
            rsa.ImportParameters(LicenseSignature.PublicKey);

            // Returns false for a non-matching signature, but a signature string that is not valid
            // Base64 throws FormatException instead.
            return rsa.VerifyData(System.Text.Encoding.UTF8.GetBytes(data), LicenseSignature.DecodeBase64Url(signature), System.Security.Cryptography.HashAlgorithmName.SHA256, System.Security.Cryptography.RSASignaturePadding.Pkcs1);
        }
    }

    public static string EncodeBase64Url(byte[] data)
    {
        return System.Convert.ToBase64String(data).TrimEnd('=');
    }

    public static byte[] DecodeBase64Url(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            // Null or empty text decodes to an empty array rather than raising an error.
            return Array.Empty<byte>();
        }

        // A 6-character text gets two = signs to reach 8. A length of 1 modulo 4 gets three, which
        // Convert.FromBase64String rejects.
        if (text.Length % 4 != 0)
        {
            var padLength = 4 - text.Length % 4;
            text += new string('=', padLength);
        }

        return Convert.FromBase64String(text);
    }
}
