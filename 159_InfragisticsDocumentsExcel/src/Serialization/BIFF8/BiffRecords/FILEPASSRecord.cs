using System;
using Infragistics.Documents.Excel.Serialization.BIFF8.BiffRecords;
using Infragistics.Documents.OfficeOpenXml.Excel;
using Infragistics.Documents.Excel.Filtering;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.CalcEngine.FormulaParsing;
using Infragistics.Documents.Excel.Serialization.BIFF8.FormulaObjects;
using Infragistics.Documents.Core.MsoCrypto;

using ExcelUtilities = Infragistics.Documents.Excel.Utilities;

namespace Infragistics.Documents.Excel.Serialization.BIFF8.BiffRecords
{
	internal class FILEPASSRecord : Biff8RecordBase
	{
		/// <summary>
		/// Values of the leading 16-bit encryption-type field; each one selects which parameters
		/// follow it in the record.
		/// </summary>
		private const ushort WEncryptionTypeXORObfuscation = 0;
		private const ushort WEncryptionTypeRC4Encryption = 1;

		#region Load

		public override void Load(WorkbookLoadManagerExcel2003 loadManager)
		{
			FILEPASSRecordLoadHelper(loadManager);

			// Make sure the transform was retrieved successfully.
			//
			if (loadManager.ReadRecordTransform == null)
			{
				// throw the InvalidPasswordException
				loadManager.Workbook.ThrowInvalidPasswordException();
			}
		}

		/// <summary>
		/// Each supported branch assigns ReadRecordTransform and returns. Falling out of the switch
		/// means the type field or the RC4 version was not recognized, and an
		/// encryption-not-supported exception is thrown. WasOpenPasswordUsedOnLoad is set before
		/// that check, so it is set in that case too.
		/// </summary>
		private static void FILEPASSRecordLoadHelper(WorkbookLoadManagerExcel2003 loadManager)
		{
			// create a unicode version of the password
			byte[] passwordBytesUnicode = loadManager.GetOpenPasswordUnicode();

			// remember that this workbook was encrypted with a password.
			loadManager.Workbook.WasOpenPasswordUsedOnLoad = true;

			ushort wEncryptionType = loadManager.CurrentRecordStream.ReadUInt16();
			switch (wEncryptionType)
			{
				case WEncryptionTypeXORObfuscation:
					{
						ushort key = loadManager.CurrentRecordStream.ReadUInt16();
						ushort hashVal = loadManager.CurrentRecordStream.ReadUInt16();

						// The record's data is read from the stream before the password is verified.
						// 
						WorkbookReadEncryptionTransform obfuscator = InPlaceXorObfuscationTransform.VerifyPassword(passwordBytesUnicode, key, hashVal);
						loadManager.ReadRecordTransform = obfuscator;
						return;
					}
				case WEncryptionTypeRC4Encryption:
					{
						// The version chooses between the plain RC4 and the RC4 CryptoAPI layouts;
						// any other version breaks out to the unsupported-algorithm exception.
						CryptoVersion version = loadManager.CurrentRecordStream.ReadVersion();

						if (version.IsRC4)
						{
							// Plain RC4 uses three 16-byte fields in this order: salt, encrypted
							// verifier, encrypted verifier hash.
							byte[] salt = loadManager.CurrentRecordStream.ReadBytes(16);
							byte[] encryptedVerifier = loadManager.CurrentRecordStream.ReadBytes(16);
							byte[] encryptedHash = loadManager.CurrentRecordStream.ReadBytes(16);

							WorkbookReadEncryptionTransform encryptor =
								InPlaceRC4EncryptionTransform.VerifyPassword(passwordBytesUnicode, salt, encryptedVerifier, encryptedHash);

							loadManager.ReadRecordTransform = encryptor;
							return;
						}
						else if (version.IsRC4CryptoAPI)
						{
							EncryptionHeaderFlags encryptionHeaderFlags = new EncryptionHeaderFlags(loadManager.CurrentRecordStream.ReadUInt32());
							uint sizeExtra = loadManager.CurrentRecordStream.ReadUInt32();

							// The header supplies the cipher, the hash algorithm and the key size,
							// and the verifier supplies the salt and the encrypted verifier data
							// used to check the password.
							EncryptionHeader encryptionHeader = loadManager.CurrentRecordStream.ReadEncryptionHeader();
							EncryptionVerifier encryptionVerifier = loadManager.CurrentRecordStream.ReadEncryptionVerifier(32);

							// Default to a 40 bit key size
							if (encryptionHeader.KeySize == 0)
								encryptionHeader.KeySize = 40;

							// The record's data is read from the stream before the password is verified.
							// 
							WorkbookReadEncryptionTransform decryptor = InPlaceRC4CryptoAPIEncryptionTransform.VerifyPassword(passwordBytesUnicode,
								encryptionVerifier.Salt, 
								encryptionHeader.CreateEncryptionAlgorithm(null),
								encryptionHeader.CreateHashAlgorithm(null),
								encryptionHeader.KeySize,
								encryptionVerifier.EncryptedVerifier,
								encryptionVerifier.EncryptedVerifierHash);


							loadManager.ReadRecordTransform = decryptor;
							return;
						}

						break;
					}
			}

			Workbook.ThrowEncryptionAlgorithmNotSupportedException();
		}

		#endregion Load

		#region Save

		public override void Save(WorkbookSaveManagerExcel2003 saveManager)
		{
			FILEPASSRecordSaveHelper(saveManager);
		}

		/// <summary>
		/// Fields must be written in the same order the load helper reads them, because each load
		/// branch parses them by position.
		/// </summary>
		private static void FILEPASSRecordSaveHelper(WorkbookSaveManagerExcel2003 saveManager)
		{
			// create a unicode version of the password
			byte[] passwordBytesUnicode = saveManager.Workbook.GetOpenPasswordUnicode();

			// The preferred mode is cast straight to the transform mode; any value other than
			// Office95 runs the default branch.
			InPlaceTransformEncryptionMode encryptionMode = (InPlaceTransformEncryptionMode)saveManager.Workbook.Preferred2003EncryptionMode;
			switch (encryptionMode)
			{
				// If the encryption mode isn't specified explicitly, RC4CryptoAPI is used.
				// 
				default:
				case InPlaceTransformEncryptionMode.RC4CryptoAPI:
					{
						saveManager.CurrentRecordStream.Write(WEncryptionTypeRC4Encryption);
						// This branch writes the plain RC4 layout that the load helper's IsRC4
						// branch reads: the version, then the salt, encrypted verifier and
						// encrypted hash produced by Create.
						saveManager.CurrentRecordStream.Write(CryptoVersion.RC4);

						byte[] salt, encryptedVerifier, encryptedHash;
						InPlaceRC4EncryptionTransform rc4Encryptor =
							InPlaceRC4EncryptionTransform.Create(passwordBytesUnicode, out salt, out encryptedVerifier, out encryptedHash);

						saveManager.CurrentRecordStream.Write(salt);
						saveManager.CurrentRecordStream.Write(encryptedVerifier);
						saveManager.CurrentRecordStream.Write(encryptedHash);

						saveManager.WriteRecordTransform = rc4Encryptor;
						break;
					}
				case InPlaceTransformEncryptionMode.Office95:
					{
						// Office95 writes the XOR type followed by the key and hash that Create
						// derived from the password, matching the load helper's XOR branch.
						saveManager.CurrentRecordStream.Write(WEncryptionTypeXORObfuscation);

						ushort key, hashVal;
						InPlaceXorObfuscationTransform xorObfuscator = InPlaceXorObfuscationTransform.Create(passwordBytesUnicode, out key, out hashVal);
						saveManager.CurrentRecordStream.Write(key);
						saveManager.CurrentRecordStream.Write(hashVal);
						saveManager.WriteRecordTransform = xorObfuscator;
						break;
					}
			}
		}

		#endregion Save

		#region Properties

		#region CanBeEncrypted

		/// <summary>
		/// Returns false, which marks this record as not encryptable; it holds the parameters that
		/// set up the transform.
		/// </summary>
		public override bool CanBeEncrypted
		{
			get { return false; }
		} 

		#endregion CanBeEncrypted

		#region Type
		
		public override BIFF8RecordType Type
		{
			get
			{
				return BIFF8RecordType.FILEPASS;
			}
		}

		#endregion

		#endregion
	}
}
