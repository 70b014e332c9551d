/*
 * Reads and writes the FILESHARING record, which holds a read-only recommendation, a 16-bit
 * write-protection password verifier and the name of the user who protected the file. On load, the
 * verifier and name are copied to the workbook only when the load manager reports the file as
 * write protected. On save, they are written only when the workbook has a write-protection
 * password; otherwise zeros are written for both.
 */
using System;
using System.IO;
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
	internal class FILESHARINGRecord : Biff8RecordBase
	{
		/// <summary>
		/// Names longer than this are cut to their first 54 characters on save; a 60-character name
		/// keeps only characters 0 through 53.
		/// </summary>
		private const int MaxUserNameLength = 54;

		#region Load

		public override void Load(WorkbookLoadManagerExcel2003 loadManager)
		{
			loadManager.CurrentRecordStream.ReadUInt16(); // RecommendReadOnly
			ushort wResPass = loadManager.CurrentRecordStream.ReadUInt16();
			// A zero verifier means no password. The record then holds a 16-bit field where the
			// name string would be, and that field is read and ignored.
			if (wResPass == 0)
			{
				loadManager.CurrentRecordStream.ReadUInt16(); // UserName
				return;
			}

			string stUNUsername = loadManager.CurrentRecordStream.ReadXLUnicodeString();

			FILESHARINGRecordLoadHelper(loadManager, wResPass, stUNUsername);
		}

		private static void FILESHARINGRecordLoadHelper(WorkbookLoadManagerExcel2003 loadManager, ushort wResPass, string stUNUsername)
		{
			if (loadManager.IsWriteProtected)
			{
				loadManager.Workbook.PendingFileWriteProtectionValidationInfo = ProtectionValidationInfo.Create(wResPass);
				loadManager.Workbook.FileWriteProtectedBy = stUNUsername;
			}
		}

		#endregion // Load

		#region Save

		public override void Save(WorkbookSaveManagerExcel2003 saveManager)
		{
			FILESHARINGRecordSaveHelper(saveManager);
		}

		private static void FILESHARINGRecordSaveHelper(WorkbookSaveManagerExcel2003 saveManager)
		{
			// The read-only recommendation is always written as zero, so it is not preserved from
			// a loaded file.
			saveManager.CurrentRecordStream.Write((ushort)0); // RecommendReadOnly
			if (saveManager.Workbook.HasFileWriteProtectionPassword)
			{
				ushort wResPass = ProtectionValidationInfo.GetXorObfuscationVerifier(saveManager.Workbook.GetFileWriteProtectionPasswordUnicode());
				saveManager.CurrentRecordStream.Write(wResPass);
				string stUNUsername = saveManager.Workbook.FileWriteProtectedByResolved;
				if (MaxUserNameLength < stUNUsername.Length)
					stUNUsername = stUNUsername.Substring(0, MaxUserNameLength);
				saveManager.CurrentRecordStream.WriteXLUnicodeString(stUNUsername);
			}
			else
			{
				// These two zero fields match the load path, which reads a single 16-bit field
				// after a zero verifier.
				saveManager.CurrentRecordStream.Write((ushort)0); // Password
				saveManager.CurrentRecordStream.Write((ushort)0); // UserName
			}
		}

		#endregion // Save

		#region Type

		public override BIFF8RecordType Type
		{
			get
			{
				return BIFF8RecordType.FILESHARING;
			}
		}

		#endregion // Type
	}
}
