/*
 * Implements password checking and key setup for the revision 6 standard security handler, built
 * on AES and SHA-2. ComputeEncryptionValues hashes each password with salts through
 * ComputeRev6Hash to build 48-byte user and owner values. It wraps the file key under AES keys
 * derived the same way and encrypts a 16-byte permissions block with the file key. CheckPasswords
 * reverses this: it tests a password against both stored values, records which matched and whether
 * empty passwords match, unwraps the file key and verifies the permissions block. Every hash input
 * is first assembled at the front of the shared buffer m_Buf, and both paths finish by storing the
 * file key in m_AesKey.
 */
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Numerics;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Pdf.Localization;

namespace GrapeCity.Documents.Pdf.Security
{
	internal class StandardSecurityHandlerRev6 : StandardSecurityHandlerRev5
	{
		#region ctor
		internal StandardSecurityHandlerRev6(IPdfDict prms)
			: base(prms)
		{
		}

		/// <summary>
		/// Used for a newly created handler rather than one read from a dictionary; it fixes
		/// revision 6 and algorithm version 5.
		/// </summary>
		public StandardSecurityHandlerRev6()
		{
			RevisionNumber = 6;
			AlgorithmVersion = 5;
		}
		#endregion ctor
		private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
		{
			return new StandardSecurityHandlerRev6(null);
		}

		/// <summary>
		/// Returns a new array of length bytes starting at offset; Array.Copy throws if that range
		/// runs past the end of source.
		/// </summary>
		private protected byte[] SliceBytes(byte[] source, int offset, int length)
		{
			byte[] result = new byte[length];
			Array.Copy(source, offset, result, 0, length);
			return result;
		}

		/// <summary>
		/// Starts from the SHA-256 of data[offset, offset+count). Each round repeats password,
		/// current hash and userData 64 times and AES-CBC encrypts that block, keyed by the hash's
		/// first 16 bytes with the next 16 as IV. The first 16 encrypted bytes, taken as a number
		/// modulo 3, pick SHA-256, SHA-384 or SHA-512 for the next hash. The result is the first 32
		/// bytes of the final hash. Callers must already have placed the password, salt and any
		/// extra data into data.
		/// </summary>
		private protected byte[] ComputeRev6Hash(byte[] data, int offset, int count, byte[] password, byte[] userData)
		{
			byte[] hash;
			using (SHA256 sha = SHA256.Create())
			{
				hash = sha.ComputeHash(data, offset, count);
			}
			using (Aes aes = Aes.Create())
			{
				aes.Mode = CipherMode.CBC;
				aes.Padding = PaddingMode.None;
				int round = 0;
				while (true)
				{
					// The length is 64 times the sum of the three parts, so it is always a
					// multiple of the 16-byte AES block, as PaddingMode.None requires.
					byte[] block = new byte[64 * (((password == null) ? 0 : password.Length) + hash.Length + ((userData == null) ? 0 : userData.Length))];
					int repeat = 0;
					int position = 0;
					while (repeat < 64)
					{
						if (password != null && password.Length != 0)
						{
							Array.Copy(password, 0, block, position, password.Length);
							position += password.Length;
						}
						Array.Copy(hash, 0, block, position, hash.Length);
						position += hash.Length;
						if (userData != null && userData.Length != 0)
						{
							Array.Copy(userData, 0, block, position, userData.Length);
							position += userData.Length;
						}
						repeat++;
					}
					// Every hash here is at least 32 bytes long, so both 16-byte slices stay in
					// range.
					aes.Key = SliceBytes(hash, 0, 16);
					aes.IV = SliceBytes(hash, 16, 16);
					byte[] encrypted;
					using (ICryptoTransform cryptoTransform = aes.CreateEncryptor())
					{
						encrypted = cryptoTransform.TransformFinalBlock(block, 0, block.Length);
					}
					// Reversing the first 16 bytes makes BigInteger, which reads little-endian,
					// see them as a big-endian number; the four trailing zero bytes keep it
					// non-negative. Example: encrypted[0..14] all zero and encrypted[15] = 5 gives
					// 5, and 5 % 3 = 2 selects SHA-512.
					byte[] head = new byte[20];
					for (int i = 0; i < 16; i++)
					{
						head[i] = encrypted[15 - i];
					}
					BigInteger value = new BigInteger(head);
					int remainder = Math.Abs((int)(value % 3));
					switch (remainder)
					{
					case 0:
						using (SHA256 sha256 = SHA256.Create())
						{
							hash = sha256.ComputeHash(encrypted, 0, encrypted.Length);
						}
						break;
					case 1:
						using (SHA384 sha384 = SHA384.Create())
						{
							hash = sha384.ComputeHash(encrypted, 0, encrypted.Length);
						}
						break;
					case 2:
						using (SHA512 sha512 = SHA512.Create())
						{
							hash = sha512.ComputeHash(encrypted, 0, encrypted.Length);
						}
						break;
					default:
						throw new InvalidOperationException();
					}
					// Stops only after at least 64 rounds, and then only when the last encrypted
					// byte is at most round − 32. At round 64 a last byte of 32 ends the loop,
					// while 200 forces another round and raises the limit to 33.
					round++;
					if (round >= 64)
					{
						byte lastByte = encrypted[encrypted.Length - 1];
						if (lastByte <= round - 32)
						{
							break;
						}
					}
				}
				return SliceBytes(hash, 0, 32);
			}
		}

		/// <summary>
		/// GetOrGenerateBytes supplies the 32-byte file key and the four 8-byte salts. The user
		/// value is the 32-byte validation hash followed by the validation salt and the key salt,
		/// 32 + 8 + 8 = 48 bytes.
		/// </summary>
		private protected override void ComputeEncryptionValues(EldeRaDocument doc)
		{
			byte[] userPassword;
			byte[] ownerPassword;
			ComputePasswordHashes(out userPassword, out ownerPassword);
			byte[] fileKey = GetOrGenerateBytes(_fileEncryptionKey, 32);
			byte[] userValidationSalt = GetOrGenerateBytes(_userValidationSalt, 8);
			byte[] userKeySalt = GetOrGenerateBytes(_userKeySalt, 8);
			// The user validation hash covers the password followed by the validation salt, with
			// no extra data in the rounds.
			Array.Copy(userPassword, 0, m_Buf, 0, userPassword.Length);
			Array.Copy(userValidationSalt, 0, m_Buf, userPassword.Length, userValidationSalt.Length);
			byte[] hash = ComputeRev6Hash(m_Buf, 0, userPassword.Length + userValidationSalt.Length, userPassword, null);
			byte[] userValue = new byte[48];
			Array.Copy(hash, userValue, hash.Length);
			Array.Copy(userValidationSalt, 0, userValue, hash.Length, userValidationSalt.Length);
			Array.Copy(userKeySalt, 0, userValue, hash.Length + userValidationSalt.Length, userKeySalt.Length);
			// Same layout with the key salt in place of the validation salt; the 32-byte result
			// becomes the AES key that wraps the file key.
			Array.Copy(userPassword, 0, m_Buf, 0, userPassword.Length);
			Array.Copy(userKeySalt, 0, m_Buf, userPassword.Length, userKeySalt.Length);
			hash = ComputeRev6Hash(m_Buf, 0, userPassword.Length + userKeySalt.Length, userPassword, null);
			using (Aes aes = Aes.Create())
			{
				aes.Mode = CipherMode.CBC;
				aes.Padding = PaddingMode.None;
				aes.Key = hash;
				// The IV is all zeros, and with no padding a 32-byte file key encrypts to exactly
				// two blocks.
				aes.IV = new byte[aes.BlockSize / 8];
				using (ICryptoTransform cryptoTransform = aes.CreateEncryptor())
				{
					byte[] encryptedUserKey = cryptoTransform.TransformFinalBlock(fileKey, 0, fileKey.Length);
                    UserEncryptedKey = new PdfString(encryptedUserKey, PdfStringFlags.HexFormat | PdfStringFlags.NotEncrypt);
				}
			}
			byte[] ownerValidationSalt = GetOrGenerateBytes(_ownerValidationSalt, 8);
			byte[] ownerKeySalt = GetOrGenerateBytes(_ownerKeySalt, 8);
			// Owner hashes also take the finished 48-byte user value, both appended to the input
			// and passed as extra data for every round. Any change to the user value therefore
			// changes the owner value, so the user value must be built first.
			Array.Copy(ownerPassword, 0, m_Buf, 0, ownerPassword.Length);
			Array.Copy(ownerValidationSalt, 0, m_Buf, ownerPassword.Length, ownerValidationSalt.Length);
			Array.Copy(userValue, 0, m_Buf, ownerPassword.Length + ownerValidationSalt.Length, userValue.Length);
			hash = ComputeRev6Hash(m_Buf, 0, ownerPassword.Length + ownerValidationSalt.Length + userValue.Length, ownerPassword, userValue);
			byte[] ownerValue = new byte[48];
			Array.Copy(hash, ownerValue, hash.Length);
			Array.Copy(ownerValidationSalt, 0, ownerValue, hash.Length, ownerValidationSalt.Length);
			Array.Copy(ownerKeySalt, 0, ownerValue, hash.Length + ownerValidationSalt.Length, ownerKeySalt.Length);
			Array.Copy(ownerPassword, 0, m_Buf, 0, ownerPassword.Length);
			Array.Copy(ownerKeySalt, 0, m_Buf, ownerPassword.Length, ownerKeySalt.Length);
			Array.Copy(userValue, 0, m_Buf, ownerPassword.Length + ownerKeySalt.Length, userValue.Length);
			hash = ComputeRev6Hash(m_Buf, 0, ownerPassword.Length + ownerKeySalt.Length + userValue.Length, ownerPassword, userValue);
			using (Aes aes2 = Aes.Create())
			{
				aes2.Mode = CipherMode.CBC;
				aes2.Padding = PaddingMode.None;
				aes2.Key = hash;
				aes2.IV = new byte[aes2.BlockSize / 8];
				using (ICryptoTransform cryptoTransform2 = aes2.CreateEncryptor())
				{
					byte[] encryptedOwnerKey = cryptoTransform2.TransformFinalBlock(fileKey, 0, fileKey.Length);
                    OwnerEncryptedKey = new PdfString(encryptedOwnerKey, PdfStringFlags.HexFormat | PdfStringFlags.NotEncrypt);
				}
			}
			// Bytes 0–7 hold the permission value widened to 64 bits, combined with a fixed mask
			// and written least significant byte first. Byte 8 records EncryptMetadata as one of
			// two constants. Bytes 9–11 are marker bytes that CheckPasswords verifies. Bytes 12–15
			// come from GetOrGenerateBytes.
			ulong perms = (uint)EffectivePermissions;
			perms |= 18446744069414584320uL;
			for (int i = 0; i < 8; i++)
			{
				m_Buf[i] = (byte)(perms & 0xFFu);
				perms >>= 8;
			}
			m_Buf[8] = (EncryptMetadata ? ((byte)84) : ((byte)70));
			m_Buf[9] = 97;
			m_Buf[10] = 100;
			m_Buf[11] = 98;
			byte[] permsBytes = GetOrGenerateBytes(_permsBytes, 4);
			m_Buf[12] = permsBytes[0];
			m_Buf[13] = permsBytes[1];
			m_Buf[14] = permsBytes[2];
			m_Buf[15] = permsBytes[3];
			// Sixteen bytes are exactly one AES block, so ECB without padding encrypts them with
			// the file key alone.
			using (Aes aes3 = Aes.Create())
			{
				aes3.Key = fileKey;
				aes3.Mode = CipherMode.ECB;
				aes3.Padding = PaddingMode.None;
				aes3.IV = new byte[aes3.BlockSize / 8];
				using (ICryptoTransform cryptoTransform3 = aes3.CreateEncryptor())
				{
					byte[] encryptedPerms = cryptoTransform3.TransformFinalBlock(m_Buf, 0, 16);
                    EncryptedPerms = new PdfString(encryptedPerms, PdfStringFlags.HexFormat | PdfStringFlags.NotEncrypt);
				}
			}
            UserValue = new PdfString(userValue, PdfStringFlags.HexFormat | PdfStringFlags.NotEncrypt);
            OwnerValue = new PdfString(ownerValue, PdfStringFlags.HexFormat | PdfStringFlags.NotEncrypt);
            // The file key is kept in the same field that CheckPasswords fills when it succeeds.
            m_AesKey = fileKey;
		}

		/// <summary>
		/// A null PasswordData means the empty password; otherwise raw Bytes take precedence over
		/// the UTF-8 encoding of StringValue. Anything past 127 bytes is cut off before hashing.
		/// </summary>
		private protected override bool CheckPasswords(EldeRaDocument doc, DecryptionOptions options)
		{
			PasswordCheckState state = default(PasswordCheckState);
			state.Handler = this;
			byte[] password;
			if (options.PasswordData == null)
			{
				password = GrapeCity.Documents.OpenType.BitFlags.EmptyPasswordBytes;
			}
			else if (options.PasswordData.Bytes != null)
			{
				password = options.PasswordData.Bytes;
			}
			else
			{
				password = Encoding.UTF8.GetBytes(options.PasswordData.StringValue);
			}
			if (password.Length > 127)
			{
				Array.Resize(ref password, 127);
			}
            // The intermediate key is the first 48 bytes of the user value, which the owner checks
            // use as extra hash data; a shorter stored user value makes SliceBytes throw.
            state.OwnerData = OwnerValue.String.Bytes;
            state.UserData = UserValue.String.Bytes;
            state.IntermediateKey = SliceBytes(state.UserData, 0, 48);
			m_PasswordMatches = PasswordMatches.None;
			// The owner and user checks run independently, so one password can set both flags.
			if (MatchesOwnerPassword(password, ref state))
			{
				m_PasswordMatches |= PasswordMatches.OwnerPasswordMatch;
			}
			if (MatchesUserPassword(password, ref state))
			{
				m_PasswordMatches |= PasswordMatches.UserPasswordMatch;
			}
			// If the supplied password is empty, its own matches already say whether each password
			// is blank. Otherwise the empty password is tested separately to find that out.
			if (password.Length == 0)
			{
				if ((m_PasswordMatches & PasswordMatches.OwnerPasswordMatch) != 0)
				{
					m_PasswordMatches |= PasswordMatches.OwnerPasswordEmpty;
				}
				if ((m_PasswordMatches & PasswordMatches.UserPasswordMatch) != 0)
				{
					m_PasswordMatches |= PasswordMatches.UserPasswordEmpty;
				}
			}
			else
			{
				if (MatchesOwnerPassword(GrapeCity.Documents.OpenType.BitFlags.EmptyPasswordBytes, ref state))
				{
					m_PasswordMatches |= PasswordMatches.OwnerPasswordEmpty;
				}
				if (MatchesUserPassword(GrapeCity.Documents.OpenType.BitFlags.EmptyPasswordBytes, ref state))
				{
					m_PasswordMatches |= PasswordMatches.UserPasswordEmpty;
				}
			}
			// An InvalidPassword result is reported and ends the check with false; any other
			// access type goes on to recover the file key.
			m_AccessType = GetAccessType();
			if (m_AccessType == GrapeCity.Documents.Pdf.Security.AccessType.InvalidPassword)
			{
				StandardSecurityHandler.ReportPasswordFailure(doc, options);
				return false;
			}
            byte[] ownerKey = OwnerEncryptedKey.String.Bytes;
            byte[] userKey = UserEncryptedKey.String.Bytes;
            byte[] fileKey;
			// The owner path wins when the password matches both. It hashes the password with the
			// owner key salt (owner value bytes 40–47) and the 48-byte intermediate key, then
			// unwraps the owner copy of the file key with a zero IV.
			if (MatchesOwnerPassword(password, ref state))
			{
				Array.Copy(password, 0, m_Buf, 0, password.Length);
				Array.Copy(state.OwnerData, 40, m_Buf, password.Length, 8);
				Array.Copy(state.IntermediateKey, 0, m_Buf, password.Length + 8, state.IntermediateKey.Length);
				byte[] ownerHash = ComputeRev6Hash(m_Buf, 0, password.Length + 8 + state.IntermediateKey.Length, password, state.IntermediateKey);
				using (Aes aes = Aes.Create())
				{
					aes.Mode = CipherMode.CBC;
					aes.Padding = PaddingMode.None;
					aes.Key = ownerHash;
					aes.IV = new byte[aes.BlockSize / 8];
					using (ICryptoTransform cryptoTransform = aes.CreateDecryptor())
					{
						fileKey = cryptoTransform.TransformFinalBlock(ownerKey, 0, ownerKey.Length);
					}
				}
			}
			else
			{
				// Reached when the owner check fails; the password plus the user key salt (user
				// value bytes 40–47) yields the key that unwraps the user copy of the file key.
				Array.Copy(password, 0, m_Buf, 0, password.Length);
				Array.Copy(state.UserData, 40, m_Buf, password.Length, 8);
				byte[] userHash = ComputeRev6Hash(m_Buf, 0, password.Length + 8, password, null);
				using (Aes aes2 = Aes.Create())
				{
					aes2.Mode = CipherMode.CBC;
					aes2.Padding = PaddingMode.None;
					aes2.Key = userHash;
					aes2.IV = new byte[aes2.BlockSize / 8];
					using (ICryptoTransform cryptoTransform2 = aes2.CreateDecryptor())
					{
						fileKey = cryptoTransform2.TransformFinalBlock(userKey, 0, userKey.Length);
					}
				}
			}
			// Decrypting the permissions block with the recovered key checks that key. The marker
			// bytes at 9–11 must match what ComputeEncryptionValues wrote, and bytes 0–3, read
			// least significant first, must equal EffectivePermissions; otherwise the handler is
			// reported unsupported.
			using (Aes aes3 = Aes.Create())
			{
				aes3.Mode = CipherMode.ECB;
				aes3.Padding = PaddingMode.None;
				aes3.Key = fileKey;
				aes3.IV = new byte[aes3.BlockSize / 8];
				using (ICryptoTransform cryptoTransform3 = aes3.CreateDecryptor())
				{
                    byte[] encryptedPerms = EncryptedPerms.String.Bytes;
					byte[] perms = cryptoTransform3.TransformFinalBlock(encryptedPerms, 0, encryptedPerms.Length);
					if (perms[9] != 97 || perms[10] != 100 || perms[11] != 98)
					{
						SecurityHandlerBase.ReportUnsupported(doc, options, Strings.SecurityInvalidStandardSecurityHandler6);
						return false;
					}
					uint permissions = (uint)(perms[0] | (perms[1] << 8) | (perms[2] << 16) | (perms[3] << 24));
					if (permissions != (uint)EffectivePermissions)
					{
						SecurityHandlerBase.ReportUnsupported(doc, options, Strings.SecurityInvalidStandardSecurityHandler6);
						return false;
					}
				}
			}
			// The file key is stored only after both permission checks pass.
			m_AesKey = fileKey;
			return true;
		}

		/// <summary>
		/// Hashes the password with the owner validation salt (owner value bytes 32–39) and the
		/// intermediate key, then compares the result with the first 32 bytes of the owner value.
		/// </summary>
		private bool MatchesOwnerPassword(byte[] password, ref PasswordCheckState state)
		{
			Array.Copy(password, 0, m_Buf, 0, password.Length);
			Array.Copy(state.OwnerData, 32, m_Buf, password.Length, 8);
			Array.Copy(state.IntermediateKey, 0, m_Buf, password.Length + 8, state.IntermediateKey.Length);
			byte[] hash = ComputeRev6Hash(m_Buf, 0, password.Length + 8 + state.IntermediateKey.Length, password, state.IntermediateKey);
			return GrapeCity.Documents.OpenType.BitFlags.BytesEqual(hash, 0, state.OwnerData, 0, 32);
		}

		/// <summary>
		/// Hashes the password with the user validation salt (user value bytes 32–39) and no extra
		/// data, then compares the result with the first 32 bytes of the user value.
		/// </summary>
		private bool MatchesUserPassword(byte[] password, ref PasswordCheckState state)
		{
			Array.Copy(password, 0, m_Buf, 0, password.Length);
			Array.Copy(state.UserData, 32, m_Buf, password.Length, 8);
			byte[] hash = ComputeRev6Hash(m_Buf, 0, password.Length + 8, password, null);
			return GrapeCity.Documents.OpenType.BitFlags.BytesEqual(hash, 0, state.UserData, 0, 32);
		}

        /// <summary>
        /// Holds the stored owner and user values and the intermediate key, read once per
        /// CheckPasswords call and passed by reference to the match helpers.
        /// </summary>
        private struct PasswordCheckState
        {
            internal StandardSecurityHandlerRev6 Handler;

            internal byte[] OwnerData;

            internal byte[] IntermediateKey;

            internal byte[] UserData;
        }
	}
}
