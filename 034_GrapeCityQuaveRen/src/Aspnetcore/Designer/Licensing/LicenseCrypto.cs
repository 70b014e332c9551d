/*
 * Verifies RSA signatures against a public key embedded in the code, and converts Base64 text
 * whose trailing '=' padding may be missing.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
	using Encoding = System.Text.Encoding;

	internal static class LicenseCrypto
	{
		private static RSAParameters PublicKey
		{
			get
			{
				// A new parameter set is built from the embedded Base64 modulus and exponent on
				// each access.
				return new RSAParameters()
				{
					Modulus = FromBase64("+US+f7+816LsJEa/Gd0daNSWKehDM7uF72OpCHfSECbjX9WlrrOxIq8kOgIVxkDfJeWmP6OwZw9Xn+VJa8Sxze7jKUopRH1awfK1p+RiQnOcmqUpi4GTUHK+6F9nSc/Y0T5H7pgDNSk8CkB/LwfaaCj0FmrEXns8fguG2l3VrCU="),
					Exponent = FromBase64("AQAB")
				};
			}
		}

		public static bool VerifySign(string data, string sign)
		{
			using (var rsa = RSA.Create())
			{
				rsa.ImportParameters(PublicKey);
				// The signature covers the UTF-8 bytes of data, hashed with SHA-256 and padded
				// with PKCS#1 v1.5; a mismatch yields false.
				return rsa.VerifyData(
					Encoding.UTF8.GetBytes(data),
					FromBase64(sign),
					HashAlgorithmName.SHA256,
					RSASignaturePadding.Pkcs1);
			}
		}

		public static string ToBase64(byte[] bytes)
		{
			// Padding is stripped; FromBase64 restores it.
			return Convert.ToBase64String(bytes).TrimEnd('=');
		}

		public static byte[] FromBase64(string data)
		{
			if (string.IsNullOrEmpty(data))
			{
				return new byte[0];
			}

			// For example, a 6-character string gives a remainder of 2, so two '=' are appended,
			// while a 4-character string is decoded as is.
			var mod = data.Length % 4;
			if (mod != 0)
			{
				var num = 4 - (data.Length % 4);
				data += new string('=', num);
			}

			return Convert.FromBase64String(data);
		}
	}
}
