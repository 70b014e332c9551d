/*
 * Implements HSTACK by placing every argument's areas side by side, left to right, in one array. A
 * first pass rejects a null argument with #VALUE!, sums area widths and keeps the tallest height;
 * a second pass copies each column in. Cells below a shorter area become #N/A, so a 2x1 array
 * followed by a 3x2 one gives 3 rows by 3 columns, with #N/A at the foot of the first column.
 */
using System;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel.Functions
{
	internal class HStackFunction : GrapeCity.Documents.Excel.ValueFunction
	{
		public HStackFunction() : base(new string[]{"HSTACK"})
		{
			this.FixedArguments = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Value)
			});
			this.VariableArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
			this.IsRangeResult = true;
		}

		public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader args)
		{
			// Any argument error stops evaluation, returning null with the error left in the
			// context.
			CalcReferenceBase first = args.EvaluateAt(context, 0);
			if (context.Error != CalcError.None)
			{
				return null;
			}
			CalcReferenceBase[] rest = args.EvaluateFrom(context, 1);
			if (context.Error != CalcError.None)
			{
				return null;
			}
			List<CalcReferenceBase> arrays = new List<CalcReferenceBase>();
			arrays.Add(first);
			if (rest != null)
			{
				arrays.AddRange(rest);
			}
			int rowCount = 0;
			int columnCount = 0;
			// Output column counter; it runs on across all arguments and areas.
			int columnIndex = 0;
			foreach (CalcReferenceBase array in arrays)
			{
				if (array == null)
				{
					context.Error = CalcError.Value;
					return null;
				}
				for (int i = 0; i < array.AreaCount; i++)
				{
					CalcReferenceBase area = array.GetArea(i);
					rowCount = Math.Max(rowCount, area.RowCount);
					columnCount += area.ColumnCount;
				}
			}
			CellMatrix grid = new CellMatrix(rowCount, columnCount, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
			foreach (CalcReferenceBase array in arrays)
			{
				for (int j = 0; j < array.AreaCount; j++)
				{
					CalcReferenceBase area = array.GetArea(j);
					for (int column = 0; column < area.ColumnCount; column++)
					{
						for (int row = 0; row < rowCount; row++)
						{
							if (row < area.RowCount)
							{
								grid[row, columnIndex] = area.GetCell(row, column);
							}
							else
							{
								grid[row, columnIndex] = new CalcValue
								{
									ErrorValue = CalcError.NA
								};
							}
						}
						columnIndex++;
					}
				}
			}
			CalcRange result = new CalcRange(context.Context, true);
			result.OnArea(grid);
			return result;
		}
	}
}
