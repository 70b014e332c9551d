/*
 * Checks that a text carries a valid RSA signature over its SHA-1 hash. It tries the platform RSA
 * provider first and falls back to a managed path built from Sha1Digest, Pkcs1Padding and
 * RsaPublicEngine. A static mode shared by all instances records which path to use: 0 untried, 1
 * platform, 2 managed. A failed key import in any constructor also sets it to 2.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace GrapeCity.Documents.OpenType
{
	internal class LicenseVerifier
	{
		private readonly RSACryptoServiceProvider rsa;
		private static int verificationMode;
		private readonly RsaPublicEngine rsaEngine = new RsaPublicEngine();
		public LicenseVerifier(string base64Key, string base64Exponent)
		{
			var mod = Convert.FromBase64String(base64Key);
			// Both key parts are Base64 big-endian bytes, and a null exponent falls back to a
			// fixed default.
			var exp = Convert.FromBase64String(base64Exponent ?? "AQAB");
			try
			{
				rsa = new RSACryptoServiceProvider();
				rsa.ImportParameters(new RSAParameters()
				{
					Modulus = mod,
					Exponent = exp
				});
			}
			catch (Exception)
			{
				Volatile.Write(ref verificationMode, 2);
			}
			// The managed engine is always loaded, so the fallback still works when the provider
			// rejected the key.
			rsaEngine.LoadKey(new RsaKeyParameters()
			{
				Modulus = mod,
				Exponent = exp
			});
		}

		public bool VerifyLicense(string data, string signature)
		{
			if (string.IsNullOrEmpty(signature))
			{
				return false;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(data);
			// Invalid Base64 in the signature throws FormatException before any mode is chosen.
			byte[] rgbSignature = Convert.FromBase64String(signature);
			bool result;
			switch (Volatile.Read(ref verificationMode))
			{
				case 0:
					try
					{
						result = this.rsa.VerifyData(bytes, "SHA1", rgbSignature);
						// Mode 1 records that the provider call works, whether or not this
						// particular signature matched.
						Volatile.Write(ref verificationMode, 1);
					}
					catch (Exception)
					{
						Volatile.Write(ref verificationMode, 2);
						// Any exception from the provider switches every later call, on any
						// instance, to the managed path.
						result = this.VerifyManaged(bytes, rgbSignature);
					}
					break;
				case 1:
					result = this.rsa.VerifyData(bytes, "SHA1", rgbSignature);
					break;
				case 2:
					result = this.VerifyManaged(bytes, rgbSignature);
					break;
				default:
					result = false;
					break;
			}
			return result;
		}

		private bool VerifyManaged(byte[] dataToVerify, byte[] signedData)
		{
			Sha1Digest sha1 = new Sha1Digest();
			sha1.Write(dataToVerify, 0, dataToVerify.Length);
			byte[] array = new byte[20];
			sha1.CopyHashTo(array, 0);
			return Pkcs1Padding.VerifySignature(this.rsaEngine, array, signedData);
		}
	}
}
