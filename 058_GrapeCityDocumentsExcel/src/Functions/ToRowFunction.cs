/*
 * Implements TOROW by flattening the source's areas into a single row, dropping cells by the
 * ignore code and reading row by row unless the scan argument is true. The ignore and scan
 * arguments may be arrays: the output grid takes their largest size, at least 1x1, and each cell
 * checks its own pair of values. Only when both are single values is the whole flattened row
 * returned; with larger arguments each cell gets just the first kept value.
 */
using System;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel.Functions
{
	internal class ToRowFunction : GrapeCity.Documents.Excel.ValueFunction
	{
		public ToRowFunction() : base(new string[]{"TOROW"})
		{
			this.FixedArguments = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Value),
				new Operand(ArgumentValueFlags.Value),
				new Operand(ArgumentValueFlags.Value)
			});
			this.IsRangeResult = true;
		}

		public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader args)
		{
			CalcReferenceBase source = args.EvaluateAt(context, 0);
			CalcReferenceBase ignoreArg = args.EvaluateAt(context, 1);
			CalcReferenceBase scanArg = args.EvaluateAt(context, 2);
			if (context.Error != CalcError.None)
			{
				return null;
			}
			int rows = 1;
			int columns = 1;
			// Broadcast size: ignore as 1x3 and scan as 2x1 give a 2x3 grid; a missing argument
			// counts as 1x1.
			rows = Math.Max(rows, (ignoreArg == null) ? 0 : ignoreArg.RowCount);
			rows = Math.Max(rows, (scanArg == null) ? 0 : scanArg.RowCount);
			columns = Math.Max(columns, (ignoreArg == null) ? 0 : ignoreArg.ColumnCount);
			columns = Math.Max(columns, (scanArg == null) ? 0 : scanArg.ColumnCount);
			CellMatrix grid = new CellMatrix(rows, columns, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
			// A missing or empty-cell source makes every output cell #VALUE!.
			if (source == null || source.IsEmptyCell)
			{
				ArrayHelpers.FillWithError(ref grid, CalcError.Value);
			}
			else
			{
				for (int i = 0; i < rows; i++)
				{
					for (int j = 0; j < columns; j++)
					{
						CalcError error = CalcError.None;
						int ignore = ArrayHelpers.GetInteger(context, ignoreArg, ref error, i, j, ArrayHelpers.MatchMode.LogicalIsInvalid);
						if (error != CalcError.None)
						{
							grid[i, j] = new CalcValue
							{
								ErrorValue = error
							};
						}
						else if (ignore < 0 || ignore > 3)
						{
							// Reached for ignore codes outside 0 to 3.
							grid[i, j] = new CalcValue
							{
								ErrorValue = CalcError.Value
							};
						}
						else
						{
							error = CalcError.None;
							bool byColumn = ArrayHelpers.GetBoolean(context, scanArg, ref error, i, j);
							if (error != CalcError.None)
							{
								grid[i, j] = new CalcValue
								{
									ErrorValue = error
								};
							}
							else if (rows == 1 && columns == 1)
							{
								// With a 1x1 grid the loop runs once, and the grid is replaced by
								// the full flattened row, or holds #CALC! when no cell passes the
								// filter.
								CellMatrix collected = this.CollectValues(source, ignore, byColumn);
								if (collected == null)
								{
									grid[i, j] = new CalcValue
									{
										ErrorValue = CalcError.Calc
									};
								}
								else
								{
									grid = collected;
								}
							}
							else
							{
								grid[i, j] = this.FirstValue(source, ignore, byColumn);
							}
						}
					}
				}
			}
			CalcRange result = new CalcRange(context.Context, true);
			result.OnArea(grid);
			return result;
		}

		/// <summary>
		/// Ignore codes: 0 keeps every cell, 1 drops empty cells, 2 drops errors, 3 drops both.
		/// </summary>
		private bool ShouldKeep(CalcReferenceBase area, int row, int column, int ignore)
		{
			CalcValue value = area.GetCell(row, column);
			switch (ignore)
			{
			case 0:
				return true;
			case 1:
				return value.Type != ValueKind2.Empty;
			case 2:
				return value.Type != ValueKind2.Error;
			case 3:
				return value.Type != ValueKind2.Empty && value.Type != ValueKind2.Error;
			default:
				return false;
			}
		}

		/// <summary>
		/// Reads row by row unless byColumn is set: a 2x2 area holding 1,2 over 3,4 gives 1,2,3,4,
		/// or 1,3,2,4 by column; areas are read one after another. Returns null when no cell is
		/// kept.
		/// </summary>
		private CellMatrix CollectValues(CalcReferenceBase source, int ignore, bool byColumn)
		{
			List<CalcValue> values = new List<CalcValue>();
			for (int i = 0; i < source.AreaCount; i++)
			{
				CalcReferenceBase area = source.GetArea(i);
				if (!byColumn)
				{
					for (int row = 0; row < area.RowCount; row++)
					{
						for (int column = 0; column < area.ColumnCount; column++)
						{
							if (this.ShouldKeep(area, row, column, ignore))
							{
								values.Add(area.GetCell(row, column));
							}
						}
					}
				}
				else
				{
					for (int column = 0; column < area.ColumnCount; column++)
					{
						for (int row = 0; row < area.RowCount; row++)
						{
							if (this.ShouldKeep(area, row, column, ignore))
							{
								values.Add(area.GetCell(row, column));
							}
						}
					}
				}
			}
			if (values.Count == 0)
			{
				return null;
			}
			CellMatrix grid = new CellMatrix(1, values.Count, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
			for (int n = 0; n < values.Count; n++)
			{
				grid[0, n] = values[n];
			}
			return grid;
		}

		/// <summary>
		/// Uses the same scan order as CollectValues but stops at the first kept cell, giving
		/// #CALC! if there is none.
		/// </summary>
		private CalcValue FirstValue(CalcReferenceBase source, int ignore, bool byColumn)
		{
			CalcValue result = default(CalcValue);
			for (int i = 0; i < source.AreaCount; i++)
			{
				CalcReferenceBase area = source.GetArea(i);
				if (!byColumn)
				{
					for (int row = 0; row < area.RowCount; row++)
					{
						for (int column = 0; column < area.ColumnCount; column++)
						{
							if (this.ShouldKeep(area, row, column, ignore))
							{
								return area.GetCell(row, column);
							}
						}
					}
				}
				else
				{
					for (int column = 0; column < area.ColumnCount; column++)
					{
						for (int row = 0; row < area.RowCount; row++)
						{
							if (this.ShouldKeep(area, row, column, ignore))
							{
								return area.GetCell(row, column);
							}
						}
					}
				}
			}
			result.ErrorValue = CalcError.Calc;
			return result;
		}
	}
}
