/*
 * Implements VSTACK by placing every argument's areas one under another, top to bottom, in one
 * array. A first pass rejects a null argument with #VALUE!, sums area heights and keeps the widest
 * width; a second pass copies each row in. Cells right of a narrower area become #N/A, so a 1x2
 * array above a 2x3 one gives 3 rows by 3 columns, with #N/A at the end of the first row.
 */
using System;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel.Functions
{
	internal class VStackFunction : GrapeCity.Documents.Excel.ValueFunction
	{
		public VStackFunction() : base(new string[]{"VSTACK"})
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
			int columnCount = 0;
			int rowCount = 0;
			// Output row counter; it runs on across all arguments and areas.
			int rowIndex = 0;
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
					columnCount = Math.Max(columnCount, area.ColumnCount);
					rowCount += area.RowCount;
				}
			}
			CellMatrix grid = new CellMatrix(rowCount, columnCount, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
			foreach (CalcReferenceBase array in arrays)
			{
				for (int j = 0; j < array.AreaCount; j++)
				{
					CalcReferenceBase area = array.GetArea(j);
					for (int row = 0; row < area.RowCount; row++)
					{
						for (int column = 0; column < columnCount; column++)
						{
							if (column < area.ColumnCount)
							{
								grid[rowIndex, column] = area.GetCell(row, column);
							}
							else
							{
								grid[rowIndex, column] = new CalcValue
								{
									ErrorValue = CalcError.NA
								};
							}
						}
						rowIndex++;
					}
				}
			}
			CalcRange result = new CalcRange(context.Context, true);
			result.OnArea(grid);
			return result;
		}
	}
}
