using System;
using GrapeCity.SharpCells.Implementation.Charts;
using GrapeCity.SpreadBuilder;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	/// <summary>
	/// Writes a workbook stream: the workbook globals through the builder of the file version,
	/// then every sheet (worksheets through the manager's worksheet director, charts through its
	/// chart director). With a password the finished stream is encrypted.
	/// </summary>
	internal class WorkbookWriteDirector
	{
		private readonly WorkbookBuilder builder;

		public WorkbookWriteDirector(WorkbookBuilder builder)
		{
			this.builder = builder;
		}

		public virtual void Compose(SerializationManager manager, WorkbookContext context)
		{
			WorkbookData workbook = context.Workbook;
			byte[] salt;

			builder.WriteBOF(manager, context);
			builder.WriteSecurity(manager, context, out salt);
			builder.WriteInterface(manager, context);
			builder.WriteWorkbookOptions1(manager, context);
			builder.WriteWorkbook2000Options(manager, context);
			builder.WriteWorkbookOptions2(manager, context);
			builder.WriteFonts(manager, context);
			builder.WriteFormats(manager, context);
			builder.WriteXFs(manager, context);
			builder.WriteStyles(manager, context);
			builder.WritePalette(manager, context);
			builder.WriteUsesElfs(manager, context);
			builder.WriteBoundSheets(manager, context);
			builder.WriteWorkbookOptions3(manager, context);
			builder.WriteExternalData(manager, context);
			builder.WriteNames(manager, context);
			builder.WriteWorkbookOptions4(manager, context);
			builder.WriteSst(manager, context);
			builder.WriteEof(manager, context);

			for (int i = 0; i < workbook.Sheets.Count; i++)
			{
				SheetData sheet = workbook.Sheets[i];
				ChartData chart = sheet as ChartData;
				if (chart != null)
				{
					ChartContext chartContext = new ChartContext(context) { Chart = chart, SheetIndex = i };
					manager.GetChartWriteDirector().Compose(manager, chartContext);
				}
				else
				{
					WorksheetContext worksheetContext = new WorksheetContext(context) { Worksheet = (WorksheetData)sheet, SheetIndex = i };
					manager.GetWorksheetWriteDirector().Compose(manager, worksheetContext);
				}
			}

			manager.BinaryWriter.Flush();
			if (!string.IsNullOrEmpty(workbook.Password))
			{
				new Biff8RC4Encryption(manager.BinaryWriter, workbook.Password, salt).EncryptionBiff8Stream();
				manager.BinaryWriter.Flush();
			}
		}
	}
}
