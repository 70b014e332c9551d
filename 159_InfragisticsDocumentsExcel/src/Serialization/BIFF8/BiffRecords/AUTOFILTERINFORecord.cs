/*
 * Handles the AUTOFILTERINFO record as a single 16-bit value: saving writes the width of the
 * worksheet's filter region, and loading reads that value and discards it.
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
	internal class AUTOFILTERINFORecord : Biff8RecordBase
	{
		public override void Load(WorkbookLoadManagerExcel2003 loadmanager)
		{
			// The value is read only to move past it; the filter region is not rebuilt from it
			// here.
			loadmanager.CurrentRecordStream.ReadUInt16();
		}

		public override void Save(WorkbookSaveManagerExcel2003 saveManager)
		{
			Worksheet worksheet = saveManager.ContextStack.Get<Worksheet>();
			if (worksheet == null)
				return;

			// Without a filter region nothing is written, so the record has no body.
			if (worksheet.FilterSettings.Region == null)
				return;

			// The width is the region's column count, truncated to 16 bits by the cast.
			saveManager.CurrentRecordStream.Write((ushort)worksheet.FilterSettings.Region.Width);
		}

		public override BIFF8RecordType Type
		{
			get
			{
				return BIFF8RecordType.AUTOFILTERINFO;
			}
		}
	}
}
