/*
 * Checks an RSA signature with SHA-256 over the UTF-8 bytes of a string, against a public key
 * rebuilt from embedded Base64 on every call. Signatures arrive as Base64 that may lack '='
 * padding; FromBase64Padded restores it, mirroring ToBase64NoPadding.
 */
using System;
using System.Security.Cryptography;
using System.Text;

internal static class SignatureVerifier
{
  private static RSAParameters _KeyParams
  {
    get
    {
      RSAParameters result = new RSAParameters();
      result.Exponent = SignatureVerifier.FromBase64Padded("AQAB");
      result.Modulus = SignatureVerifier.FromBase64Padded("");
      return result;
    }
  }

  public static bool VerifySignature(string data, string signature)
  {
    using (RSACryptoServiceProvider cryptoServiceProvider = new RSACryptoServiceProvider())
    {
      cryptoServiceProvider.ImportParameters(SignatureVerifier._KeyParams);
      // VerifyData returns false rather than throwing when the signature does not match.
      return cryptoServiceProvider.VerifyData(Encoding.UTF8.GetBytes(data), "SHA256", SignatureVerifier.FromBase64Padded(signature));
    }
  }

  public static string ToBase64NoPadding(byte[] data)
  {
    return Convert.ToBase64String(data).TrimEnd('=');
  }

  public static byte[] FromBase64Padded(string text)
  {
    // Null or empty input yields an empty array instead of an exception.
    if (string.IsNullOrEmpty(text))
      return new byte[0];
    // Length 6 gives remainder 2, so two '=' are added. Length 5 gets three, which Convert still
    // rejects.
    if (text.Length % 4 != 0)
    {
      int padding = 4 - text.Length % 4;
      text += new string('=', padding);
    }
    return Convert.FromBase64String(text);
  }
}
