/*
 * Checks RSA signatures over UTF-8 text against an embedded public key, using SHA-256 with PKCS#1
 * v1.5 padding. It also converts between bytes and base64 that has its trailing '=' padding
 * removed.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal static class LicenseCrypto
	{
		/// <summary>
		/// A new parameter set is built from the embedded modulus and exponent on every access.
		/// </summary>
		private static RSAParameters PublicKey => new RSAParameters
		{
			Modulus = FromBase64("+US+f7+816LsJEa/Gd0daNSWKehDM7uF72OpCHfSECbjX9WlrrOxIq8kOgIVxkDfJeWmP6OwZw9Xn+VJa8Sxze7jKUopRH1awfK1p+RiQnOcmqUpi4GTUHK+6F9nSc/Y0T5H7pgDNSk8CkB/LwfaaCj0FmrEXns8fguG2l3VrCU="),
			Exponent = FromBase64("AQAB")
		};

		public static bool VerifySign(string data, string sign)
		{
			using (RSA rSA = RSA.Create())
			{
				rSA.ImportParameters(PublicKey);
				return rSA.VerifyData(Encoding.UTF8.GetBytes(data), FromBase64(sign), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
			}
		}

		public static string ToBase64(byte[] bytes)
		{
			// The padding stripped here is restored by FromBase64.
			return Convert.ToBase64String(bytes).TrimEnd('=');
		}

		public static byte[] FromBase64(string data)
		{
			if (string.IsNullOrEmpty(data))
			{
				return new byte[0];
			}
			// Example: a length of 6 leaves remainder 2, so two '=' are appended. A remainder of 1
			// cannot be repaired, and FromBase64String throws.
			if (data.Length % 4 != 0)
			{
				int num = 4 - data.Length % 4;
				data += new string('=', num);
			}
			return Convert.FromBase64String(data);
		}
	}
}
