using System;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel.Functions
{
	internal class VStackFunction : ArrayFunctionBase
	{
		public VStackFunction() : base(new string[]{"VSTACK"})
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
		/// Stacks all arguments vertically; each area of a multi-area argument is stacked in turn.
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
			int columnCount = 0;
			int rowCount = 0;
			int rowIndex = 0;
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
					// Width is the widest area, height the sum of heights, e.g. 2x3 and 4x1 give a
					// 6x3 result.
					columnCount = Math.Max(columnCount, area.hm);
					rowCount += area.hl;
				}
			}
			CellMatrix grid = new CellMatrix(rowCount, columnCount, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
			foreach (CalcReferenceBase array in arrays)
			{
				for (int j = 0; j < array.hh; j++)
				{
					CalcReferenceBase area = array.ol(j);
					for (int row = 0; row < area.hl; row++)
					{
						for (int column = 0; column < columnCount; column++)
						{
							if (column < area.hm)
							{
								grid[rowIndex, column] = area.om(row, column);
							}
							else
							{
								// Cells past a narrower area's width are filled with #N/A.
								grid[rowIndex, column] = new CalcValue
								{
									m = CalcError.NA
								};
							}
						}
						rowIndex++;
					}
				}
			}
			CalcRange result = new CalcRange(context.hw, true);
			result.pd(grid);
			return result;
		}
	}
}
