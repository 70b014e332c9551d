using System;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel.Functions
{
	internal class HStackFunction : ArrayFunctionBase
	{
		public HStackFunction() : base(new string[]{"HSTACK"})
		{
			this.fu = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Value)
			});
			this.l = new ArgumentList(new ArgumentKind[]
			{
				ArgumentKind.Value
			});
			this.fp = true;
		}

		/// <summary>
		/// Stacks all arguments side by side; each area of a multi-area argument is placed in turn.
		/// </summary>
		public override CalcReferenceBase Evaluate(CalcContext2 context, ArgumentReader args)
		{
			CalcReferenceBase first = args.mz(context, 0);
			if (context.ie != CalcError.None)
			{
				return null;
			}
			CalcReferenceBase[] rest = args.my(context, 1);
			if (context.ie != CalcError.None)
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
			int columnIndex = 0;
			foreach (CalcReferenceBase array in arrays)
			{
				if (array == null)
				{
					context.ie = CalcError.Value;
					return null;
				}
				for (int i = 0; i < array.hh; i++)
				{
					CalcReferenceBase area = array.ol(i);
					// Height is the tallest area, width the sum of widths, e.g. 3x2 and 1x4 give a
					// 3x6 result.
					rowCount = Math.Max(rowCount, area.hl);
					columnCount += area.hm;
				}
			}
			CellMatrix grid = new CellMatrix(rowCount, columnCount, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
			foreach (CalcReferenceBase array in arrays)
			{
				for (int j = 0; j < array.hh; j++)
				{
					CalcReferenceBase area = array.ol(j);
					for (int column = 0; column < area.hm; column++)
					{
						for (int row = 0; row < rowCount; row++)
						{
							if (row < area.hl)
							{
								grid[row, columnIndex] = area.om(row, column);
							}
							else
							{
								// Cells below a shorter area's height are filled with #N/A.
								grid[row, columnIndex] = new CalcValue
								{
									m = CalcError.NA
								};
							}
						}
						columnIndex++;
					}
				}
			}
			CalcRange result = new CalcRange(context.hw, true);
			result.pd(grid);
			return result;
		}
	}
}
