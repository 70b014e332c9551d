/*
 * Tracks the tables on one worksheet and keeps them in step with sheet edits: inserts, deletes,
 * block copies and moves shift, trim, clone or drop TableModel instances. Dropping a table follows
 * one order: unregister its name, take it out of Tables, then have the workbook calculation engine
 * remove references to that name. Copies to another sheet or workbook clone the model, assign ids
 * and names, register the new name and rewrite formulas that used the old one. Format queries
 * merge per-table styles and border lines into RangeMap3 results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel.Core.Table
{
	internal class TableManager : TreeNode, ISheetTables, IAutoFilterHost
	{
		private Worksheet4 worksheet;

		/// <summary>
		/// Exposed through the Workbook property; CopyStyleTo is called on it to copy sort-state
		/// styles into another collection.
		/// </summary>
		private IStyleCollection2 styles;

		private TableCollection tables;

		/// <summary>
		/// Maps a source table's UniqueId to the UniqueId given to its clone by ForWorksheet, where
		/// Dictionary.Add throws if a source id is recorded twice.
		/// </summary>
		private readonly Dictionary<int, int> indexes;

		public Worksheet4 Worksheet
		{
			get
			{
				return this.worksheet;
			}
			set
			{
				this.worksheet = value;
			}
		}

		public IStyleCollection2 Workbook
		{
			get
			{
				return this.styles;
			}
			set
			{
				this.styles = value;
			}
		}

		public TableCollection Tables
		{
			get
			{
				// Created on first access; setting the field to null, as ForWorksheet does on its
				// target, discards all tables, and the next access starts an empty collection.
				bool flag = this.tables == null;
				if (flag)
				{
					this.tables = new TableCollection(this);
				}
				return this.tables;
			}
		}

		public Dictionary<int, int> Indexes
		{
			get
			{
				return this.indexes;
			}
		}

		public CellRange4 UsedRange
		{
			get
			{
				// Searches the full Excel grid of 1,048,576 rows by 16,384 columns.
				return this.GetUsedRange(new CellRange4(0, 0, 1048576, 16384));
			}
		}

		/// <summary>
		/// The result stays CellRange4.Empty when no table overlaps bounds. Otherwise the table
		/// ranges are unioned, clipped to bounds, and their bounding rectangle is returned with
		/// counts taken as End minus First. For example, an extent with FirstRow 2 and EndRow 10
		/// gives Row 2 and RowCount 8.
		/// </summary>
		public CellRange4 GetUsedRange(CellRange4 bounds)
		{
			CellRange4 result = CellRange4.Empty;
			int num = int.MaxValue;
			int num2 = int.MinValue;
			int num3 = int.MaxValue;
			int num4 = int.MinValue;
			IntervalList regions = new IntervalList();
			foreach (TableModel table in this.Tables)
			{
				regions.AddRegion(table.Range);
			}
			regions.KeepOnly(bounds);
			bool flag = !regions.IsEmpty;
			if (flag)
			{
				CellRange4 extent = regions.Bounds;
				num = Math.Min(num, extent.FirstRow);
				num2 = Math.Max(num2, extent.EndRow);
				num3 = Math.Min(num3, extent.FirstColumn);
				num4 = Math.Max(num4, extent.EndColumn);
			}
			bool flag2 = num != int.MaxValue && num2 != int.MinValue;
			if (flag2)
			{
				result.Row = num;
				result.RowCount = num2 - num;
			}
			bool flag3 = num3 != int.MaxValue && num4 != int.MinValue;
			if (flag3)
			{
				result.Column = num3;
				result.ColumnCount = num4 - num3;
			}
			return result;
		}

		/// <summary>
		/// Does nothing if Tables was never accessed, so it creates no collection just to empty it.
		/// </summary>
		public void ClearAll()
		{
			bool flag = this.tables != null;
			if (flag)
			{
				this.tables.Clear();
			}
		}

		public TableManager(Worksheet4 worksheet, IStyleCollection2 styles)
		{
			this.indexes = new Dictionary<int, int>();
			this.Worksheet = worksheet;
			this.Workbook = styles;
		}

		/// <summary>
		/// Asks the calculation engine to rewrite table references inside each table's range,
		/// passing null as the old name and the table's current name as the new one. The cast
		/// throws InvalidCastException if CalculationOptions is not an ICalcEngine.
		/// </summary>
		public void Recalculate()
		{
			foreach (TableModel table in this.Tables)
			{
				ICalcEngine engine = (ICalcEngine)this.Worksheet.CalculationOptions;
				engine.RenameTableColumnInRanges(table.Range, null, table.Name);
			}
		}

		/// <summary>
		/// Returns the tables whose range intersects any of the given ranges.
		/// </summary>
		public IList<TableModel> FindTables(IEnumerable<CellRange4> ranges)
		{
			List<TableModel> list = new List<TableModel>();
			foreach (TableModel table in this.Tables)
			{
				foreach (CellRange4 range in ranges)
				{
					range.Normalize();
					bool flag = table.Range.Intersects(range);
					if (flag)
					{
						list.Add(table);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Creates a table over range and throws InvalidOperationException if any existing table
		/// intersects it. The steps run in this order: merged cells in the range are split, the
		/// model is added, its name is registered, column names are built, then the sheet
		/// recalculates and the range is reported as changed.
		/// </summary>
		public TableModel GetTable(CellRange4 range)
		{
			bool flag = this.FindTables(new CellRange4[]
			{
				range
			}).Count > 0;
			if (flag)
			{
				throw new InvalidOperationException(ResourceStrings.ExceptionTableAdd2);
			}
			this.Worksheet.UnmergeCells(new CellRange4[]
			{
				range
			});
			TableModel table = new TableModel(range);
			this.Tables.Add(table);
			table.RegisterName();
			table.RebuildColumnNames(false);
			this.Worksheet.Recalculate();
			this.Worksheet.CalculationOptions.NotifyRectChanged(range);
			int id = table.UniqueId;
			return table;
		}

		/// <summary>
		/// Builds the table through GetTable(range), then sets the header and totals row counts to
		/// 1 or 0 and sets totalsChanged when a totals row is requested.
		/// </summary>
		public TableModel GetTable(CellRange4 range, bool hasHeaderRow, bool hasTotalsRow)
		{
			TableModel table = this.GetTable(range);
			table.headerRowCount = (hasHeaderRow ? 1 : 0);
			table.totalsRowCount = (hasTotalsRow ? 1 : 0);
			table.totalsChanged = hasTotalsRow;
			return table;
		}

		/// <summary>
		/// Returns false when a block edge would cut through a table. With byRows, a table blocks
		/// the edit when the block starts left of its EndColumn and the block's FirstRow or EndRow
		/// lies strictly inside the table's rows; otherwise the same test runs with rows and
		/// columns swapped. For example, a table with FirstRow 5 and EndRow 10 blocks a block with
		/// FirstRow 7, but a block with FirstRow 5 and EndRow 10 only touches the edges and passes.
		/// </summary>
		public bool TryRemoveTable(CellRange4 range, bool byRows)
		{
			bool flag = byRows;
			if (flag)
			{
				foreach (TableModel table in this.Tables)
				{
					bool flag2 = range.FirstColumn < table.Range.EndColumn && ((range.FirstRow > table.Range.FirstRow && range.FirstRow < table.Range.EndRow) || (range.EndRow > table.Range.FirstRow && range.EndRow < table.Range.EndRow));
					if (flag2)
					{
						return false;
					}
				}
			}
			else
			{
				foreach (TableModel table in this.Tables)
				{
					bool flag3 = range.FirstRow < table.Range.EndRow && ((range.FirstColumn > table.Range.FirstColumn && range.FirstColumn < table.Range.EndColumn) || (range.EndColumn > table.Range.FirstColumn && range.EndColumn < table.Range.EndColumn));
					if (flag3)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Runs the same test as TryRemoveTable: true unless a block boundary falls strictly inside
		/// some table's row span (byRows) or column span.
		/// </summary>
		public bool TryAddTable(CellRange4 range, bool byRows)
		{
			bool flag = byRows;
			if (flag)
			{
				foreach (TableModel table in this.Tables)
				{
					bool flag2 = range.FirstColumn < table.Range.EndColumn && ((range.FirstRow > table.Range.FirstRow && range.FirstRow < table.Range.EndRow) || (range.EndRow > table.Range.FirstRow && range.EndRow < table.Range.EndRow));
					if (flag2)
					{
						return false;
					}
				}
			}
			else
			{
				foreach (TableModel table in this.Tables)
				{
					bool flag3 = range.FirstRow < table.Range.EndRow && ((range.FirstColumn > table.Range.FirstColumn && range.FirstColumn < table.Range.EndColumn) || (range.EndColumn > table.Range.FirstColumn && range.EndColumn < table.Range.EndColumn));
					if (flag3)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Counts the tables whose rows overlap [start, start + count). Returns false only when
		/// more than one table overlaps and at least one begins above start. For example, tables at
		/// FirstRow/EndRow 0/6 and 8/12 with start 3 and count 7 both overlap, and the first begins
		/// before row 3, so the result is false.
		/// </summary>
		public bool IsRowInTable(int start, int count)
		{
			bool result = false;
			int num = 0;
			foreach (TableModel table in this.Tables)
			{
				bool flag = start < table.Range.EndRow && start + count > table.Range.FirstRow;
				if (flag)
				{
					num++;
					bool flag2 = start > table.Range.FirstRow;
					if (flag2)
					{
						result = true;
					}
				}
			}
			bool flag3 = result && num > 1;
			bool result2;
			if (flag3)
			{
				result2 = false;
			}
			else
			{
				result2 = true;
			}
			return result2;
		}

		/// <summary>
		/// Row test over [start, start + count) that counts tables fully covered by the block
		/// separately from tables only partly covered. The result is false when any table is partly
		/// covered and at least two tables are touched in all.
		/// </summary>
		public bool ContainsCell(int start, int count)
		{
			int num = 0;
			int num2 = 0;
			foreach (TableModel table in this.Tables)
			{
				bool flag = start < table.Range.EndRow && start + count > table.Range.FirstRow;
				if (flag)
				{
					bool flag2 = start <= table.Range.FirstRow && start + count >= table.Range.EndRow;
					if (flag2)
					{
						num2++;
					}
					else
					{
						// The overlap test already ensures start + count > FirstRow, so a partly
						// covered table returns false at once when the block starts above it, or
						// on its first row while it has a header row.
						bool flag3 = start < table.Range.FirstRow || (start == table.Range.FirstRow && table.HasHeaderRow);
						if (flag3)
						{
							bool flag4 = start + count > table.Range.FirstRow;
							if (flag4)
							{
								return false;
							}
						}
						num++;
					}
				}
			}
			bool flag5 = num > 0 && num + num2 > 1;
			bool result;
			if (flag5)
			{
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Column counterpart of IsRowInTable: false only when more than one table overlaps columns
		/// [start, start + count) and one of them begins left of start.
		/// </summary>
		public bool IsHeaderCell(int start, int count)
		{
			bool result = false;
			int num = 0;
			foreach (TableModel table in this.Tables)
			{
				bool flag = start < table.Range.EndColumn && start + count > table.Range.FirstColumn;
				if (flag)
				{
					num++;
					bool flag2 = start > table.Range.FirstColumn;
					if (flag2)
					{
						result = true;
					}
				}
			}
			bool flag3 = result && num > 1;
			bool result2;
			if (flag3)
			{
				result2 = false;
			}
			else
			{
				result2 = true;
			}
			return result2;
		}

		/// <summary>
		/// Column counterpart of ContainsCell without the early exit: false when some table is only
		/// partly covered and at least two tables are touched; fully covered tables alone give
		/// true.
		/// </summary>
		public bool IsTotalsCell(int start, int count)
		{
			int num = 0;
			int num2 = 0;
			foreach (TableModel table in this.Tables)
			{
				bool flag = start < table.Range.EndColumn && start + count > table.Range.FirstColumn;
				if (flag)
				{
					bool flag2 = start <= table.Range.FirstColumn && start + count >= table.Range.EndColumn;
					if (flag2)
					{
						num2++;
					}
					else
					{
						num++;
					}
				}
			}
			bool flag3 = num > 0 && num + num2 > 1;
			bool result;
			if (flag3)
			{
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Each table shifts itself through ShiftRows with the third argument false; TableModel
		/// decides how its range moves.
		/// </summary>
		public void InsertRows(int start, int count)
		{
			foreach (TableModel table in this.Tables)
			{
				table.ShiftRows(start, count, false);
			}
		}

		/// <summary>
		/// Compares [start, start + count) with each table's row span: a table whose rows lie
		/// entirely inside is dropped, and every other table gets RemoveRows(start, count).
		/// </summary>
		public void InsertColumns(int start, int count)
		{
			List<TableModel> list = new List<TableModel>();
			foreach (TableModel table in this.Tables)
			{
				bool flag = start <= table.Range.FirstRow && start + count >= table.Range.EndRow;
				if (flag)
				{
					list.Add(table);
				}
				else
				{
					table.RemoveRows(start, count);
				}
			}
			// Removal waits until enumeration ends so Tables is not changed mid-loop. The name is
			// unregistered first, then the table is removed, then references are dropped; with a
			// null Worksheet the references step is skipped.
			foreach (TableModel removed in list)
			{
				removed.UnregisterName();
				this.Tables.Remove(removed);
				bool flag2 = this.Worksheet != null;
				if (flag2)
				{
					this.Worksheet.Workbook.CalculationEngine.RemoveSheetReferences(removed.Name);
				}
			}
		}

		/// <summary>
		/// Forwards start and count to each table's InsertColumns; the table model decides the
		/// adjustment.
		/// </summary>
		public void DeleteRows(int start, int count)
		{
			foreach (TableModel table in this.Tables)
			{
				table.InsertColumns(start, count);
			}
		}

		/// <summary>
		/// Tables whose columns lie entirely inside [start, start + count) go through the same
		/// unregister, remove and drop-references sequence; the rest trim themselves through
		/// DeleteColumns.
		/// </summary>
		public void DeleteColumns(int start, int count)
		{
			List<TableModel> list = new List<TableModel>();
			foreach (TableModel table in this.Tables)
			{
				bool flag = table.Range.FirstColumn >= start && table.Range.EndColumn <= start + count;
				if (flag)
				{
					list.Add(table);
				}
				else
				{
					table.DeleteColumns(start, count);
				}
			}
			foreach (TableModel removed in list)
			{
				removed.UnregisterName();
				this.Tables.Remove(removed);
				bool flag2 = this.Worksheet != null;
				if (flag2)
				{
					this.Worksheet.Workbook.CalculationEngine.RemoveSheetReferences(removed.Name);
				}
			}
		}

		/// <summary>
		/// Widens a block to whole-table bounds. With byRows, the first table containing the block
		/// supplies the row span and the caller's columns are kept; otherwise the first table whose
		/// data area contains the block supplies the column span. For example, a table at Row 2,
		/// RowCount 10 covering column 3 turns the byRows block (4, 3, 2, 1) into (2, 3, 10, 1).
		/// With no match the block comes back unchanged.
		/// </summary>
		public CellRange4 AddRange(int row, int column, int rowCount, int columnCount, bool byRows)
		{
			CellRange4 range = new CellRange4(row, column, rowCount, columnCount);
			bool flag = byRows;
			CellRange4 result;
			if (flag)
			{
				foreach (TableModel table in this.Tables)
				{
					bool flag2 = table.Range.Contains(range);
					if (flag2)
					{
						result = new CellRange4(table.Range.Row, column, table.Range.RowCount, columnCount);
						return result;
					}
				}
			}
			else
			{
				foreach (TableModel table in this.Tables)
				{
					// The data area drops the top row when there is a header, so a block lying
					// only on the header row does not match.
					CellRange4 body = table.HasHeaderRow ? new CellRange4(table.Range.Row + 1, table.Range.Column, table.Range.RowCount - 1, table.Range.ColumnCount) : table.Range;
					bool flag3 = body.Contains(range);
					if (flag3)
					{
						result = new CellRange4(row, table.Range.Column, rowCount, table.Range.ColumnCount);
						return result;
					}
				}
			}
			result = range;
			return result;
		}

		/// <summary>
		/// With byRows, tables whose rows lie within the block's rows, or that contain the block,
		/// get InsertColumns(column, columnCount). Otherwise, tables whose columns lie within the
		/// block's columns, or whose data area contains the block, get ShiftRows(row, rowCount,
		/// false).
		/// </summary>
		public void CopyBlock(int row, int column, int rowCount, int columnCount, bool byRows)
		{
			bool flag = byRows;
			if (flag)
			{
				using (IEnumerator<TableModel> enumerator = this.Tables.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						TableModel table = enumerator.Current;
						bool flag2 = table.Range.FirstRow >= row && table.Range.EndRow <= row + rowCount;
						if (flag2)
						{
							table.InsertColumns(column, columnCount);
						}
						else
						{
							CellRange4 block = new CellRange4(row, column, rowCount, columnCount);
							bool flag3 = table.Range.Contains(block);
							if (flag3)
							{
								table.InsertColumns(column, columnCount);
							}
						}
					}
					// Leaves after the by-rows pass so the column pass below does not also run.
					return;
				}
			}
			foreach (TableModel table in this.Tables)
			{
				bool flag4 = table.Range.FirstColumn >= column && table.Range.EndColumn <= column + columnCount;
				if (flag4)
				{
					table.ShiftRows(row, rowCount, false);
				}
				else
				{
					CellRange4 body = table.HasHeaderRow ? new CellRange4(table.Range.Row + 1, table.Range.Column, table.Range.RowCount - 1, table.Range.ColumnCount) : table.Range;
					CellRange4 block = new CellRange4(row, column, rowCount, columnCount);
					bool flag5 = body.Contains(block);
					if (flag5)
					{
						table.ShiftRows(row, rowCount, false);
					}
				}
			}
		}

		/// <summary>
		/// Tables wholly inside the block are removed after the loop. Of the rest, byRows trims
		/// columns from tables whose rows lie inside the block's rows; otherwise rows are removed
		/// from tables whose columns lie inside the block's columns. Tables that only partly
		/// overlap in both directions are left unchanged.
		/// </summary>
		public void MoveBlock(int row, int column, int rowCount, int columnCount, bool byRows)
		{
			List<TableModel> list = new List<TableModel>();
			bool flag = byRows;
			if (flag)
			{
				foreach (TableModel table in this.Tables)
				{
					bool flag2 = table.Range.FirstRow >= row && table.Range.EndRow <= row + rowCount && table.Range.FirstColumn >= column && table.Range.EndColumn <= column + columnCount;
					if (flag2)
					{
						list.Add(table);
					}
					else
					{
						bool flag3 = table.Range.FirstRow >= row && table.Range.EndRow <= row + rowCount;
						if (flag3)
						{
							table.DeleteColumns(column, columnCount);
						}
					}
				}
			}
			else
			{
				foreach (TableModel table in this.Tables)
				{
					bool flag4 = table.Range.FirstColumn >= column && table.Range.EndColumn <= column + columnCount && table.Range.FirstRow >= row && table.Range.EndRow <= row + rowCount;
					if (flag4)
					{
						list.Add(table);
					}
					else
					{
						bool flag5 = table.Range.FirstColumn >= column && table.Range.EndColumn <= column + columnCount;
						if (flag5)
						{
							table.RemoveRows(row, rowCount);
						}
					}
				}
			}
			foreach (TableModel removed in list)
			{
				removed.UnregisterName();
				this.Tables.Remove(removed);
				bool flag6 = this.Worksheet != null;
				if (flag6)
				{
					this.Worksheet.Workbook.CalculationEngine.RemoveSheetReferences(removed.Name);
				}
			}
		}

		/// <summary>
		/// Tiles source across destination, with the number of whole copies in each direction found
		/// by integer division. A 2×3 source in a 5×7 destination is pasted 2×2 times, at row
		/// offsets 0 and 2 and column offsets 0 and 3, and the leftover cells get nothing. Source
		/// row and column counts must be nonzero or the division throws.
		/// </summary>
		public void Copy(CellRange4 source, CellRange4 destination, ISheetTables target)
		{
			int num = destination.RowCount / source.RowCount;
			int num2 = destination.ColumnCount / source.ColumnCount;
			for (int i = 0; i < num; i++)
			{
				for (int j = 0; j < num2; j++)
				{
					int num3 = destination.Row + source.RowCount * i;
					int num4 = destination.Column + source.ColumnCount * j;
					this.Copy(source, num3, num4, target);
				}
			}
		}

		/// <summary>
		/// Shared by Copy and Move in three passes: clear target tables that the pasted area would
		/// swallow, plan each source table's new position, then commit clones into target and
		/// rewrite names and formulas. The offset is destination minus source, computed once for
		/// every table.
		/// </summary>
		private void CopyTables(CellRange4 source, int row, int column, ISheetTables target, bool move)
		{
			CellRange4 destination = source;
			destination.Row = row;
			destination.Column = column;
			int num = destination.Row - source.Row;
			int num2 = destination.Column - source.Column;
			// Walks backward because matches are removed by index. A table fully under the
			// destination is dropped, unless the copy stays within this manager and the table also
			// touches source, since it is being copied or moved itself. A table that survives but
			// has its header row overwritten rebuilds its column names.
			for (int i = target.Tables.Count - 1; i >= 0; i--)
			{
				TableModel existing = target.Tables[i];
				bool flag = destination.Contains(existing.Range);
				if (flag)
				{
					bool flag2 = this == target && existing.Range.Intersects(source);
					if (flag2)
					{
						continue;
					}
					existing.UnregisterName();
					target.Tables.Remove(existing);
					bool flag3 = target.Worksheet != null;
					if (flag3)
					{
						target.Worksheet.Workbook.CalculationEngine.RemoveSheetReferences(existing.Name);
					}
				}
				else
				{
					bool y = existing.HasHeaderRow;
					if (y)
					{
						bool flag4 = existing.HeaderRange.Intersects(destination);
						if (flag4)
						{
							existing.RebuildColumnNames(false);
						}
					}
				}
			}
			// Within one workbook a move can keep the id and a copy must avoid a duplicate name;
			// across workbooks, formats and styles are also remapped at the end.
			bool flag5 = this.Worksheet.Workbook == target.Worksheet.Workbook;
			// Holds the target's table areas after the removals above; a source table is placed
			// only when its shifted range hits none of them.
			IntervalList occupied = target.GetSelection();
			Dictionary<TableModel, string> dictionary = new Dictionary<TableModel, string>();
			for (int j = this.Tables.Count - 1; j >= 0; j--)
			{
				TableModel table = this.Tables[j];
				CellRange4 range = table.Range;
				bool flag6 = source.Contains(range);
				if (flag6)
				{
					// Offset takes the column delta first, then the row delta.
					range.Offset(num2, num);
					bool flag7 = !occupied.Intersects(range);
					if (flag7)
					{
						bool flag8 = move;
						if (flag8)
						{
							// A move within this manager updates Range in place, and the filter
							// shift comes after so DataBodyRange reflects the new position.
							bool flag9 = this == target;
							if (flag9)
							{
								table.Range = range;
								this.OffsetAutoFilter(table, num2, num);
							}
							else
							{
								// A move to another manager clones the model. Within one workbook
								// the id is kept; across workbooks the id resets to 0 and a
								// clashing name is cleared to null.
								TableModel copy = table.Clone();
								copy.range = range;
								bool flag10 = flag5;
								if (flag10)
								{
									copy.uniqueId = table.UniqueId;
								}
								else
								{
									copy.uniqueId = 0;
									bool flag11 = target.Tables.ContainsName(table.Name);
									if (flag11)
									{
										copy.name = null;
									}
								}
								this.OffsetAutoFilter(copy, num2, num);
								// Clones are committed after the loop, keyed by the source table's
								// name, which the commit pass uses to find the original and to
								// rewrite formulas.
								dictionary.Add(copy, table.Name);
							}
						}
						else
						{
							// A copy always gets id 0. Its name is cleared within one workbook so
							// it does not repeat the source table's name, and across workbooks
							// only when the name clashes.
							TableModel copy2 = table.Clone();
							copy2.range = range;
							copy2.uniqueId = 0;
							bool flag12 = flag5;
							if (flag12)
							{
								copy2.name = null;
							}
							else
							{
								bool flag13 = target.Tables.ContainsName(table.Name);
								if (flag13)
								{
									copy2.name = null;
								}
							}
							this.OffsetAutoFilter(copy2, num2, num);
							dictionary.Add(copy2, table.Name);
						}
					}
				}
				else
				{
					// A table that contains the whole source but is not itself relocated moves the
					// formats of the pasted cells, provided no target table sits under the
					// destination.
					bool flag14 = range.Contains(source) && !occupied.Intersects(destination);
					if (flag14)
					{
						table.MoveFormats(source, row, column, target.Worksheet, move);
					}
				}
				// On a move, a table that stays behind but has its header inside the vacated
				// source rebuilds its column names.
				bool flag15 = move && !source.Contains(table.Range);
				if (flag15)
				{
					bool flag16 = table.HeaderRange.Intersects(source);
					if (flag16)
					{
						table.RebuildColumnNames(false);
					}
				}
			}
			// The as-cast gives null if CalculationOptions is not an ICalcEngine; only the copy
			// branch below uses engine.
			ICalcEngine engine = target.Worksheet.CalculationOptions as ICalcEngine;
			foreach (KeyValuePair<TableModel, string> keyValuePair in dictionary)
			{
				bool flag17 = move;
				if (flag17)
				{
					// Move commit: the original is found by name and unregistered before the clone
					// registers, so one table holds the name at a time; the original is removed
					// last.
					TableModel original = this.Tables[keyValuePair.Value];
					original.UnregisterName();
					target.Tables.Add(keyValuePair.Key);
					keyValuePair.Key.RegisterName();
					this.Tables.Remove(original);
				}
				else
				{
					// Copy commit: references inside the new range, plus each column's data and
					// totals formulas, are rewritten from the source name to the clone's name.
					target.Tables.Add(keyValuePair.Key);
					engine.RenameTableColumnInRanges(keyValuePair.Key.Range, keyValuePair.Value, keyValuePair.Key.Name);
					keyValuePair.Key.RegisterName();
					foreach (TableColumn tableColumn in keyValuePair.Key.Columns)
					{
						bool flag18 = tableColumn.DataFormulaValue != null;
						if (flag18)
						{
							tableColumn.DataFormulaValue = engine.RenameTableColumn(tableColumn.DataFormulaValue, keyValuePair.Value, keyValuePair.Key.Name);
						}
						bool flag19 = tableColumn.TotalsFormulaValue != null;
						if (flag19)
						{
							tableColumn.TotalsFormulaValue = engine.RenameTableColumn(tableColumn.TotalsFormulaValue, keyValuePair.Value, keyValuePair.Key.Name);
						}
					}
				}
				// Cross-workbook clones resolve their formats against the target workbook's layout
				// and copy their sort-state style into the clone's style sheet.
				bool flag20 = !flag5;
				if (flag20)
				{
					this.CopyTableFormats(keyValuePair.Key, keyValuePair.Key, target.Worksheet);
					keyValuePair.Key.SortState.Name = this.Workbook.CopyStyleTo(keyValuePair.Key.SortState.Name, keyValuePair.Key.StyleSheet);
				}
			}
		}

		public void Copy(CellRange4 source, int row, int column, ISheetTables target)
		{
			this.CopyTables(source, row, column, target, false);
		}

		public void Move(CellRange4 source, int row, int column, ISheetTables target)
		{
			this.CopyTables(source, row, column, target, true);
		}

		/// <summary>
		/// Resets the filter range to the table's current data body, then shifts each filter
		/// column's range by the same deltas; callers set the table's range first.
		/// </summary>
		private void OffsetAutoFilter(TableModel table, int columnOffset, int rowOffset)
		{
			table.CellFormats.Range = table.DataBodyRange;
			foreach (AutoFilterColumn2 filterColumn in table.CellFormats.Columns)
			{
				filterColumn.Range.Offset(columnOffset, rowOffset);
			}
		}

		/// <summary>
		/// True when row is a table's top row and column runs from its first column through Column
		/// + ColumnCount inclusive; for example, Column 2 with ColumnCount 3 accepts columns 2 to
		/// 5.
		/// </summary>
		public bool HasTableAt(int row, int column)
		{
			foreach (TableModel table in this.Tables)
			{
				bool flag = table.Range.Row == row && column >= table.Range.Column && column <= table.Range.Column + table.Range.ColumnCount;
				if (flag)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Re-reads the header text of tables whose header row meets the block, and flags every
		/// table whose header or data body meets it. Each flagged table notifies its listeners
		/// once, since the HashSet drops duplicates.
		/// </summary>
		public void RefreshTable(int row, int column, int rowCount, int columnCount)
		{
			HashSet<TableModel> hashSet = new HashSet<TableModel>();
			CellRange4 block = new CellRange4(row, column, rowCount, columnCount);
			foreach (TableModel table in this.Tables)
			{
				bool y = table.HasHeaderRow;
				if (y)
				{
					CellRange4 header = table.HeaderRange;
					header.IntersectWith(block);
					bool flag = !header.IsEmpty;
					if (flag)
					{
						for (int i = header.FirstColumn; i < header.EndColumn; i++)
						{
							object obj = this.Worksheet.GetValue(header.Row, i, false, true);
							string text = null;
							bool flag2 = obj != null;
							if (flag2)
							{
								text = obj.ToString();
							}
							// Sheet column i maps to column index i − table.Range.Column, so sheet
							// column 7 in a table starting at column 4 is column 3; an empty cell
							// sets a null name.
							table.Columns[i - table.Range.Column].SetName(text);
						}
						hashSet.Add(table);
						// Skips the body test because the table is already flagged.
						continue;
					}
				}
				bool flag3 = table.DataBodyRange.Intersects(block);
				if (flag3)
				{
					hashSet.Add(table);
				}
			}
			using (HashSet<TableModel>.Enumerator enumerator = hashSet.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					TableModel changed = enumerator.Current;
					changed.NotifyListeners();
				}
			}
		}

		/// <summary>
		/// Clears table structure under the given ranges, walking backward because matches are
		/// removed by index. A table fully inside a range is unregistered and removed. Unless
		/// keepCells is set, its area goes to AddRangeRegion; when notify is set, its name
		/// references are dropped and its listeners are told after the loop. A partly covered table
		/// rebuilds its column names if its header is touched.
		/// </summary>
		public void ApplyTables(IEnumerable<CellRange4> ranges, bool notify = true, bool keepCells = false)
		{
			List<TableModel> list = new List<TableModel>();
			for (int i = this.Tables.Count - 1; i >= 0; i--)
			{
				TableModel table = this.Tables[i];
				foreach (CellRange4 range in ranges)
				{
					range.Normalize();
					bool flag = range.Contains(table.Range);
					if (flag)
					{
						table.UnregisterName();
						this.Tables.Remove(table);
						bool flag2 = this.Worksheet != null;
						if (flag2)
						{
							CellRange4 tableRange = table.Range;
							bool flag3 = !keepCells;
							if (flag3)
							{
								this.Worksheet.AddRangeRegion(tableRange.Row, tableRange.Column, tableRange.RowCount, tableRange.ColumnCount, notify);
							}
							bool flag4 = notify;
							if (flag4)
							{
								this.Worksheet.Workbook.CalculationEngine.RemoveSheetReferences(table.Name);
							}
						}
						list.Add(table);
					}
					else
					{
						bool flag5 = range.Intersects(table.HeaderRange);
						if (flag5)
						{
							table.RebuildColumnNames(false);
						}
						CellRange4 body = table.DataBodyRange;
						CellRange4 part = range;
						part.IntersectWith(body);
						// When a range covers the full height of the data body over some columns,
						// those columns lose their data formulas. With a body starting at column 3
						// and a part starting at column 5, clearing begins at column index 2.
						bool flag6 = !part.IsEmpty && part.FirstRow == body.FirstRow && part.EndRow == body.EndRow;
						if (flag6)
						{
							for (int j = 0; j < part.ColumnCount; j++)
							{
								table.Columns[part.FirstColumn + j - body.FirstColumn].DataFormulaValue = null;
							}
						}
					}
				}
			}
			bool flag7 = notify;
			if (flag7)
			{
				foreach (TableModel removed in list)
				{
					removed.NotifyListeners();
				}
			}
		}

		/// <summary>
		/// Builds a run list from each table's named styles over the part of range that table
		/// covers; tables that do not overlap range add nothing.
		/// </summary>
		public RunList<string> GetTableNames(CellRange4 range)
		{
			RunList<string> names = new RunList<string>();
			foreach (TableModel table in this.Tables)
			{
				CellRange4 part = range;
				part.IntersectWith(table.Range);
				bool flag = !part.IsEmpty;
				if (flag)
				{
					names.Overlay(table.GetNamedStyles(part));
				}
			}
			return names;
		}

		/// <summary>
		/// Single-cell lookup through the region overload with useDefault true. It returns the
		/// format that the first run's tag indexes in map.Values, or null when the map is null or
		/// empty.
		/// </summary>
		public CellFormat3 GetBuffer(int row, int column)
		{
			IntervalList regions = new IntervalList();
			regions.AddRegion(new CellRange4(row, column, 1, 1));
			RangeMap3<CellFormat3> map = this.GetBuffer(regions, true);
			bool flag = map == null || map.IsEmpty;
			CellFormat3 result;
			if (flag)
			{
				result = null;
			}
			else
			{
				result = map.Values[map.Ranges[0].Values[0].Tag];
			}
			return result;
		}

		public RangeMap3<CellFormat3> GetBuffer(IntervalList regions, bool useDefault)
		{
			return this.GetBuffer(regions, useDefault, false);
		}

		/// <summary>
		/// For each table, regions are cloned and clipped to the table's range, and styles are
		/// built over the bounding rectangle of the clipped part. Afterwards every resulting format
		/// loses its diagonal borders: the diagonal edge, the up and down flags and the diagonal
		/// bits of EdgeFlags are all cleared.
		/// </summary>
		public RangeMap3<CellFormat3> GetBuffer(IntervalList regions, bool useDefault, bool exact)
		{
			RangeMap3<CellFormat3> map = new RangeMap3<CellFormat3>();
			foreach (TableModel table in this.Tables)
			{
				IntervalList part = regions.Clone();
				part.KeepOnly(table.Range);
				bool flag = !part.IsEmpty;
				if (flag)
				{
					map.Assign(table.BuildCellStyles(part.Bounds, useDefault, exact));
				}
			}
			map.AddSpan(regions.Clone());
			foreach (CellFormat3 format in map.Values)
			{
				bool flag2 = format.Border != null && (format.Border.EdgeFlags & (BorderEdges.Diagonal | BorderEdges.DiagonalDown | BorderEdges.DiagonalUp)) != 0;
				if (flag2)
				{
					format.Border.DiagonalBorder = default(BorderEdge);
					format.Border.DiagonalUp = false;
					format.Border.DiagonalDown = false;
					format.Border.EdgeFlags &= ~(BorderEdges.Diagonal | BorderEdges.DiagonalDown | BorderEdges.DiagonalUp);
				}
			}
			return map;
		}

		/// <summary>
		/// Gathers each table's vertical border lines for range, then calls RemoveRegion with
		/// range.
		/// </summary>
		public RangeMap3<BorderLine2> GetSpanItems(CellRange4 range)
		{
			RangeMap3<BorderLine2> map = new RangeMap3<BorderLine2>();
			foreach (TableModel table in this.Tables)
			{
				map.Assign(table.GetVerticalBorderLines(range));
			}
			map.RemoveRegion(range);
			return map;
		}

		/// <summary>
		/// Horizontal counterpart of GetSpanItems: gathers each table's horizontal border lines,
		/// then calls RemoveRegion with range.
		/// </summary>
		public RangeMap3<BorderLine2> GetSpanInfo(CellRange4 range)
		{
			RangeMap3<BorderLine2> map = new RangeMap3<BorderLine2>();
			foreach (TableModel table in this.Tables)
			{
				map.Assign(table.GetHorizontalBorderLines(range));
			}
			map.RemoveRegion(range);
			return map;
		}

		/// <summary>
		/// Returns the name of the first table whose range contains the cell, otherwise null;
		/// ContainsCell takes the column before the row.
		/// </summary>
		public string GetDisplayValue(int row, int column)
		{
			foreach (TableModel table in this.Tables)
			{
				bool flag = table.Range.ContainsCell(column, row);
				if (flag)
				{
					return table.Name;
				}
			}
			return null;
		}

		/// <summary>
		/// Highest table id in the workbook; ForWorksheet adds 1 to it to get each new clone's id.
		/// </summary>
		public int GetWorkbookIndex()
		{
			return this.Worksheet.Workbook.MaxTableId();
		}

		/// <summary>
		/// Union of all table ranges; CopyTables uses the target's union so tables are not placed
		/// over existing ones.
		/// </summary>
		public IntervalList GetSelection()
		{
			IntervalList regions = new IntervalList();
			foreach (TableModel table in this.Tables)
			{
				regions.AddRegion(table.Range);
			}
			return regions;
		}

		/// <summary>
		/// Copies every table on this sheet into worksheet's manager, replacing whatever tables it
		/// had. Each clone's id is one above the target workbook's current maximum and is recorded
		/// in Indexes against the source id. A clone gets a generated name when both sheets share a
		/// workbook or the name is taken. The clone's name is then registered, and sheet-wide
		/// references, sheet-name uses, column formulas and defined names are rewritten from the
		/// old name to the new one.
		/// </summary>
		public TableManager ForWorksheet(Worksheet4 worksheet)
		{
			TableManager target = (TableManager)worksheet.Tables;
			bool flag = this.Worksheet.Workbook == worksheet.Workbook;
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			bool flag2 = this.tables != null;
			if (flag2)
			{
				// Drops the target's existing tables; its Tables getter then starts a new empty
				// collection.
				target.tables = null;
				foreach (TableModel table in this.Tables)
				{
					TableModel copy = table.Clone();
					int id = table.UniqueId;
					copy.uniqueId = target.GetWorkbookIndex() + 1;
					this.Indexes.Add(table.UniqueId, copy.UniqueId);
					bool flag3 = flag || target.Tables.ContainsName(copy.Name);
					if (flag3)
					{
						copy.name = target.Tables.GenerateName();
					}
					target.Tables.Add(copy);
					ICalcEngine engine = worksheet.CalculationOptions as ICalcEngine;
					copy.RegisterName();
					engine.RenameTableColumnInRanges(CellRange4.EntireSheet, table.name, copy.name);
					try
					{
						engine.Workbook.ReplaceSheetName(table.name, copy.name);
					}
					catch (InvalidFormulaException ex)
					{
						// A formula error during renaming is rethrown with its message wrapped in
						// a defined-names message.
						throw new InvalidFormulaException("The formula in defined names is invalid! [" + ex.Message + "]");
					}
					foreach (TableColumn tableColumn in copy.Columns)
					{
						bool flag5 = tableColumn.DataFormulaValue != null;
						if (flag5)
						{
							tableColumn.DataFormulaValue = engine.RenameTableColumn(tableColumn.DataFormulaValue, table.name, copy.name);
						}
						bool flag6 = tableColumn.TotalsFormulaValue != null;
						if (flag6)
						{
							tableColumn.TotalsFormulaValue = engine.RenameTableColumn(tableColumn.TotalsFormulaValue, table.name, copy.name);
						}
					}
					this.Worksheet.Workbook.CalculationEngine.CopyDefinedName(table.name, copy.name, (IWorksheet3)this.Worksheet.CellData, (IWorksheet3)worksheet.CellData);
					worksheet.CalculationOptions.Invalidate();
					// Cross-workbook only: formats are resolved for the target, and each
					// sort-state style is copied once per source style name, with later tables
					// reusing the cached copied name. A null style name leaves the clone's name
					// null.
					bool flag7 = !flag;
					if (flag7)
					{
						this.CopyTableFormats(table, copy, worksheet);
						string text = null;
						bool flag8 = table.SortState.Name != null && !dictionary.TryGetValue(table.SortState.Name, out text);
						if (flag8)
						{
							text = this.Workbook.CopyStyleTo(table.SortState.Name, target.Workbook);
							dictionary.Add(table.SortState.Name, text);
						}
						copy.SortState.Name = text;
					}
				}
			}
			return target;
		}

		/// <summary>
		/// Resolves six table-level values from source, and three per-column values already on
		/// destination's columns, through this worksheet's ResolveFormat against the target sheet's
		/// workbook layout.
		/// </summary>
		private void CopyTableFormats(TableModel source, TableModel destination, Worksheet4 sheet)
		{
			ISheetCore layout = ((IWorksheetModel)sheet.Workbook.RenderContext).Layout;
			destination.RowSize = this.Worksheet.ResolveFormat(source.RowSize, layout);
			destination.ColumnOffset = this.Worksheet.ResolveFormat(source.ColumnOffset, layout);
			destination.HeaderOffset = this.Worksheet.ResolveFormat(source.HeaderOffset, layout);
			destination.borderStyleIndex = this.Worksheet.ResolveFormat(source.borderStyleIndex, layout);
			destination.totalsBorderIndex = this.Worksheet.ResolveFormat(source.totalsBorderIndex, layout);
			destination.TotalRowOffset = this.Worksheet.ResolveFormat(source.TotalRowOffset, layout);
			foreach (TableColumn tableColumn in destination.Columns)
			{
				tableColumn.SortIndex = this.Worksheet.ResolveFormat(tableColumn.SortIndex, layout);
				tableColumn.RowOffset = this.Worksheet.ResolveFormat(tableColumn.RowOffset, layout);
				tableColumn.ColumnOffset = this.Worksheet.ResolveFormat(tableColumn.ColumnOffset, layout);
			}
		}

		/// <summary>
		/// Writes each formula over the data cells of the column it names and skips names with no
		/// matching column. The range is the table's column at Index, minus the top row with a
		/// header and the bottom row with a totals row; for example, Row 10 and RowCount 6 with
		/// both rows becomes Row 11 and RowCount 4.
		/// </summary>
		public void UpdateNames(Dictionary<string, string> formulas, TableModel table, Worksheet4 sheet)
		{
			foreach (KeyValuePair<string, string> keyValuePair in formulas)
			{
				TableColumn tableColumn = table.Columns[keyValuePair.Key];
				bool flag = tableColumn != null;
				if (flag)
				{
					CellRange4 range = tableColumn.Table.Range;
					range.Column += tableColumn.Index;
					range.ColumnCount = 1;
					bool y = tableColumn.Table.HasHeaderRow;
					if (y)
					{
						range.Row++;
						range.RowCount--;
					}
					bool ab = tableColumn.Table.HasTotalsRow;
					if (ab)
					{
						range.RowCount--;
					}
					List<CellRange4> ranges = new List<CellRange4>
					{
						range
					};
					sheet.SetFormulaRange(ranges, keyValuePair.Value, false, true, null);
				}
			}
		}
	}
}
