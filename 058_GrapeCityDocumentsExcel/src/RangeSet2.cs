/*
 * Keeps a list of rectangular cell ranges for one worksheet and adjusts it when rows, columns or
 * cell blocks are inserted, deleted, copied or moved. A lazily built RunList registers each
 * range's region under its position in the list. Methods that change the list either clear that
 * index so the next read of Index rebuilds it, or, in AppendRange, extend it, so positions match
 * the current list order. The Can methods report whether an edit would cut a stored range, and the
 * matching edit methods shift, grow, trim or drop ranges. Copy and MoveRange work across two sets
 * through IRangeEditor.
 */
namespace GrapeCity.Documents.Excel
{
	internal class RangeSet2 : IRangeEditor, IAutoFilterHost
	{
		/// <summary>
		/// Only used to reach the worksheet's RangeManager when AddRanges validates new areas.
		/// </summary>
		private readonly Worksheet5 worksheet;

		/// <summary>
		/// Returns the live list, so in-place edits show through. Methods that assign a fresh list
		/// (DeleteRows, DeleteColumns, DeleteCellsInside, Reset) leave a reference fetched earlier
		/// holding the old contents.
		/// </summary>
		public System.Collections.Generic.List<CellRange4> Ranges
		{
			get
			{
				return this.ranges;
			}
		}

		/// <summary>
		/// Built on first read by registering every range under its list position, in list order.
		/// It is valid only while the list is unchanged, which is why mutating methods set it to
		/// null.
		/// </summary>
		public RunList<int> Index
		{
			get
			{
				bool flag = this.index == null;
				if (flag)
				{
					this.index = new RunList<int>();
					for (int i = 0; i < this.ranges.Count; i++)
					{
						this.index.SetRegion(this.ranges[i], i);
					}
				}
				return this.index;
			}
		}

		/// <summary>
		/// Bounds of all ranges within the full grid of 1048576 rows by 16384 columns.
		/// </summary>
		public CellRange4 UsedRange
		{
			get
			{
				return this.GetUsedRange(new CellRange4(0, 0, 1048576, 16384));
			}
		}

		/// <summary>
		/// Drops every range lying wholly inside area; ranges that only partly overlap stay.
		/// Walking from the end keeps the indices still to visit valid across RemoveAt.
		/// </summary>
		public void RemoveWithin(CellRange4 area)
		{
			for (int i = this.ranges.Count - 1; i >= 0; i--)
			{
				bool flag = area.Contains(this.ranges[i]);
				if (flag)
				{
					this.ranges.RemoveAt(i);
					this.index = null;
				}
			}
		}

		/// <summary>
		/// Returns Empty when no ranges are stored; otherwise the smallest box around them, from
		/// the lowest start to the highest end on each axis. Example: rows 2–4 (Row 2, RowCount 3,
		/// end 5) and rows 7–8 (end 9) give Row 2, RowCount 7.
		/// </summary>
		public CellRange4 GetUsedRange(CellRange4 area)
		{
			CellRange4 result = CellRange4.Empty;
			bool flag = this.ranges.Count > 0;
			if (flag)
			{
				int firstRow = 2147483647;
				int endRow = -2147483648;
				int firstColumn = 2147483647;
				int endColumn = -2147483648;
				foreach (CellRange4 range in this.Ranges)
				{
					range.IntersectWith(area);
					bool isEmpty = range.IsEmpty;
					if (!isEmpty)
					{
						// A range reaching the last row sets the start to -1, the marker that
						// IsValidRangeSet and AddRanges widen to all rows; endRow then tracks that
						// range's start. Example: a range from row 10 to the bottom gives Row -1
						// and RowCount 10 - (-1) = 11.
						bool flag2 = range.EndRow >= 1048576;
						if (flag2)
						{
							firstRow = -1;
							endRow = System.Math.Max(endRow, range.FirstRow);
						}
						else
						{
							firstRow = System.Math.Min(firstRow, range.FirstRow);
							endRow = System.Math.Max(endRow, range.EndRow);
						}
						// Same rule for a range reaching the last column.
						bool flag3 = range.EndColumn >= 16384;
						if (flag3)
						{
							firstColumn = -1;
							endColumn = System.Math.Max(endColumn, range.FirstColumn);
						}
						else
						{
							firstColumn = System.Math.Min(firstColumn, range.FirstColumn);
							endColumn = System.Math.Max(endColumn, range.EndColumn);
						}
					}
				}
				result.Row = firstRow;
				result.RowCount = endRow - firstRow;
				result.Column = firstColumn;
				result.ColumnCount = endColumn - firstColumn;
			}
			return result;
		}

		private System.Collections.Generic.List<CellRange4> ranges = new System.Collections.Generic.List<CellRange4>();

		private RunList<int> index;

		public RangeSet2(Worksheet5 worksheet)
		{
			this.worksheet = worksheet;
		}

		/// <summary>
		/// Allows the insert when it starts at or below the end row of the index bounds, or when
		/// pushing that end down by count still fits in 1048576 rows. Example: with end 1048575 and
		/// count 2 it returns false unless row &gt;= 1048575.
		/// </summary>
		public bool CanInsertRows(int row, int count)
		{
			int lastRow = this.Index.Bounds.EndRow;
			return row >= lastRow || lastRow + count <= 1048576;
		}

		/// <summary>
		/// The arithmetic here and below treats EndRow and EndColumn as one past the last row or
		/// column. Ranges starting at or below row move down by count, ranges that row cuts
		/// strictly inside grow by count, and ranges above are untouched. Example: inserting 2 rows
		/// at 5 moves a range starting at row 5 to row 7 and stretches Row 3, RowCount 4 to
		/// RowCount 6.
		/// </summary>
		public void ShiftRowsDown(int row, int count)
		{
			for (int i = 0; i < this.ranges.Count; i++)
			{
				CellRange4 range = this.ranges[i];
				bool flag = row <= range.FirstRow;
				if (flag)
				{
					range.Offset(0, count);
					// CellRange4 is a struct, so the changed copy has to be written back into the
					// list.
					this.ranges[i] = range;
					this.index = null;
				}
				else
				{
					bool flag2 = row < range.EndRow;
					if (flag2)
					{
						range.RowCount += count;
						this.ranges[i] = range;
						this.index = null;
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the list: ranges after the deleted band move up, ranges it covers completely
		/// are dropped, and ranges it cuts lose the deleted rows. Ranges with RowCount 0 are left
		/// out of the new list.
		/// </summary>
		public void DeleteRows(int row, int count)
		{
			int end = row + count;
			System.Collections.Generic.List<CellRange4> list = new System.Collections.Generic.List<CellRange4>();
			for (int i = 0; i < this.ranges.Count; i++)
			{
				CellRange4 range = this.ranges[i];
				bool flag = range.RowCount != 0;
				if (flag)
				{
					bool flag2 = row <= range.FirstRow;
					if (flag2)
					{
						bool flag3 = end <= range.FirstRow;
						if (flag3)
						{
							range.Offset(0, -count);
						}
						else
						{
							bool flag4 = end >= range.EndRow;
							if (flag4)
							{
								continue;
							}
							// The range starts inside the band and runs past it, so it now starts
							// at row and keeps only the rows after end. Example: deleting rows 3–4
							// (end 5) from Row 4, RowCount 4 (end 8) gives Row 3, RowCount 3.
							range.RowCount = range.EndRow - end;
							range.Row = row;
						}
					}
					else
					{
						bool flag5 = row < range.EndRow;
						if (flag5)
						{
							// The range starts above the band and loses the overlap. Example: Row
							// 1, RowCount 4 (end 5) with row 3 and end 5 loses min(5, 5) - 3 = 2
							// rows, leaving RowCount 2.
							int removed = System.Math.Min(end, range.EndRow) - row;
							range.RowCount -= removed;
						}
					}
					list.Add(range);
				}
			}
			this.ranges = list;
			this.index = null;
		}

		/// <summary>
		/// Column counterpart of CanInsertRows, checked against the 16384-column limit.
		/// </summary>
		public bool CanInsertColumns(int column, int count)
		{
			int lastColumn = this.Index.Bounds.EndColumn;
			return column >= lastColumn || lastColumn + count <= 16384;
		}

		/// <summary>
		/// Column counterpart of ShiftRowsDown; Offset takes the column shift as its first
		/// argument.
		/// </summary>
		public void ShiftColumnsRight(int column, int count)
		{
			for (int i = 0; i < this.ranges.Count; i++)
			{
				CellRange4 range = this.ranges[i];
				bool flag = column <= range.FirstColumn;
				if (flag)
				{
					range.Offset(count, 0);
					this.ranges[i] = range;
					this.index = null;
				}
				else
				{
					bool flag2 = column < range.EndColumn;
					if (flag2)
					{
						range.ColumnCount += count;
						this.ranges[i] = range;
						this.index = null;
					}
				}
			}
		}

		/// <summary>
		/// Column counterpart of DeleteRows, with the same move, drop and trim cases.
		/// </summary>
		public void DeleteColumns(int column, int count)
		{
			int end = column + count;
			System.Collections.Generic.List<CellRange4> list = new System.Collections.Generic.List<CellRange4>();
			for (int i = 0; i < this.ranges.Count; i++)
			{
				CellRange4 range = this.ranges[i];
				bool flag = range.RowCount != 0;
				if (flag)
				{
					bool flag2 = column <= range.FirstColumn;
					if (flag2)
					{
						bool flag3 = end <= range.FirstColumn;
						if (flag3)
						{
							range.Offset(-count, 0);
						}
						else
						{
							bool flag4 = end >= range.EndColumn;
							if (flag4)
							{
								continue;
							}
							// Example: deleting columns 2–3 (end 4) from Column 3, ColumnCount 3
							// (end 6) gives Column 2, ColumnCount 2.
							range.ColumnCount = range.EndColumn - end;
							range.Column = column;
						}
					}
					else
					{
						bool flag5 = column < range.EndColumn;
						if (flag5)
						{
							int removed = System.Math.Min(end, range.EndColumn) - column;
							range.ColumnCount -= removed;
						}
					}
					list.Add(range);
				}
			}
			this.ranges = list;
			this.index = null;
		}

		/// <summary>
		/// Returns false when shifting area would split a stored range. For a horizontal shift, a
		/// range that ends right of area's first column blocks when area's top or bottom edge lies
		/// strictly inside its row span; a vertical shift tests columns the same way. Edges that
		/// line up with a range's own edges do not block. Example: area Row 2, end 6 against a
		/// range Row 4, end 8: 6 lies strictly between 4 and 8, so the result is false.
		/// </summary>
		public bool CanPlaceRange(CellRange4 area, bool horizontal)
		{
			for (int i = 0; i < this.ranges.Count; i++)
			{
				CellRange4 range = this.ranges[i];
				bool flag = horizontal;
				if (flag)
				{
					bool flag2 = area.FirstColumn < range.EndColumn;
					if (flag2)
					{
						bool flag3 = (area.FirstRow > range.FirstRow && area.FirstRow < range.EndRow) || (area.EndRow > range.FirstRow && area.EndRow < range.EndRow);
						if (flag3)
						{
							return false;
						}
					}
				}
				else
				{
					bool flag4 = area.FirstRow < range.EndRow;
					if (flag4)
					{
						bool flag5 = (area.FirstColumn > range.FirstColumn && area.FirstColumn < range.EndColumn) || (area.EndColumn > range.FirstColumn && area.EndColumn < range.EndColumn);
						if (flag5)
						{
							return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Runs the same test as CanPlaceRange; DeleteCellsInside calls this one.
		/// </summary>
		public bool CanPlaceRangeChecked(CellRange4 area, bool horizontal)
		{
			for (int i = 0; i < this.ranges.Count; i++)
			{
				CellRange4 range = this.ranges[i];
				bool flag = horizontal;
				if (flag)
				{
					bool flag2 = area.FirstColumn < range.EndColumn;
					if (flag2)
					{
						bool flag3 = (area.FirstRow > range.FirstRow && area.FirstRow < range.EndRow) || (area.EndRow > range.FirstRow && area.EndRow < range.EndRow);
						if (flag3)
						{
							return false;
						}
					}
				}
				else
				{
					bool flag4 = area.FirstRow < range.EndRow;
					if (flag4)
					{
						bool flag5 = (area.FirstColumn > range.FirstColumn && area.FirstColumn < range.EndColumn) || (area.EndColumn > range.FirstColumn && area.EndColumn < range.EndColumn);
						if (flag5)
						{
							return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Does nothing when CanPlaceRange refuses. Otherwise, on a horizontal shift only ranges
		/// whose rows lie within area's rows react. Those starting at or right of area's first
		/// column move right by its ColumnCount, and those it cuts grow by that much. A vertical
		/// shift does the same with rows.
		/// </summary>
		public void ShiftCellsInside(int row, int column, int rowCount, int columnCount, bool horizontal)
		{
			CellRange4 area = new CellRange4
			{
				Row = row,
				Column = column,
				RowCount = rowCount,
				ColumnCount = columnCount
			};
			bool flag = this.CanPlaceRange(area, horizontal);
			if (flag)
			{
				for (int i = 0; i < this.ranges.Count; i++)
				{
					CellRange4 range = this.ranges[i];
					bool flag2 = horizontal;
					if (flag2)
					{
						bool flag3 = area.FirstRow <= range.FirstRow && area.EndRow >= range.EndRow;
						if (flag3)
						{
							bool flag4 = area.FirstColumn <= range.FirstColumn;
							if (flag4)
							{
								range.Offset(area.ColumnCount, 0);
								this.index = null;
							}
							else
							{
								bool flag5 = area.FirstColumn < range.EndColumn;
								if (flag5)
								{
									range.ColumnCount += area.ColumnCount;
									this.index = null;
								}
							}
						}
					}
					else
					{
						bool flag6 = area.FirstColumn <= range.FirstColumn && area.EndColumn >= range.EndColumn;
						if (flag6)
						{
							bool flag7 = area.FirstRow <= range.FirstRow;
							if (flag7)
							{
								range.Offset(0, area.RowCount);
								this.index = null;
							}
							else
							{
								bool flag8 = area.FirstRow < range.EndRow;
								if (flag8)
								{
									range.RowCount += area.RowCount;
									this.index = null;
								}
							}
						}
					}
					// Every range, changed or not, is written back because range is a struct copy.
					this.ranges[i] = range;
				}
			}
		}

		/// <summary>
		/// Does nothing when CanPlaceRangeChecked refuses. Otherwise it works like DeleteColumns or
		/// DeleteRows, but only on ranges whose span on the other axis lies within area. Ranges
		/// after the block move back, ranges it covers are dropped, and ranges it cuts are trimmed.
		/// </summary>
		public void DeleteCellsInside(int row, int column, int rowCount, int columnCount, bool horizontal)
		{
			CellRange4 area = new CellRange4
			{
				Row = row,
				Column = column,
				RowCount = rowCount,
				ColumnCount = columnCount
			};
			bool flag = this.CanPlaceRangeChecked(area, horizontal);
			if (flag)
			{
				System.Collections.Generic.List<CellRange4> list = new System.Collections.Generic.List<CellRange4>();
				for (int i = 0; i < this.ranges.Count; i++)
				{
					CellRange4 range = this.ranges[i];
					bool flag2 = horizontal;
					if (flag2)
					{
						bool flag3 = area.FirstRow <= range.FirstRow && area.EndRow >= range.EndRow;
						if (flag3)
						{
							bool flag4 = area.FirstColumn <= range.FirstColumn;
							if (flag4)
							{
								bool flag5 = area.EndColumn <= range.FirstColumn;
								if (flag5)
								{
									range.Offset(-area.ColumnCount, 0);
								}
								else
								{
									bool flag6 = area.EndColumn >= range.EndColumn;
									if (flag6)
									{
										continue;
									}
									range.ColumnCount = range.EndColumn - area.EndColumn;
									range.Column = area.FirstColumn;
								}
							}
							else
							{
								bool flag7 = area.FirstColumn < range.EndColumn;
								if (flag7)
								{
									// Example: area columns 2–4 (end 5) and a range Column 1, end
									// 4 remove min(5, 4) - 2 = 2 columns, leaving ColumnCount 1.
									int removedColumns = System.Math.Min(area.EndColumn, range.EndColumn) - area.FirstColumn;
									range.ColumnCount -= removedColumns;
								}
							}
						}
					}
					else
					{
						bool flag8 = area.FirstColumn <= range.FirstColumn && area.EndColumn >= range.EndColumn;
						if (flag8)
						{
							bool flag9 = area.FirstRow <= range.FirstRow;
							if (flag9)
							{
								bool flag10 = area.EndRow <= range.FirstRow;
								if (flag10)
								{
									range.Offset(0, -area.RowCount);
								}
								else
								{
									bool flag11 = area.EndRow >= range.EndRow;
									if (flag11)
									{
										continue;
									}
									range.RowCount = range.EndRow - area.EndRow;
									range.Row = area.FirstRow;
								}
							}
							else
							{
								bool flag12 = area.FirstRow < range.EndRow;
								if (flag12)
								{
									int removedRows = System.Math.Min(area.EndRow, range.EndRow) - area.FirstRow;
									range.RowCount -= removedRows;
								}
							}
						}
					}
					list.Add(range);
				}
				this.ranges = list;
				this.index = null;
			}
		}

		/// <summary>
		/// Always true for a source spanning entire rows or columns. Otherwise every range in
		/// editor that target touches must lie wholly inside target. When editor is this very set,
		/// a range that source touches must also lie wholly inside source, so no range ends up half
		/// inside.
		/// </summary>
		public bool CanMergeInto(CellRange4 source, CellRange4 target, IRangeEditor editor)
		{
			bool isEntire = source.IsEntireRow || source.IsEntireColumn;
			bool result;
			if (isEntire)
			{
				result = true;
			}
			else
			{
				foreach (CellRange4 existing in editor.Ranges)
				{
					bool flag = target.Intersects(existing);
					if (flag)
					{
						bool flag2 = target.Contains(existing);
						if (!flag2)
						{
							result = false;
							return result;
						}
						bool flag3 = !object.ReferenceEquals(this, editor) || !source.Intersects(existing) || source.Contains(existing);
						if (!flag3)
						{
							result = false;
							return result;
						}
					}
				}
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Same checks as CanMergeInto, applied to the destination: source's size placed at row and
		/// column.
		/// </summary>
		public bool CanMoveTo(CellRange4 source, int row, int column, IRangeEditor editor)
		{
			bool isEntire = source.IsEntireRow || source.IsEntireColumn;
			bool result;
			if (isEntire)
			{
				result = true;
			}
			else
			{
				CellRange4 rangeDest = source;
				rangeDest.Row = row;
				rangeDest.Column = column;
				foreach (CellRange4 existing in editor.Ranges)
				{
					bool flag = rangeDest.Intersects(existing);
					if (flag)
					{
						bool flag2 = rangeDest.Contains(existing);
						if (!flag2)
						{
							result = false;
							return result;
						}
						bool flag3 = !object.ReferenceEquals(this, editor) || !source.Intersects(existing) || source.Contains(existing);
						if (!flag3)
						{
							result = false;
							return result;
						}
					}
				}
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Like CanMoveTo but with no shortcut for entire rows or columns. Within one set, any
		/// range at the destination that also touches source refuses the move. Any own range that
		/// source cuts without containing also refuses it.
		/// </summary>
		public bool CanMoveAcross(CellRange4 source, int row, int column, IRangeEditor editor)
		{
			CellRange4 rangeDest = source;
			rangeDest.Row = row;
			rangeDest.Column = column;
			foreach (CellRange4 existing in editor.Ranges)
			{
				bool flag = rangeDest.Intersects(existing);
				if (flag)
				{
					bool flag2 = rangeDest.Contains(existing);
					if (!flag2)
					{
						return false;
					}
					bool flag3 = !object.ReferenceEquals(this, editor) || !source.Intersects(existing);
					if (!flag3)
					{
						return false;
					}
				}
			}
			foreach (CellRange4 range in this.Ranges)
			{
				bool flag4 = source.Intersects(range) && !source.Contains(range);
				if (flag4)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// editor must be a RangeSet2, or the cast throws InvalidCastException. Ranges wholly
		/// inside target are removed from the target set before anything is copied.
		/// </summary>
		public void Copy(CellRange4 source, CellRange4 target, IRangeEditor editor)
		{
			RangeSet2 targetSet = (RangeSet2)editor;
			targetSet.RemoveWithin(target);
			System.Collections.Generic.List<CellRange4> list = new System.Collections.Generic.List<CellRange4>();
			// For whole-row or whole-column sources only ranges wholly inside source are copied.
			// Otherwise a range is taken when its first cell lies in source; it is clipped to
			// source and kept only if the clipped part spans more than one cell.
			bool isEntire = source.IsEntireRow || source.IsEntireColumn;
			if (isEntire)
			{
				foreach (CellRange4 range in this.EnumerateOverlapping(source))
				{
					bool flag = source.Contains(range);
					if (flag)
					{
						list.Add(range);
					}
				}
			}
			else
			{
				foreach (CellRange4 range in this.EnumerateOverlapping(source))
				{
					bool flag2 = source.Intersects(range) && source.ContainsCell(range.Column, range.Row);
					if (flag2)
					{
						CellRange4 clipped = range;
						clipped.IntersectWith(source);
						bool flag3 = clipped.RowCount > 1 || clipped.ColumnCount > 1;
						if (flag3)
						{
							list.Add(clipped);
						}
					}
				}
			}
			bool flag4 = list.Count > 0;
			if (flag4)
			{
				// Copies tile target in whole multiples of source, and integer division drops any
				// remainder. Example: a source of 2 rows by 3 columns and a target of 5 by 6 give
				// 2 by 2 tiles, and the fifth row gets none.
				int rowRepeats = target.RowCount / source.RowCount;
				int columnRepeats = target.ColumnCount / source.ColumnCount;
				System.Collections.Generic.List<CellRange4> pending = new System.Collections.Generic.List<CellRange4>();
				// When copying within one set onto an overlapping target, each copy is added at
				// once. Because index is cleared, the next EnumerateOverlapping rebuilds it and
				// sees that copy. In every other case copies wait in pending and are appended
				// together.
				bool flag5 = object.ReferenceEquals(this, targetSet) && target.Intersects(source);
				for (int i = 0; i < rowRepeats; i++)
				{
					int rowOffset = target.Row - source.Row + i * source.RowCount;
					for (int j = 0; j < columnRepeats; j++)
					{
						int columnOffset = target.Column - source.Column + j * source.ColumnCount;
						for (int k = 0; k < list.Count; k++)
						{
							CellRange4 moved = list[k];
							moved.Offset(columnOffset, rowOffset);
							bool flag6 = false;
							// For whole-row or whole-column sources, a copy is skipped when it
							// would touch a target range that sticks out of the shifted source
							// block.
							bool isEntireSource = source.IsEntireRow || source.IsEntireColumn;
							if (isEntireSource)
							{
								CellRange4 shiftedSource = source;
								shiftedSource.Offset(columnOffset, rowOffset);
								foreach (CellRange4 other in editor.EnumerateOverlapping(shiftedSource))
								{
									bool flag7 = !shiftedSource.Contains(other) && moved.Intersects(other);
									if (flag7)
									{
										flag6 = true;
										break;
									}
								}
							}
							bool flag8 = flag6;
							if (!flag8)
							{
								bool flag9 = flag5;
								if (flag9)
								{
									targetSet.ranges.Add(moved);
									targetSet.index = null;
								}
								else
								{
									pending.Add(moved);
								}
							}
						}
					}
				}
				// Appending straight to the list bypasses AddRanges, so copies are neither
				// validated nor merged.
				bool flag10 = pending.Count > 0;
				if (flag10)
				{
					targetSet.ranges.AddRange(pending);
					targetSet.index = null;
				}
			}
		}

		/// <summary>
		/// Copies to a target of source's size whose top-left corner is at row and column.
		/// </summary>
		public void Copy(CellRange4 source, int row, int column, IRangeEditor editor)
		{
			CellRange4 target = source;
			target.Row = row;
			target.Column = column;
			this.Copy(source, target, editor);
		}

		/// <summary>
		/// Does nothing unless CanMoveAcross allows the move. Editor ranges wholly inside the
		/// destination are removed first. Then this set's ranges wholly inside source are removed,
		/// offset by the move, and handed to editor.AddRanges, which merges them.
		/// </summary>
		public void MoveRange(CellRange4 source, int row, int column, IRangeEditor editor)
		{
			bool flag = this.CanMoveAcross(source, row, column, editor);
			if (flag)
			{
				CellRange4 destination = source;
				destination.Row = row;
				destination.Column = column;
				int rowOffset = row - source.Row;
				int columnOffset = column - source.Column;
				// Takes a snapshot of editor.Ranges because RemoveRange changes the list being
				// walked.
				System.Collections.Generic.List<CellRange4> list = System.Linq.Enumerable.ToList<CellRange4>(editor.Ranges);
				for (int i = list.Count - 1; i >= 0; i--)
				{
					CellRange4 existing = list[i];
					bool flag2 = destination.Contains(existing);
					if (flag2)
					{
						list.RemoveAt(i);
						editor.RemoveRange(existing);
					}
				}
				System.Collections.Generic.List<CellRange4> list2 = new System.Collections.Generic.List<CellRange4>();
				System.Collections.Generic.List<CellRange4> list3 = System.Linq.Enumerable.ToList<CellRange4>(this.Ranges);
				for (int j = list3.Count - 1; j >= 0; j--)
				{
					CellRange4 range = list3[j];
					bool flag3 = source.Intersects(range) && source.Contains(range);
					if (flag3)
					{
						list3.RemoveAt(j);
						this.RemoveRange(range);
						range.Offset(columnOffset, rowOffset);
						list2.Add(range);
					}
				}
				editor.AddRanges(list2);
			}
		}

		/// <summary>
		/// Grows area until no stored range sticks out of it, repeating because absorbing one range
		/// can make area touch others. Example: area rows 0–1 touches a range at rows 1–3, so it
		/// grows to rows 0–3; if that touches rows 3–6 it grows again. Returns area unchanged when
		/// the set is empty or when both Row and Column are negative.
		/// </summary>
		public CellRange4 ExpandRange(CellRange4 area)
		{
			bool flag = this.ranges.Count == 0;
			CellRange4 result;
			if (flag)
			{
				result = area;
			}
			else
			{
				bool flag2 = area.Row < 0 && area.Column < 0;
				if (flag2)
				{
					result = area;
				}
				else
				{
					bool flag3 = true;
					while (flag3)
					{
						flag3 = false;
						System.Collections.Generic.IEnumerable<CellRange4> enumerable = this.EnumerateOverlapping(area);
						foreach (CellRange4 range in enumerable)
						{
							bool flag4 = !area.Contains(range);
							if (flag4)
							{
								flag3 = true;
								break;
							}
						}
						bool flag5 = flag3;
						if (flag5)
						{
							// enumerable is lazy and was created with the area as it stood before
							// this pass, so it re-reads the index for that earlier area.
							foreach (CellRange4 range2 in enumerable)
							{
								area.ExpandToInclude(range2);
							}
						}
					}
					result = area;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns false at once for an empty set without building the index; otherwise asks the
		/// index about each area and stops at the first hit.
		/// </summary>
		public bool IntersectsAny(System.Collections.Generic.IEnumerable<CellRange4> areas)
		{
			bool flag = this.ranges.Count == 0;
			bool result;
			if (flag)
			{
				result = false;
			}
			else
			{
				foreach (CellRange4 area in areas)
				{
					bool flag2 = this.Index.Intersects(area);
					if (flag2)
					{
						return true;
					}
				}
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Returns Empty for an empty set, for a negative position, or when the index reports the
		/// flag as set; otherwise returns the range stored at that position.
		/// </summary>
		public CellRange4 GetRangeAt(int row, int column)
		{
			bool flag = this.ranges.Count == 0;
			CellRange4 result;
			if (flag)
			{
				result = CellRange4.Empty;
			}
			else
			{
				bool flag2 = false;
				int position = this.Index.GetValueFlagged(row, column, out flag2);
				bool flag3 = position < 0 | flag2;
				if (flag3)
				{
					result = CellRange4.Empty;
				}
				else
				{
					result = this.ranges[position];
				}
			}
			return result;
		}

		/// <summary>
		/// Returns false when there are no areas. A negative Row or Column is widened to every row
		/// or column, then every pair is compared, so any two overlapping areas make the set
		/// invalid. The stored ranges are not consulted.
		/// </summary>
		public bool IsValidRangeSet(System.Collections.Generic.IEnumerable<CellRange4> areas)
		{
			bool flag = !System.Linq.Enumerable.Any<CellRange4>(areas);
			bool result;
			if (flag)
			{
				result = false;
			}
			else
			{
				System.Collections.Generic.List<CellRange4> list = new System.Collections.Generic.List<CellRange4>();
				foreach (CellRange4 item in areas)
				{
					CellRange4 range = item;
					bool flag2 = range.Row < 0;
					if (flag2)
					{
						range.Row = 0;
						range.RowCount = 1048576;
					}
					bool flag3 = range.Column < 0;
					if (flag3)
					{
						range.Column = 0;
						range.ColumnCount = 16384;
					}
					list.Add(range);
				}
				for (int i = 0; i < list.Count - 1; i++)
				{
					for (int j = i + 1; j < list.Count; j++)
					{
						bool flag4 = list[i].Intersects(list[j]);
						if (flag4)
						{
							return false;
						}
					}
				}
				result = true;
			}
			return result;
		}

		/// <summary>
		/// The check runs on the worksheet's RangeManager, not on this set. Single-cell areas are
		/// never stored. Any other area absorbs every range it touches and repeats until none
		/// remain, then is appended once.
		/// </summary>
		public void AddRanges(System.Collections.Generic.IEnumerable<CellRange4> areas)
		{
			bool flag = this.worksheet.RangeManager.IsValidRangeSet(areas);
			if (flag)
			{
				foreach (CellRange4 rangeItem in areas)
				{
					CellRange4 rangeSrc = rangeItem;
					// A negative Row or Column becomes the full sheet span on that axis, as in
					// IsValidRangeSet.
					bool flag2 = rangeSrc.Row < 0;
					if (flag2)
					{
						rangeSrc.Row = 0;
						rangeSrc.RowCount = 1048576;
					}
					bool flag3 = rangeSrc.Column < 0;
					if (flag3)
					{
						rangeSrc.Column = 0;
						rangeSrc.ColumnCount = 16384;
					}
					bool flag4 = rangeSrc.RowCount != 1 || rangeSrc.ColumnCount != 1;
					if (flag4)
					{
						bool flag5;
						do
						{
							flag5 = false;
							// Example: adding rows 1–5 while rows 0–2 and 4–6 are stored absorbs
							// both and removes them. The next pass finds nothing, and rows 0–6 is
							// appended.
							for (int i = this.ranges.Count - 1; i >= 0; i--)
							{
								CellRange4 existing = this.ranges[i];
								bool flag6 = existing.Intersects(rangeSrc);
								if (flag6)
								{
									flag5 = true;
									rangeSrc.ExpandToInclude(existing);
									this.ranges.RemoveAt(i);
								}
							}
							bool flag7 = !flag5;
							if (flag7)
							{
								this.AppendRange(rangeSrc);
							}
						}
						while (flag5);
					}
				}
				// Removals during merging shifted list positions, so the index is cleared here
				// even though AppendRange extended it.
				this.index = null;
			}
		}

		/// <summary>
		/// Removes every stored range that any area touches, even partly, not only ranges inside
		/// it.
		/// </summary>
		public void RemoveRanges(System.Collections.Generic.IEnumerable<CellRange4> areas)
		{
			foreach (CellRange4 rangeDel in areas)
			{
				for (int i = this.ranges.Count - 1; i >= 0; i--)
				{
					bool flag = this.ranges[i].Intersects(rangeDel);
					if (flag)
					{
						this.ranges.RemoveAt(i);
						this.index = null;
					}
				}
			}
		}

		/// <summary>
		/// Removes at most one range: the last equal one in the list.
		/// </summary>
		public void RemoveRange(CellRange4 range)
		{
			for (int i = this.ranges.Count - 1; i >= 0; i--)
			{
				bool flag = this.ranges[i].Equals(range);
				if (flag)
				{
					this.ranges.RemoveAt(i);
					this.index = null;
					break;
				}
			}
		}

		/// <summary>
		/// Walks from the end, so the last copy of each range survives and earlier equal copies are
		/// removed. Example: [A, B, A] becomes [B, A].
		/// </summary>
		public void RemoveDuplicates()
		{
			this.index = null;
			System.Collections.Generic.List<CellRange4> list = new System.Collections.Generic.List<CellRange4>();
			for (int i = this.ranges.Count - 1; i >= 0; i--)
			{
				bool flag = false;
				foreach (CellRange4 seen in list)
				{
					bool flag2 = this.ranges[i].Equals(seen);
					if (flag2)
					{
						flag = true;
						this.ranges.RemoveAt(i);
						break;
					}
				}
				bool flag3 = !flag;
				if (flag3)
				{
					list.Add(this.ranges[i]);
				}
			}
		}

		/// <summary>
		/// Registers the range at position Count before adding it, so the index position matches
		/// its list slot. When no index is built yet, it is built later from the list.
		/// </summary>
		public void AppendRange(CellRange4 range)
		{
			this.index?.SetRegion(range, this.ranges.Count);
			this.ranges.Add(range);
		}

		/// <summary>
		/// Runs lazily: the index is read and ranges are looked up only once enumeration starts.
		/// </summary>
		public System.Collections.Generic.IEnumerable<CellRange4> EnumerateOverlapping(CellRange4 area)
		{
			foreach (int position in this.Index.ValuesIn(area))
			{
				yield return this.ranges[position];
			}
		}

		/// <summary>
		/// Returns null when the index reports the flag as set, otherwise the range at the returned
		/// position. Unlike GetRangeAt, it builds the index even for an empty set.
		/// </summary>
		public CellRange4? GetRangeOrNull(int row, int column)
		{
			bool flag = false;
			int position = this.Index.GetValueFlagged(row, column, out flag);
			bool flag2 = flag;
			CellRange4? result;
			if (flag2)
			{
				result = default(CellRange4?);
			}
			else
			{
				result = new CellRange4?(this.ranges[position]);
			}
			return result;
		}

		/// <summary>
		/// This clears the index after a removal, so positions cannot go stale.
		/// </summary>
		public void RemoveEmptyRanges()
		{
			for (int i = this.ranges.Count - 1; i >= 0; i--)
			{
				bool isEmpty = this.ranges[i].IsEmpty;
				if (isEmpty)
				{
					this.ranges.RemoveAt(i);
					this.index = null;
				}
			}
		}

		/// <summary>
		/// Assigns a new list instead of clearing, so a list obtained earlier from Ranges keeps its
		/// contents.
		/// </summary>
		internal void Reset()
		{
			this.ranges = new System.Collections.Generic.List<CellRange4>();
			this.index = null;
		}
	}
}
