using System.Collections.Generic;
using System.IO;
using GrapeCity.SharpCells.Implementation.Charts;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	/// <summary>
	/// Reads a workbook stream: the workbook globals, then each sheet from the place its BOUNDSHEET
	/// record gives. The links to sheets that formulas refer to are built once the globals are
	/// read, and the names read before that take them up.
	/// </summary>
	internal class WorkbookReadDirector
	{
		private readonly WorkbookReader reader;

		public WorkbookReadDirector(WorkbookReader reader)
		{
			this.reader = reader;
		}

		public virtual void Read(SerializationManager manager, WorkbookContext context)
		{
			WorkbookData workbook = context.Workbook;
			context.BiffExternalData = manager.CreateBiffExternalData();
			reader.ReadGlobals(manager, context);

			workbook.ExternalData = context.BiffExternalData.ToExternalDataBlock(workbook);
			foreach (object value in workbook.Names.Values)
			{
				Name name = value as Name;
				if (name != null && name.Formula != null && !name.Formula.IsParsed)
					name.Formula = new Formula(name.Formula.Data, workbook);
			}

			List<SheetData> sheets = new List<SheetData>(workbook.Sheets);
			for (int i = 0; i < sheets.Count; i++)
			{
				SheetData sheet = sheets[i];
				object position = context.SheetPositions[sheet.CodeName];
				if (position == null)
					continue;
				manager.BinaryReader.BaseStream.Seek((uint)position, SeekOrigin.Begin);
				ChartData chart = sheet as ChartData;
				if (chart != null)
				{
					new ChartReadDirector(new ChartReader()).Read(manager, new ChartContext(context) { Chart = chart, SheetIndex = i });
				}
				else
				{
					reader.ReadWorksheet(manager, new WorksheetContext(context) { Worksheet = (WorksheetData)sheet, SheetIndex = i });
				}
			}
		}
	}
}
