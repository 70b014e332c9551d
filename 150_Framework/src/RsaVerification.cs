/*
 * Checks an RSA signature with SHA-256 over the UTF-8 bytes of a string, using a public key built
 * into the class. It also has helpers that strip and restore Base64 padding.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

internal static class RsaVerification
{
	private static RSAParameters PublicKey
	{
		get
		{
			return new RSAParameters
			{
				Modulus = RsaVerification.FromBase64Url(""),
				Exponent = RsaVerification.FromBase64Url("AQAB")
			};
		}
	}

	public static bool VerifySignature(string data, string signature)
	{
		bool text;
		using (RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider())
		{
			rSACryptoServiceProvider.ImportParameters(RsaVerification.PublicKey);
			// VerifyData hashes the bytes with SHA-256 and compares the result with the signature,
			// returning false on a mismatch.
			text = rSACryptoServiceProvider.VerifyData(Encoding.UTF8.GetBytes(data), "SHA256", RsaVerification.FromBase64Url(signature));
		}
		return text;
	}

	public static string ToBase64Url(byte[] data)
	{
		return Convert.ToBase64String(data).TrimEnd(new char[] { '=' });
	}

	public static byte[] FromBase64Url(string text)
	{
		byte[] numArray;
		if (!string.IsNullOrEmpty(text))
		{
			// Restores the padding that ToBase64Url trims; for example, a length of 6 gets two '='
			// to reach 8.
			if (text.Length % 4 != 0)
			{
				text = string.Concat(text, new string('=', 4 - text.Length % 4));
			}
			numArray = Convert.FromBase64String(text);
		}
		else
		{
			// Null or empty input gives an empty array instead of reaching Convert.
			numArray = new byte[0];
		}
		return numArray;
	}
}
