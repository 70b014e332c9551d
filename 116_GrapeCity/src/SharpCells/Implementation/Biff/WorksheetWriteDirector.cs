using System.Collections.Generic;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	/// <summary>
	/// Writes the substream of one worksheet in the order of the file format: calculation and
	/// print settings, column settings, the cells in blocks of rows, drawing objects, windows,
	/// merged areas, conditional formats, hyperlinks and protection.
	/// </summary>
	internal class WorksheetWriteDirector
	{
		/// <summary>A block of rows ends with a DBCELL record that points back to its rows.</summary>
		private const int RowsPerBlock = 32;

		public virtual void Compose(SerializationManager manager, WorksheetContext context)
		{
			WorksheetData worksheet = context.Worksheet;

			manager.WriteRecord(RecordId.BofBiff8, context);
			WriteCalculationSettings(manager, context);
			WritePrintSettings(manager, context);
			WriteProtection(manager, context);
			WriteColumns(manager, context);
			manager.WriteRecord(RecordId.Dimensions, context);
			WriteCells(manager, context);
			WriteDrawings(manager, context);
			WriteWindows(manager, context);
			manager.WriteRecord(RecordId.MergeAreas, context);
			WriteFormatConditions(manager, context);
			WriteHyperlinks(manager, context);
			if (worksheet.Protected)
				manager.WriteRecord(RecordId.SheetProtection, context);
			manager.WriteRecord(RecordId.Eof, context);
		}

		protected virtual void WriteCalculationSettings(SerializationManager manager, WorksheetContext context)
		{
			manager.WriteRecord(RecordId.CalcMode, context);
			manager.WriteRecord(RecordId.CalcCount, context);
			manager.WriteRecord(RecordId.RefMode, context);
			manager.WriteRecord(RecordId.Iteration, context);
			manager.WriteRecord(RecordId.Delta, context);
			manager.WriteRecord(RecordId.SaveRecalc, context);
		}

		protected virtual void WritePrintSettings(SerializationManager manager, WorksheetContext context)
		{
			manager.WriteRecord(RecordId.PrintHeaders, context);
			manager.WriteRecord(RecordId.PrintGridlines, context);
			manager.WriteRecord(RecordId.GridSet, context);
			manager.WriteRecord(RecordId.Guts, context);
			manager.WriteRecord(RecordId.DefaultRowHeight, context);
			manager.WriteRecord(RecordId.WSBool, context);
			manager.WriteRecord(RecordId.HorizontalPageBreaks, context);
			manager.WriteRecord(RecordId.VerticalPageBreaks, context);
			manager.WriteRecord(RecordId.Header, context);
			manager.WriteRecord(RecordId.Footer, context);
			manager.WriteRecord(RecordId.HCenter, context);
			manager.WriteRecord(RecordId.VCenter, context);
			manager.WriteRecord(RecordId.LeftMargin, context);
			manager.WriteRecord(RecordId.RightMargin, context);
			manager.WriteRecord(RecordId.TopMargin, context);
			manager.WriteRecord(RecordId.BottomMargin, context);
			manager.WriteRecord(RecordId.Setup, context);
		}

		protected virtual void WriteProtection(SerializationManager manager, WorksheetContext context)
		{
			manager.WriteRecord(RecordId.Protect, context);
			manager.WriteRecord(RecordId.ScenProtect, context);
			manager.WriteRecord(RecordId.ObjProtect, context);
			manager.WriteRecord(RecordId.PassWord, context);
		}

		protected virtual void WriteColumns(SerializationManager manager, WorksheetContext context)
		{
			manager.WriteRecord(RecordId.DefColWidth, context);
			WorksheetIndexedItemContext column = new WorksheetIndexedItemContext(context);
			foreach (int index in new List<int>(context.Worksheet.ColumnInfos.Keys))
			{
				column.Index = index;
				manager.WriteRecord(RecordId.ColInfo, column);
			}
		}

		/// <summary>
		/// Rows with cells or with settings, in blocks: the ROW records of the block, then the
		/// cells of its rows, then a DBCELL with the offsets of the rows' first cells.
		/// </summary>
		protected virtual void WriteCells(SerializationManager manager, WorksheetContext context)
		{
			WorksheetData worksheet = context.Worksheet;
			SortedSet<int> rows = new SortedSet<int>(worksheet.RowInfos.Keys);
			foreach (SortedList<int, Cell> cells in worksheet.InternalRows)
			{
				if (cells.Count > 0)
					rows.Add(cells.Values[0].Row);
			}
			List<int> rowList = new List<int>(rows);
			for (int start = 0; start < rowList.Count; start += RowsPerBlock)
			{
				int end = System.Math.Min(start + RowsPerBlock, rowList.Count);
				RowBlockContext block = new RowBlockContext(context);
				block.Index = start / RowsPerBlock;
				block.RowPosition = manager.BinaryWriter.BaseStream.Position;
				RowContext rowContext = new RowContext(block);
				for (int i = start; i < end; i++)
				{
					rowContext.Row = rowList[i];
					manager.WriteRecord(RecordId.Row, rowContext);
				}
				for (int i = start; i < end; i++)
				{
					block.CellPositions.Add(manager.BinaryWriter.BaseStream.Position);
					SortedList<int, Cell> cells = worksheet.GetRow(rowList[i]);
					if (cells != null)
						WriteRowCells(manager, context, cells.Values);
				}
				manager.WriteRecord(RecordId.DBCell, block);
			}
		}

		private static void WriteRowCells(SerializationManager manager, WorksheetContext context, IList<Cell> cells)
		{
			CellContext cellContext = new CellContext(context);
			for (int i = 0; i < cells.Count; i++)
			{
				Cell cell = cells[i];
				if (IsEmpty(cell))
				{
					// A run of empty cells next to each other goes into one MULBLANK.
					int last = i;
					while (last + 1 < cells.Count && IsEmpty(cells[last + 1]) && cells[last + 1].Column == cells[last].Column + 1)
						last++;
					if (last > i)
					{
						MultiCellContext run = new MultiCellContext(context);
						for (int j = i; j <= last; j++)
							run.Cells.Add(cells[j]);
						manager.WriteRecord(RecordId.MulBlank, run);
						i = last;
						continue;
					}
				}
				cellContext.Cell = cell;
				manager.WriteRecord(RecordIdOf(cell), cellContext);
			}
		}

		private static bool IsEmpty(Cell cell)
		{
			return cell.CellType == CellType.Blank || cell.CellType == CellType.Merged;
		}

		private static RecordId RecordIdOf(Cell cell)
		{
			switch (cell.CellType)
			{
				case CellType.Number:
					return RecordId.Number;
				case CellType.Label:
				case CellType.LabelSst:
					return RecordId.LabelSst;
				case CellType.Boolean:
				case CellType.Error:
					return RecordId.BoolErr;
				case CellType.Formula:
					return RecordId.Formula;
				default:
					return RecordId.Blank;
			}
		}

		protected virtual void WriteDrawings(SerializationManager manager, WorksheetContext context)
		{
			WorksheetIndexedItemContext shape = new WorksheetIndexedItemContext(context);
			for (int i = 0; i < context.Worksheet.Shapes.Count; i++)
			{
				shape.Index = i;
				manager.WriteRecord(RecordId.MsoDrawing, shape);
				manager.WriteRecord(RecordId.Obj, shape);
			}
		}

		/// <summary>
		/// Every sheet has at least one window; the first sheet's is the selected one.
		/// </summary>
		protected virtual void WriteWindows(SerializationManager manager, WorksheetContext context)
		{
			WorksheetData worksheet = context.Worksheet;
			if (worksheet.Windows.Count == 0)
				worksheet.Windows.Add(new Window2Data { Selected = context.SheetIndex == 0 });
			SheetIndexedItemContext window = new SheetIndexedItemContext(context);
			for (int i = 0; i < worksheet.Windows.Count; i++)
			{
				window.Index = i;
				manager.WriteRecord(RecordId.Window2, window);
				if (worksheet.Windows[i].FreezePanes)
					manager.WriteRecord(RecordId.Pane, window);
			}
			manager.WriteRecord(RecordId.Selection, context);
		}

		protected virtual void WriteFormatConditions(SerializationManager manager, WorksheetContext context)
		{
			FormatConditionContext condition = new FormatConditionContext(context);
			for (int i = 0; i < context.Worksheet.FormatConditions.Count; i++)
			{
				condition.ConditionIndex = i;
				manager.WriteRecord(RecordId.CondFmt, condition);
				FormatConditions group = (FormatConditions)context.Worksheet.FormatConditions[i];
				for (int j = 0; j < group.Conditions.Count; j++)
				{
					condition.Index = j;
					manager.WriteRecord(RecordId.CF, condition);
				}
			}
		}

		protected virtual void WriteHyperlinks(SerializationManager manager, WorksheetContext context)
		{
			WorksheetIndexedItemContext link = new WorksheetIndexedItemContext(context);
			for (int i = 0; i < context.Worksheet.Hyperlinks.Count; i++)
			{
				link.Index = i;
				manager.WriteRecord(RecordId.HLink, link);
				manager.WriteRecord(RecordId.Quicktip, link);
			}
		}
	}
}
