using System;
using System.Security.Cryptography;
using System.Text;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// The RSA public key a licence key's signature is checked with (written from LicenseChecker's and
  /// LicenseChecker2's calls): modulus and exponent in base64, as LicenseChecker gives them; the check
  /// is an RSA PKCS#1 signature over the UTF-8 text with SHA-256, as the other licence checks in
  /// this code base do it. Only the public half is here, so no key can be signed with it.
  /// </summary>
  internal class RsaPublicKey
  {
    private readonly RSAParameters parameters;

    public RsaPublicKey(string modulus, string exponent)
    {
      parameters = new RSAParameters
      {
        Modulus = FromBase64(modulus),
        Exponent = FromBase64(exponent)
      };
    }

    /// <summary>
    /// Whether <paramref name="signature"/> (base64) is this key's signature of <paramref name="text"/>;
    /// a key without a signature is not signed.
    /// </summary>
    public bool Verify(string text, string signature)
    {
      if (string.IsNullOrEmpty(signature))
        return false;
      using (RSA rsa = RSA.Create())
      {
        rsa.ImportParameters(parameters);
        return rsa.VerifyData(Encoding.UTF8.GetBytes(text), FromBase64(signature), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
      }
    }

    /// <summary>
    /// Base64 with or without its '=' padding; an empty text gives no bytes.
    /// </summary>
    private static byte[] FromBase64(string text)
    {
      if (string.IsNullOrEmpty(text))
        return new byte[0];
      if (text.Length % 4 != 0)
        text += new string('=', 4 - text.Length % 4);
      return Convert.FromBase64String(text);
    }
  }
}
