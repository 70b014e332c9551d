/*
 * Moves one autofilter column condition between a BIFF8 record stream and a worksheet's filter
 * settings. Loading creates a worksheet column filter, lets the record stream parse the condition
 * against it, and registers the result. Saving takes the column's filter data from the save
 * context stack and hands it to the stream writer.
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
	internal class AUTOFILTERRecord : AUTOFILTERRecordBase
	{
		#region Load

		public override void Load(WorkbookLoadManagerExcel2003 loadManager)
		{
			Worksheet worksheet = loadManager.ContextStack.Get<Worksheet>();
			if (worksheet == null)
				return;

			// A condition is kept only when the worksheet already has a filter region; otherwise
			// the record body is left unread.
			if (worksheet.FilterSettings.Region == null)
				return;

			WorksheetColumnFilter columnFilter = new WorksheetColumnFilter(worksheet);

			Filter filter = loadManager.CurrentRecordStream.ReadAutoFilter(worksheet, columnFilter);
			// A null filter means the stream produced no usable condition, so the column filter is
			// dropped rather than added empty.
			if (filter != null)
			{
				columnFilter.InitializeFilter(filter);
				worksheet.FilterSettings.AddFilter(columnFilter);
			}
		} 

		#endregion Load

		#region Save

		public override void Save(WorkbookSaveManagerExcel2003 saveManager)
		{
			TableColumnFilterData filterData = saveManager.ContextStack.Get<TableColumnFilterData>();
			if (filterData == null)
				return;

			saveManager.CurrentRecordStream.WriteAutoFilter(filterData);
		} 

		#endregion Save

		#region Type

		public override BIFF8RecordType Type
		{
			get
			{
				return BIFF8RecordType.AUTOFILTER;
			}
		}

		#endregion Type
	}
}
