/*
 * Abstract base that writes the workbook-level records of a BIFF stream as groups of records sent
 * through the SerializationManager. Subclasses must supply the BOF, security and external-data
 * steps. The other steps are virtual with default record sequences, and two of them are empty
 * hooks. Steps over tables reuse one WorkbookIndexedItemContext and advance its Index per entry;
 * serializers such as StyleRecordSerializer and Window1RecordSerializer read that Index to find
 * their item.
 */
using System;
using GrapeCity.SharpCells.Implementation.Charts;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal abstract class WorkbookBuilder
	{
		public abstract void WriteBOF(SerializationManager manager, WorkbookContext context);

		public abstract void WriteSecurity(SerializationManager manager, WorkbookContext context, out byte[] salt);

		public abstract void WriteExternalData(SerializationManager manager, WorkbookContext context);

		public virtual void WriteInterface(SerializationManager manager, WorkbookContext context)
		{
			manager.WriteRecord(RecordId.WriteProt, context);
			manager.WriteRecord(RecordId.InterfaceHdr, context);
			manager.WriteRecord(RecordId.Mms, context);
			manager.WriteRecord(RecordId.InterfaceEnd, context);
		}

		public virtual void WriteWorkbookOptions1(SerializationManager manager, WorkbookContext context)
		{
			manager.WriteRecord(RecordId.CodePage, context);
			manager.WriteRecord(RecordId.Dsf, context);
		}

		/// <summary>
		/// Writes no records by default.
		/// </summary>
		public virtual void WriteWorkbook2000Options(SerializationManager manager, WorkbookContext context)
		{
		}

		public virtual void WriteWorkbookOptions2(SerializationManager manager, WorkbookContext context)
		{
			manager.WriteRecord(RecordId.TabId, context);
			manager.WriteRecord(RecordId.FNGroupCount, context);
			// Records come out in exactly this order; these receive the plain WorkbookContext,
			// which WindowProtectRecordSerializer casts to.
			manager.WriteRecord(RecordId.WindowProtect, context);
			manager.WriteRecord(RecordId.Protect, context);
			manager.WriteRecord(RecordId.PassWord, context);
			manager.WriteRecord(RecordId.Prot4Rev, context);
			manager.WriteRecord(RecordId.Prot4RevPass, context);
			// One Window1 record per entry of Windows, in list order, using the indexed context
			// that Window1RecordSerializer expects.
			WorkbookIndexedItemContext context2 = new WorkbookIndexedItemContext(context);
			for (int i = 0; i < context.Workbook.Windows.Count; i++)
			{
				context2.Index = i;
				manager.WriteRecord(RecordId.Window1, context2);
			}
			manager.WriteRecord(RecordId.Backup, context);
			manager.WriteRecord(RecordId.HideObj, context);
			manager.WriteRecord(RecordId.DateSystem1904, context);
			manager.WriteRecord(RecordId.Precision, context);
			manager.WriteRecord(RecordId.RefreshAll, context);
			manager.WriteRecord(RecordId.BookBool, context);
		}

		public virtual void WriteFonts(SerializationManager manager, WorkbookContext context)
		{
			WorkbookIndexedItemContext context2 = new WorkbookIndexedItemContext(context);
			// Starts at 1, so font table entry 0 never gets a Font record from this loop.
			for (int i = 1; i < context.Workbook.FontTable.Count; i++)
			{
				context2.Index = i;
				manager.WriteRecord(RecordId.Font, context2);
			}
		}

		public virtual void WriteFormats(SerializationManager manager, WorkbookContext context)
		{
			NumberFormatTable numberFormatTable = context.Workbook.NumberFormatTable;
			WorkbookIndexedItemContext context2 = new WorkbookIndexedItemContext(context);
			// Entries below SystemCount are skipped, as are entries whose Format is null.
			for (int i = numberFormatTable.SystemCount; i < numberFormatTable.Count; i++)
			{
				context2.Index = i;
				if (context.Workbook.NumberFormatTable[i].Format != null)
				{
					manager.WriteRecord(RecordId.Format, context2);
				}
			}
		}

		public virtual void WriteXFs(SerializationManager manager, WorkbookContext context)
		{
			int count = context.Workbook.XfTable.Count;
			WorkbookIndexedItemContext context2 = new WorkbookIndexedItemContext(context);
			for (int i = 0; i < count; i++)
			{
				context2.Index = i;
				// Calls the XF serializer directly for each entry, then lets the manager write its
				// unrecognized XF records.
				manager.GetSerializer(RecordId.XF).Write(manager, context2);
			}
			manager.WriteAllUnrecognizedRecords(RecordId.XF, context2);
		}

		public virtual void WriteStyles(SerializationManager manager, WorkbookContext context)
		{
			WorkbookIndexedItemContext context2 = new WorkbookIndexedItemContext(context);
			for (int i = 0; i < context.Workbook.StyleTable.Count; i++)
			{
				context2.Index = i;
				// StyleRecordSerializer reads the style index from this context; unrecognized
				// Style records follow all the styles.
				manager.GetSerializer(RecordId.Style).Write(manager, context2);
			}
			manager.WriteAllUnrecognizedRecords(RecordId.Style, context2);
		}

		public virtual void WritePalette(SerializationManager manager, WorkbookContext context)
		{
			manager.WriteRecord(RecordId.Palette, context);
		}

		public virtual void WriteUsesElfs(SerializationManager manager, WorkbookContext context)
		{
			manager.WriteRecord(RecordId.UsesElfs, context);
		}

		public virtual void WriteBoundSheets(SerializationManager manager, WorkbookContext context)
		{
			WorkbookIndexedItemContext context2 = new WorkbookIndexedItemContext(context);
			for (int i = 0; i < context.Workbook.Sheets.Count; i++)
			{
				context2.Index = i;
				// Every sheet gets one BoundSheet record in table order, charts included.
				if (context.Workbook.Sheets[i] is ChartData)
				{
					manager.WriteRecord(RecordId.BoundSheet, context2);
				}
				else
				{
					manager.WriteRecord(RecordId.BoundSheet, context2);
				}
			}
		}

		public virtual void WriteWorkbookOptions3(SerializationManager manager, WorkbookContext context)
		{
			manager.WriteRecord(RecordId.Country, context);
			bool flag = false;
			// The drawing group record is written once if any worksheet has at least one shape,
			// and not at all otherwise.
			foreach (WorksheetData worksheet in context.Workbook.Worksheets)
			{
				if (worksheet.Shapes.Count > 0)
				{
					flag = true;
				}
			}
			if (flag)
			{
				manager.WriteRecord(RecordId.MsoDrawingGroup, context);
			}
		}

		/// <summary>
		/// Writes no records by default.
		/// </summary>
		public virtual void WriteWorkbookOptions4(SerializationManager manager, WorkbookContext context)
		{
		}

		public virtual void WriteSst(SerializationManager manager, WorkbookContext context)
		{
			manager.WriteRecord(RecordId.Sst, context);
			manager.WriteRecord(RecordId.ExtSst, context);
		}

		public virtual void WriteNames(SerializationManager manager, WorkbookContext context)
		{
			WorkbookIndexedItemContext context2 = new WorkbookIndexedItemContext(context);
			// One Name record per defined name, in list order.
			for (int i = 0; i < context2.Workbook.Names.Count; i++)
			{
				context2.Index = i;
				manager.WriteRecord(RecordId.Name, context2);
			}
		}

		public virtual void WriteEof(SerializationManager manager, WorkbookContext context)
		{
			manager.WriteRecord(RecordId.Eof, context);
		}
	}
}
