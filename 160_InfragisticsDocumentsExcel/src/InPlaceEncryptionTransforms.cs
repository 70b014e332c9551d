using System;
using System.Security.Cryptography;
using System.Text;

namespace Infragistics.Documents.Core.MsoCrypto
{
	/// <summary>How a workbook with an open password is encrypted when it is saved as an .xls file.</summary>
	internal enum InPlaceTransformEncryptionMode
	{
		RC4CryptoAPI,
		Office95,
	}

	/// <summary>
	/// The cipher of the records of an encrypted BIFF8 workbook stream. The bytes of a record's
	/// data are changed in place; what they become depends on where they stand in the stream
	/// (streamPosition, counted from the start of the stream, record headers included) and on the
	/// data length of their record.
	/// </summary>
	internal abstract class WorkbookReadEncryptionTransform
	{
		internal abstract void Decrypt(byte[] data, int offset, int count, long streamPosition, int recordLength);
	}

	/// <summary>A record cipher that also encrypts the records of a workbook being saved.</summary>
	internal abstract class InPlaceEncryptionTransform : WorkbookReadEncryptionTransform
	{
		internal abstract void Encrypt(byte[] data, int offset, int count, long streamPosition, int recordLength);

		internal static byte[] CreateRandomBytes(int count)
		{
			byte[] bytes = new byte[count];
			using (RandomNumberGenerator random = RandomNumberGenerator.Create())
				random.GetBytes(bytes);
			return bytes;
		}

		internal static bool AreEqual(byte[] first, byte[] second, int count)
		{
			if (first.Length < count || second.Length < count)
				return false;

			for (int i = 0; i < count; i++)
			{
				if (first[i] != second[i])
					return false;
			}
			return true;
		}
	}

	/// <summary>The RC4 stream cipher.</summary>
	internal sealed class RC4
	{
		private readonly byte[] state = new byte[256];
		private int i;
		private int j;

		internal RC4(byte[] key)
		{
			for (int n = 0; n < 256; n++)
				this.state[n] = (byte)n;

			for (int n = 0, m = 0; n < 256; n++)
			{
				m = (m + this.state[n] + key[n % key.Length]) & 0xFF;
				this.Swap(n, m);
			}
		}

		/// <summary>XORs the bytes with the next bytes of the key stream.</summary>
		internal void Transform(byte[] data, int offset, int count)
		{
			for (int n = offset; n < offset + count; n++)
				data[n] ^= this.NextByte();
		}

		internal void Skip(int count)
		{
			for (int n = 0; n < count; n++)
				this.NextByte();
		}

		private byte NextByte()
		{
			this.i = (this.i + 1) & 0xFF;
			this.j = (this.j + this.state[this.i]) & 0xFF;
			this.Swap(this.i, this.j);
			return this.state[(this.state[this.i] + this.state[this.j]) & 0xFF];
		}

		private void Swap(int first, int second)
		{
			byte value = this.state[first];
			this.state[first] = this.state[second];
			this.state[second] = value;
		}
	}

	/// <summary>
	/// The RC4 encryption of BIFF8: the workbook stream is cut in blocks of 1024 bytes, each with
	/// its own key from the block's number. Every byte of a block moves the key stream on, the
	/// bytes left in plain form (record headers, unencrypted records) too.
	/// </summary>
	internal abstract class InPlaceRC4TransformBase : InPlaceEncryptionTransform
	{
		private const int BlockSize = 1024;

		private RC4 cipher;
		private long cipherPosition = -1;

		/// <summary>Creates the cipher of a block from its key.</summary>
		protected Func<byte[], RC4> CreateCipher = key => new RC4(key);

		/// <summary>The key of the block of the given number.</summary>
		protected abstract byte[] CreateBlockKey(uint block);

		internal override void Decrypt(byte[] data, int offset, int count, long streamPosition, int recordLength)
		{
			this.Transform(data, offset, count, streamPosition);
		}

		internal override void Encrypt(byte[] data, int offset, int count, long streamPosition, int recordLength)
		{
			this.Transform(data, offset, count, streamPosition);
		}

		private void Transform(byte[] data, int offset, int count, long streamPosition)
		{
			while (count > 0)
			{
				long block = streamPosition / BlockSize;
				if (this.cipher == null || this.cipherPosition > streamPosition || this.cipherPosition / BlockSize != block)
				{
					this.cipher = this.CreateCipher(this.CreateBlockKey((uint)block));
					this.cipherPosition = block * BlockSize;
				}

				this.cipher.Skip((int)(streamPosition - this.cipherPosition));
				int length = (int)Math.Min(count, (block + 1) * BlockSize - streamPosition);
				this.cipher.Transform(data, offset, length);

				offset += length;
				count -= length;
				streamPosition += length;
				this.cipherPosition = streamPosition;
			}
		}
	}

	/// <summary>
	/// RC4 encryption (version 1.1): the key of a block is MD5 of the first 5 bytes of the
	/// intermediate key and the block number; the intermediate key is MD5 of 16 repeats of the
	/// first 5 bytes of the password's MD5 with the salt. The verifier's MD5 checks the password.
	/// </summary>
	internal sealed class InPlaceRC4EncryptionTransform : InPlaceRC4TransformBase
	{
		private readonly byte[] keyBase;

		private InPlaceRC4EncryptionTransform(byte[] passwordUnicode, byte[] salt)
		{
			using (MD5 md5 = MD5.Create())
			{
				byte[] passwordHash = md5.ComputeHash(passwordUnicode);
				byte[] buffer = new byte[16 * (5 + salt.Length)];
				for (int n = 0; n < 16; n++)
				{
					Buffer.BlockCopy(passwordHash, 0, buffer, n * (5 + salt.Length), 5);
					Buffer.BlockCopy(salt, 0, buffer, n * (5 + salt.Length) + 5, salt.Length);
				}
				this.keyBase = new byte[5];
				Buffer.BlockCopy(md5.ComputeHash(buffer), 0, this.keyBase, 0, 5);
			}
		}

		protected override byte[] CreateBlockKey(uint block)
		{
			byte[] buffer = new byte[9];
			Buffer.BlockCopy(this.keyBase, 0, buffer, 0, 5);
			Buffer.BlockCopy(BitConverter.GetBytes(block), 0, buffer, 5, 4);
			using (MD5 md5 = MD5.Create())
				return md5.ComputeHash(buffer);
		}

		/// <summary>The transform of the password, or null where the password does not decrypt the verifier.</summary>
		internal static InPlaceRC4EncryptionTransform VerifyPassword(byte[] passwordUnicode, byte[] salt, byte[] encryptedVerifier, byte[] encryptedHash)
		{
			InPlaceRC4EncryptionTransform transform = new InPlaceRC4EncryptionTransform(passwordUnicode, salt);
			byte[] verifier = new byte[32];
			Buffer.BlockCopy(encryptedVerifier, 0, verifier, 0, 16);
			Buffer.BlockCopy(encryptedHash, 0, verifier, 16, 16);
			new RC4(transform.CreateBlockKey(0)).Transform(verifier, 0, 32);

			byte[] hash;
			using (MD5 md5 = MD5.Create())
				hash = md5.ComputeHash(verifier, 0, 16);

			for (int n = 0; n < 16; n++)
			{
				if (hash[n] != verifier[16 + n])
					return null;
			}
			return transform;
		}

		/// <summary>A transform for the password with a new salt and verifier, and the verifier encrypted.</summary>
		internal static InPlaceRC4EncryptionTransform Create(byte[] passwordUnicode, out byte[] salt, out byte[] encryptedVerifier, out byte[] encryptedHash)
		{
			salt = CreateRandomBytes(16);
			InPlaceRC4EncryptionTransform transform = new InPlaceRC4EncryptionTransform(passwordUnicode, salt);

			byte[] verifier = new byte[32];
			Buffer.BlockCopy(CreateRandomBytes(16), 0, verifier, 0, 16);
			using (MD5 md5 = MD5.Create())
				Buffer.BlockCopy(md5.ComputeHash(verifier, 0, 16), 0, verifier, 16, 16);
			new RC4(transform.CreateBlockKey(0)).Transform(verifier, 0, 32);

			encryptedVerifier = new byte[16];
			encryptedHash = new byte[16];
			Buffer.BlockCopy(verifier, 0, encryptedVerifier, 0, 16);
			Buffer.BlockCopy(verifier, 16, encryptedHash, 0, 16);
			return transform;
		}
	}

	/// <summary>
	/// RC4 CryptoAPI encryption: the key of a block is the hash of the password's hash (salted)
	/// and the block number, cut to the key size; a 40-bit key is padded with zeros to 128 bits.
	/// </summary>
	internal sealed class InPlaceRC4CryptoAPIEncryptionTransform : InPlaceRC4TransformBase
	{
		private readonly HashAlgorithm hashAlgorithm;
		private readonly byte[] passwordHash;
		private readonly int keySize;

		private InPlaceRC4CryptoAPIEncryptionTransform(byte[] passwordUnicode, byte[] salt, HashAlgorithm hashAlgorithm, int keySize)
		{
			this.hashAlgorithm = hashAlgorithm;
			this.keySize = keySize;

			byte[] buffer = new byte[salt.Length + passwordUnicode.Length];
			Buffer.BlockCopy(salt, 0, buffer, 0, salt.Length);
			Buffer.BlockCopy(passwordUnicode, 0, buffer, salt.Length, passwordUnicode.Length);
			this.passwordHash = hashAlgorithm.ComputeHash(buffer);
		}

		protected override byte[] CreateBlockKey(uint block)
		{
			byte[] buffer = new byte[this.passwordHash.Length + 4];
			Buffer.BlockCopy(this.passwordHash, 0, buffer, 0, this.passwordHash.Length);
			Buffer.BlockCopy(BitConverter.GetBytes(block), 0, buffer, this.passwordHash.Length, 4);
			byte[] hash = this.hashAlgorithm.ComputeHash(buffer);

			byte[] key = new byte[this.keySize == 40 ? 16 : this.keySize / 8];
			Buffer.BlockCopy(hash, 0, key, 0, Math.Min(this.keySize / 8, hash.Length));
			return key;
		}

		/// <summary>
		/// The transform of the password, or null where the password does not decrypt the
		/// verifier to the verifier's hash, or the header names no RC4 cipher or no hash.
		/// </summary>
		internal static InPlaceRC4CryptoAPIEncryptionTransform VerifyPassword(byte[] passwordUnicode, byte[] salt,
			Func<byte[], RC4> encryptionAlgorithm, HashAlgorithm hashAlgorithm, int keySize, byte[] encryptedVerifier, byte[] encryptedVerifierHash)
		{
			if (encryptionAlgorithm == null || hashAlgorithm == null || keySize < 40 || keySize > 128)
				return null;

			InPlaceRC4CryptoAPIEncryptionTransform transform = new InPlaceRC4CryptoAPIEncryptionTransform(passwordUnicode, salt, hashAlgorithm, keySize);
			transform.CreateCipher = encryptionAlgorithm;
			byte[] verifier = new byte[encryptedVerifier.Length + encryptedVerifierHash.Length];
			Buffer.BlockCopy(encryptedVerifier, 0, verifier, 0, encryptedVerifier.Length);
			Buffer.BlockCopy(encryptedVerifierHash, 0, verifier, encryptedVerifier.Length, encryptedVerifierHash.Length);
			transform.CreateCipher(transform.CreateBlockKey(0)).Transform(verifier, 0, verifier.Length);

			byte[] hash = hashAlgorithm.ComputeHash(verifier, 0, encryptedVerifier.Length);
			byte[] decryptedHash = new byte[encryptedVerifierHash.Length];
			Buffer.BlockCopy(verifier, encryptedVerifier.Length, decryptedHash, 0, decryptedHash.Length);
			return AreEqual(hash, decryptedHash, hash.Length) ? transform : null;
		}
	}

	/// <summary>
	/// The legacy XOR obfuscation of Excel: a 16-bit password verifier, and a 16-byte array from
	/// the password and its 16-bit key that the record bytes are XORed with, each byte rotated by
	/// 5 bits.
	/// </summary>
	internal sealed class InPlaceXorObfuscationTransform : InPlaceEncryptionTransform
	{
		private static readonly ushort[] InitialCode =
		{
			0xE1F0, 0x1D0F, 0xCC9C, 0x84C0, 0x110C, 0x0E10, 0xF1CE, 0x313E, 0x1872, 0xE139, 0xD40F, 0x84F9, 0x280C, 0xA96A, 0x4EC3,
		};

		// Seven entries a password character, one a bit, from the last character on.
		private static readonly ushort[] XorMatrix =
		{
			0xAEFC, 0x4DD9, 0x9BB2, 0x2745, 0x4E8A, 0x9D14, 0x2A09, 0x7B61, 0xF6C2, 0xFDA5, 0xEB6B, 0xC6F7, 0x9DCF, 0x2BBF,
			0x4563, 0x8AC6, 0x05AD, 0x0B5A, 0x16B4, 0x2D68, 0x5AD0, 0x0375, 0x06EA, 0x0DD4, 0x1BA8, 0x3750, 0x6EA0, 0xDD40,
			0xD849, 0xA0B3, 0x5147, 0xA28E, 0x553D, 0xAA7A, 0x44D5, 0x6F45, 0xDE8A, 0xAD35, 0x4A4B, 0x9496, 0x390D, 0x721A,
			0xEB23, 0xC667, 0x9CEF, 0x29FF, 0x53FE, 0xA7FC, 0x5FD9, 0x47D3, 0x8FA6, 0x0F6D, 0x1EDA, 0x3DB4, 0x7B68, 0xF6D0,
			0xB861, 0x60E3, 0xC1C6, 0x93AD, 0x377B, 0x6EF6, 0xDDEC, 0x45A0, 0x8B40, 0x06A1, 0x0D42, 0x1A84, 0x3508, 0x6A10,
			0xAA51, 0x4483, 0x8906, 0x022D, 0x045A, 0x08B4, 0x1168, 0x76B4, 0xED68, 0xCAF1, 0x85C3, 0x1BA7, 0x374E, 0x6E9C,
			0x3730, 0x6E60, 0xDCC0, 0xA9A1, 0x4363, 0x86C6, 0x1DAD, 0x3331, 0x6662, 0xCCC4, 0x89A9, 0x0373, 0x06E6, 0x0DCC,
			0x1021, 0x2042, 0x4084, 0x8108, 0x1231, 0x2462, 0x48C4,
		};

		private static readonly byte[] PadArray =
		{
			0xBB, 0xFF, 0xFF, 0xBA, 0xFF, 0xFF, 0xB9, 0x80, 0x00, 0xBE, 0x0F, 0x00, 0xBF, 0x0F, 0x00,
		};

		private readonly byte[] xorArray;

		private InPlaceXorObfuscationTransform(byte[] passwordUnicode)
		{
			byte[] password = GetPasswordBytes(passwordUnicode);
			ushort key = CreateXorKey(password);

			this.xorArray = new byte[16];
			Buffer.BlockCopy(password, 0, this.xorArray, 0, password.Length);
			Buffer.BlockCopy(PadArray, 0, this.xorArray, password.Length, 16 - password.Length);
			for (int n = 0; n < 16; n++)
			{
				byte value = (byte)(this.xorArray[n] ^ ((n & 1) == 0 ? key & 0xFF : key >> 8));
				this.xorArray[n] = (byte)((value << 2) | (value >> 6));
			}
		}

		// The byte at p, in a record of n data bytes, goes with the array's byte (p + n) mod 16.
		internal override void Decrypt(byte[] data, int offset, int count, long streamPosition, int recordLength)
		{
			for (int n = 0; n < count; n++)
			{
				byte value = (byte)(data[offset + n] ^ this.xorArray[(streamPosition + recordLength + n) & 0x0F]);
				data[offset + n] = (byte)((value << 5) | (value >> 3));
			}
		}

		internal override void Encrypt(byte[] data, int offset, int count, long streamPosition, int recordLength)
		{
			for (int n = 0; n < count; n++)
			{
				byte value = data[offset + n];
				value = (byte)((value << 3) | (value >> 5));
				data[offset + n] = (byte)(value ^ this.xorArray[(streamPosition + recordLength + n) & 0x0F]);
			}
		}

		/// <summary>The transform of the password, or null where the password gives another verifier.</summary>
		internal static InPlaceXorObfuscationTransform VerifyPassword(byte[] passwordUnicode, ushort key, ushort hashVal)
		{
			if (CreateXorPasswordHashUnciode(passwordUnicode) != hashVal || CreateXorKey(GetPasswordBytes(passwordUnicode)) != key)
				return null;

			return new InPlaceXorObfuscationTransform(passwordUnicode);
		}

		internal static InPlaceXorObfuscationTransform Create(byte[] passwordUnicode, out ushort key, out ushort hashVal)
		{
			key = CreateXorKey(GetPasswordBytes(passwordUnicode));
			hashVal = CreateXorPasswordHashUnciode(passwordUnicode);
			return new InPlaceXorObfuscationTransform(passwordUnicode);
		}

		/// <summary>
		/// The verifier of a password given as UTF-16LE bytes. Each character counts with its low
		/// byte, or its high byte where the low one is zero; at most 15 characters count.
		/// </summary>
		internal static ushort CreateXorPasswordHashUnciode(byte[] passwordUnicode)
		{
			if (passwordUnicode == null)
				return 0;

			byte[] bytes = GetPasswordBytes(passwordUnicode);
			int length = bytes.Length;
			if (length == 0)
				return 0;

			int verifier = 0;
			for (int i = length - 1; i >= 0; i--)
			{
				verifier = RotateLeft15Bit(verifier);
				verifier ^= bytes[i];
			}

			verifier = RotateLeft15Bit(verifier);
			verifier ^= length;
			verifier ^= 0xCE4B;
			return (ushort)verifier;
		}

		private static byte[] GetPasswordBytes(byte[] passwordUnicode)
		{
			string password = Encoding.Unicode.GetString(passwordUnicode);
			int length = Math.Min(password.Length, 15);
			byte[] bytes = new byte[length];
			for (int i = 0; i < length; i++)
			{
				char c = password[i];
				byte low = (byte)(c & 0xFF);
				bytes[i] = low != 0 ? low : (byte)(c >> 8);
			}
			return bytes;
		}

		private static ushort CreateXorKey(byte[] password)
		{
			if (password.Length == 0)
				return 0;

			int key = InitialCode[password.Length - 1];
			int element = XorMatrix.Length - 1;
			for (int i = password.Length - 1; i >= 0; i--)
			{
				int c = password[i];
				for (int bit = 0; bit < 7; bit++, element--)
				{
					if ((c & 0x40) != 0)
						key ^= XorMatrix[element];
					c <<= 1;
				}
			}
			return (ushort)key;
		}

		private static int RotateLeft15Bit(int value)
		{
			return ((value & 0x4000) == 0 ? 0 : 1) | ((value << 1) & 0x7FFF);
		}
	}

	/// <summary>The version of an encryption header: 1.1 for RC4, 2.2, 3.2 or 4.2 for RC4 CryptoAPI.</summary>
	internal struct CryptoVersion
	{
		internal static readonly CryptoVersion RC4 = new CryptoVersion(1, 1);

		internal readonly ushort Major;
		internal readonly ushort Minor;

		internal CryptoVersion(ushort major, ushort minor)
		{
			this.Major = major;
			this.Minor = minor;
		}

		internal bool IsRC4 { get { return this.Major == 1 && this.Minor == 1; } }

		internal bool IsRC4CryptoAPI { get { return this.Major >= 2 && this.Major <= 4 && this.Minor == 2; } }
	}

	/// <summary>The flags of an encryption header (CryptoAPI, AES, external).</summary>
	internal struct EncryptionHeaderFlags
	{
		internal readonly uint Value;

		internal EncryptionHeaderFlags(uint value)
		{
			this.Value = value;
		}
	}

	/// <summary>The CryptoAPI encryption header: the cipher, the hash, the key size and the provider.</summary>
	internal sealed class EncryptionHeader
	{
		private const uint AlgorithmRC4 = 0x6801;
		private const uint AlgorithmHashSHA1 = 0x8004;

		internal EncryptionHeaderFlags Flags;
		internal uint SizeExtra;
		internal uint AlgID;
		internal uint AlgIDHash;
		internal int KeySize;
		internal uint ProviderType;
		internal string CSPName;

		/// <summary>
		/// What creates the header's cipher from a key: RC4, the only one of RC4 CryptoAPI, whichever
		/// provider is named (the header's where providerName is null); null for another cipher.
		/// </summary>
		internal Func<byte[], RC4> CreateEncryptionAlgorithm(string providerName)
		{
			if (this.AlgID != AlgorithmRC4 && this.AlgID != 0)
				return null;
			return key => new RC4(key);
		}

		/// <summary>The hash of the header (SHA-1, the only one of RC4 CryptoAPI), or null for another.</summary>
		internal HashAlgorithm CreateHashAlgorithm(string providerName)
		{
			if (this.AlgIDHash != AlgorithmHashSHA1 && this.AlgIDHash != 0)
				return null;
			return SHA1.Create();
		}
	}

	/// <summary>The salt, encrypted verifier and encrypted verifier hash of a CryptoAPI header.</summary>
	internal sealed class EncryptionVerifier
	{
		internal byte[] Salt;
		internal byte[] EncryptedVerifier;
		internal byte[] EncryptedVerifierHash;
	}
}
