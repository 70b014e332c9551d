using System;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel.Functions
{
	internal class ToRowFunction : ArrayFunctionBase
	{
		public ToRowFunction() : base(new string[]{"TOROW"})
		{
			this.fu = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Value),
				new Operand(ArgumentValueFlags.Value),
				new Operand(ArgumentValueFlags.Value)
			});
			this.fp = true;
		}

		public override CalcReferenceBase Evaluate(CalcContext2 context, ArgumentReader args)
		{
			CalcReferenceBase source = args.mz(context, 0);
			CalcReferenceBase ignoreArg = args.mz(context, 1);
			CalcReferenceBase scanArg = args.mz(context, 2);
			if (context.ie != CalcError.None)
			{
				return null;
			}
			// The result takes the largest shape of the ignore and scan arguments, at least 1x1,
			// so array-valued options spill one result per cell.
			int rows = 1;
			int columns = 1;
			rows = Math.Max(rows, (ignoreArg == null) ? 0 : ignoreArg.hl);
			rows = Math.Max(rows, (scanArg == null) ? 0 : scanArg.hl);
			columns = Math.Max(columns, (ignoreArg == null) ? 0 : ignoreArg.hm);
			columns = Math.Max(columns, (scanArg == null) ? 0 : scanArg.hm);
			CellMatrix grid = new CellMatrix(rows, columns, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
			if (source == null || source.d)
			{
				ArrayHelpers.s(ref grid, CalcError.Value);
			}
			else
			{
				for (int i = 0; i < rows; i++)
				{
					for (int j = 0; j < columns; j++)
					{
						CalcError error = CalcError.None;
						int ignore = ArrayHelpers.r(context, ignoreArg, ref error, i, j, ArrayHelpers.MatchMode.LogicalIsInvalid);
						if (error != CalcError.None)
						{
							grid[i, j] = new CalcValue
							{
								m = error
							};
						}
						else if (ignore < 0 || ignore > 3)
						{
							grid[i, j] = new CalcValue
							{
								m = CalcError.Value
							};
						}
						else
						{
							error = CalcError.None;
							bool byColumn = ArrayHelpers.q(context, scanArg, ref error, i, j);
							if (error != CalcError.None)
							{
								grid[i, j] = new CalcValue
								{
									m = error
								};
							}
							else if (rows == 1 && columns == 1)
							{
								CellMatrix collected = this.CollectValues(source, ignore, byColumn);
								if (collected == null)
								{
									// If every value was filtered out, the result is #CALC!.
									grid[i, j] = new CalcValue
									{
										m = CalcError.Calc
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
			CalcRange result = new CalcRange(context.hw, true);
			result.pd(grid);
			return result;
		}

		private bool ShouldKeep(CalcReferenceBase area, int row, int column, int ignore)
		{
			CalcValue value = area.om(row, column);
			switch (ignore)
			{
			case 0:
				return true;
			case 1:
				return value.h != ValueKind.Blank;
			case 2:
				return value.h != ValueKind.Error;
			case 3:
				return value.h != ValueKind.Blank && value.h != ValueKind.Error;
			default:
				return false;
			}
		}

		/// <summary>
		/// Reads row by row, or column by column when byColumn is true, and returns one row, or
		/// null when nothing is kept.
		/// </summary>
		private CellMatrix CollectValues(CalcReferenceBase source, int ignore, bool byColumn)
		{
			List<CalcValue> values = new List<CalcValue>();
			for (int i = 0; i < source.hh; i++)
			{
				CalcReferenceBase area = source.ol(i);
				if (!byColumn)
				{
					for (int row = 0; row < area.hl; row++)
					{
						for (int column = 0; column < area.hm; column++)
						{
							if (this.ShouldKeep(area, row, column, ignore))
							{
								values.Add(area.om(row, column));
							}
						}
					}
				}
				else
				{
					for (int column = 0; column < area.hm; column++)
					{
						for (int row = 0; row < area.hl; row++)
						{
							if (this.ShouldKeep(area, row, column, ignore))
							{
								values.Add(area.om(row, column));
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

		private CalcValue FirstValue(CalcReferenceBase source, int ignore, bool byColumn)
		{
			CalcValue result = default(CalcValue);
			for (int i = 0; i < source.hh; i++)
			{
				CalcReferenceBase area = source.ol(i);
				if (!byColumn)
				{
					for (int row = 0; row < area.hl; row++)
					{
						for (int column = 0; column < area.hm; column++)
						{
							if (this.ShouldKeep(area, row, column, ignore))
							{
								return area.om(row, column);
							}
						}
					}
				}
				else
				{
					for (int column = 0; column < area.hm; column++)
					{
						for (int row = 0; row < area.hl; row++)
						{
							if (this.ShouldKeep(area, row, column, ignore))
							{
								return area.om(row, column);
							}
						}
					}
				}
			}
			// If no value is kept, the cell gets #CALC!.
			result.m = CalcError.Calc;
			return result;
		}
	}
}
