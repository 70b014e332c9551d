/*
 * Matches the 2-byte subrecord type id at the current stream position against an expected id. On a
 * mismatch it seeks back two bytes and returns false, leaving the position where it started for
 * the next reader.
 */
using System;
using System.IO;

namespace Infragistics.Documents.Excel.Serialization.BIFF8.OBJRecords
{
    internal static class ObjUtilities
    {
		public static bool ReadAndVerifyFt(WorkbookLoadManagerExcel2003 loadManager, OBJRecordType expectedFt)
		{
			return ObjUtilities.ReadAndVerifyFt(loadManager, expectedFt, true);
		}

		public static bool ReadAndVerifyFt(WorkbookLoadManagerExcel2003 loadManager, OBJRecordType expectedFt, bool isRequired)
		{
			if (loadManager.CurrentRecordStream.ReadUInt16() != ((UInt16)expectedFt))
			{
				loadManager.CurrentRecordStream.Seek(-2, SeekOrigin.Current);
				return false;
			}

			return true;
		}
		
	}
}
