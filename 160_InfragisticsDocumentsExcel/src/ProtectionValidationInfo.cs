using System;
using System.Security.Cryptography;
using System.Text;

namespace Infragistics.Documents.Core.MsoCrypto
{
	/// <summary>
	/// What a file keeps to check a protection password without the password itself: either the
	/// 16-bit verifier of the legacy XOR obfuscation, or the hash of the password with a salt and
	/// a spin count (ISO/IEC 29500 "strict" protection).
	/// </summary>
	internal sealed class ProtectionValidationInfo
	{
		/// <summary>The hash algorithm, salt length and spin count used for new passwords.</summary>
		internal const string DefaultAlgorithmName = "SHA-512";
		internal const int DefaultSaltLength = 16;
		internal const uint DefaultSpinCount = 100000;

		private readonly ushort? xorVerifier;
		private readonly string algorithmName;
		private readonly byte[] hashValue;
		private readonly byte[] saltValue;
		private readonly uint spinCount;

		private ProtectionValidationInfo(ushort xorVerifier)
		{
			this.xorVerifier = xorVerifier;
		}

		private ProtectionValidationInfo(string algorithmName, byte[] hashValue, byte[] saltValue, uint spinCount)
		{
			this.algorithmName = algorithmName;
			this.hashValue = hashValue;
			this.saltValue = saltValue;
			this.spinCount = spinCount;
		}

		internal static ProtectionValidationInfo Create(ushort xorVerifier)
		{
			return new ProtectionValidationInfo(xorVerifier);
		}

		internal static ProtectionValidationInfo Create(string algorithmName, byte[] hashValue, byte[] saltValue, uint spinCount)
		{
			return new ProtectionValidationInfo(algorithmName, hashValue, saltValue, spinCount);
		}

		/// <summary>True when the password, as UTF-16LE bytes, gives the kept verifier.</summary>
		internal bool ValidatePassword(byte[] passwordUnicode)
		{
			if (passwordUnicode == null)
				return false;

			if (this.xorVerifier.HasValue)
				return InPlaceXorObfuscationTransform.CreateXorPasswordHashUnciode(passwordUnicode) == this.xorVerifier.Value;

			byte[] hash = ComputeHash(this.algorithmName, passwordUnicode, this.saltValue, this.spinCount);
			if (hash == null || this.hashValue == null || hash.Length != this.hashValue.Length)
				return false;

			for (int i = 0; i < hash.Length; i++)
			{
				if (hash[i] != this.hashValue[i])
					return false;
			}

			return true;
		}

		/// <summary>The kept salted hash; false when only a legacy verifier is kept.</summary>
		internal bool GetStrictVerifier(out string algorithmName, out byte[] hashValue, out byte[] saltValue, out uint? spinCount)
		{
			if (this.hashValue == null)
			{
				algorithmName = null;
				hashValue = saltValue = null;
				spinCount = null;
				return false;
			}

			algorithmName = this.algorithmName;
			hashValue = this.hashValue;
			saltValue = this.saltValue;
			spinCount = this.spinCount;
			return true;
		}

		/// <summary>Hashes the password with a new random salt and the default algorithm and spin count.</summary>
		internal static byte[] GetStrictVerifier(byte[] passwordUnicode, out string algorithmName, out byte[] saltValue, out uint spinCount)
		{
			algorithmName = DefaultAlgorithmName;
			spinCount = DefaultSpinCount;
			saltValue = new byte[DefaultSaltLength];
			using (RandomNumberGenerator random = RandomNumberGenerator.Create())
				random.GetBytes(saltValue);

			return ComputeHash(algorithmName, passwordUnicode, saltValue, spinCount);
		}

		/// <summary>The legacy verifier; null when only a salted hash is kept, which can't give it.</summary>
		internal ushort? GetXorObfuscationVerifier()
		{
			return this.xorVerifier;
		}

		internal static ushort GetXorObfuscationVerifier(byte[] passwordUnicode)
		{
			return InPlaceXorObfuscationTransform.CreateXorPasswordHashUnciode(passwordUnicode);
		}

		/// <summary>
		/// H0 = H(salt + password), then H(n) = H(H(n-1) + n as a little-endian 32-bit number) for
		/// each of the spin count rounds.
		/// </summary>
		internal static byte[] ComputeHash(string algorithmName, byte[] passwordUnicode, byte[] saltValue, uint spinCount)
		{
			using (HashAlgorithm algorithm = CreateHashAlgorithm(algorithmName))
			{
				if (algorithm == null)
					return null;

				byte[] salt = saltValue ?? new byte[0];
				byte[] buffer = new byte[salt.Length + passwordUnicode.Length];
				Buffer.BlockCopy(salt, 0, buffer, 0, salt.Length);
				Buffer.BlockCopy(passwordUnicode, 0, buffer, salt.Length, passwordUnicode.Length);
				byte[] hash = algorithm.ComputeHash(buffer);

				byte[] round = new byte[hash.Length + 4];
				for (uint i = 0; i < spinCount; i++)
				{
					Buffer.BlockCopy(hash, 0, round, 0, hash.Length);
					round[hash.Length] = (byte)i;
					round[hash.Length + 1] = (byte)(i >> 8);
					round[hash.Length + 2] = (byte)(i >> 16);
					round[hash.Length + 3] = (byte)(i >> 24);
					hash = algorithm.ComputeHash(round);
				}

				return hash;
			}
		}

		private static HashAlgorithm CreateHashAlgorithm(string algorithmName)
		{
			switch ((algorithmName ?? string.Empty).ToUpperInvariant().Replace("-", string.Empty))
			{
				case "SHA512": return SHA512.Create();
				case "SHA384": return SHA384.Create();
				case "SHA256": return SHA256.Create();
				case "SHA1": return SHA1.Create();
				case "MD5": return MD5.Create();
				default: return null;
			}
		}
	}
}
