/*
 * Reads and writes the BACKUP record's single 16-bit value. Loading discards the stored value, and
 * saving always writes zero, so a saved file never carries a nonzero value here.
 */
using System;
using Infragistics.Documents.Excel.Serialization.BIFF8.BiffRecords;
using Infragistics.Documents.OfficeOpenXml.Excel;
using Infragistics.Documents.Excel.Filtering;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.CalcEngine.FormulaParsing;
using Infragistics.Documents.Excel.Serialization.BIFF8.FormulaObjects;

using ExcelUtilities = Infragistics.Documents.Excel.Utilities;

namespace Infragistics.Documents.Excel.Serialization.BIFF8.BiffRecords
{
	internal class BACKUPRecord : Biff8RecordBase
	{
		#region Load

		public override void Load(WorkbookLoadManagerExcel2003 loadManager)
		{
			// The value is read only to move past it; nothing on the workbook is set from it.
			loadManager.CurrentRecordStream.ReadUInt16();
		} 

		#endregion Load

		#region Save

		public override void Save(WorkbookSaveManagerExcel2003 saveManager)
		{
			saveManager.CurrentRecordStream.Write((ushort)0);
		} 

		#endregion Save

		#region Type

		public override BIFF8RecordType Type
		{
			get
			{
				return BIFF8RecordType.BACKUP;
			}
		}

		#endregion Type
	}

}
