/*
 * Implements EXPAND: it places the source array or range in the top-left corner of a newRows by
 * newColumns values array and fills every other cell with pad_with. pad_with is #N/A unless a
 * fourth argument supplies it. An omitted or empty size argument keeps the source size. A target
 * smaller than the source gives #VALUE!, as do multi-area and 3D references. An error already
 * pending after the arguments are read stops evaluation before the result array is created.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
	/// <summary>
	/// Returns an array value of the specified number of rows and columns containing the original array values as well as optional padding characters.
	/// If the array size exceeds [rows] and [columns], the function returns the #VALUE! error value.
	/// If [rows] is omitted, all rows are included.
	/// If [columns] is omitted, all columns are included.
	/// If [pad_with] is omitted, the result is padded with #N/A errors.
	/// </summary>
	internal sealed class ExpandFunctionExpression : MultiArgumentsFunctionExpression2
	{
		public ExpandFunctionExpression(Function function, Expression[] args) : base(function, args)
		{
		}

		internal override bool IsAlwaysEvaluatedAsArrayFormula(int expressionIndex)
		{
			return true;
		}

		internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
		{
			// Returns false only for the source argument.
			return expressionIndex != 0;
		}

		protected override void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result, bool rebuild)
		{
			var operand1 = context.GetValue(startIndex);
			int rows = operand1.GetVerticalCount(context);
			int columns = operand1.GetHorizontalCount(context);
			Value operand2 = context.GetValue(startIndex + 1);
			int newRows = operand2._valueType == ValueType.Empty ? rows : context.CastToInt(operand2.GetNumber(context, true));

			int exprCount = ExpressionCount;
			int newColumns;
			if (exprCount > 2)
			{
				operand2 = context.GetValue(startIndex + 2);
				newColumns = operand2._valueType == ValueType.Empty ? columns : context.CastToInt(operand2.GetNumber(context, true));
			}
			else
			{
				newColumns = columns;
			}
			var pad_with = CellValue.NotAvailable;
			if (exprCount > 3)
			{
				operand2 = context.GetValue(startIndex + 3);
				// Converts the fourth argument into the padding value used for every added cell.
				operand2.AssignValue(context, ref pad_with, false, true);
			}
			if (newRows < rows || newColumns < columns)
			{
				context.Error = CalcError.Value;
				return;
			}
			if (context._calcError != CalcError.None)
			{
				return;
			}

			var a = result.CreateValuesArray(newRows, newColumns);
			switch (operand1._valueType)
			{
				case ValueType.ValuesArray:
					var copyOperand = operand1.GetValuesArray();
					// When the widths match, the row-major layouts line up and the whole source is
					// one contiguous copy. Otherwise each source row is copied and followed by its
					// padding. For example, a 2x2 source widened to 3 columns writes items 0 and
					// 1, pads item 2, then writes items 3 and 4 and pads item 5.
					if (newColumns == columns)
					{
						Array.Copy(copyOperand._items, 0, a._items, 0, copyOperand.Length);
					}
					else
					{
						int destIndex = 0, padding = newColumns - columns;
						for (int i = 0, len = copyOperand.Length; i < len; i += columns)
						{
							Array.Copy(copyOperand._items, i, a._items, destIndex, columns);
							ArrayHelper.Fill(a._items, pad_with, destIndex + columns, padding);
							destIndex += newColumns;
						}
					}
					break;
				case ValueType.Reference:
				case ValueType.AdjustableReference:
					{
						var refSrc = operand1.GetReferenceSource(context, 0);
						var rangeRef = operand1.GetAccessibleReference(context);
						// A single-cell reference is read through result first, so an empty cell
						// can be detected and reported as #VALUE! before the value is stored in
						// cell 0.
						if (rows == 1 && columns == 1)
						{
							refSrc.GetValue(context, rangeRef.Row, rangeRef.Column, result);
							if (result._valueType == ValueType.Empty)
							{
								context.Error = CalcError.Value;
								return;
							}

							result.AssignValue(context, ref a._items[0], false, true);
						}
						else
						{
							refSrc.GetValue(context, rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column2, a, false);
						}
					}
					break;
				case ValueType.MultiReference:
				case ValueType.Reference3D:
					context.Error = CalcError.Value;
					return;
				default:
					// Any other scalar source occupies only cell 0.
					operand1.AssignValue(context, ref a._items[0], true, true);
					break;
			}

			if (newColumns != columns)
			{
				// Pads the columns to the right of the source in rows 0 to rows-1. The reference
				// and scalar cases wrote only the source cells, so they need this step.
				a.Fill(0, columns, rows - 1, newColumns - 1, pad_with);
			}
			if (newRows != rows)
			{
				// Every item after the first rows*newColumns belongs to an added row. For example,
				// 2 source rows expanded to 4 in 3 columns pads items 6 through 11.
				ArrayHelper.Fill(a._items, pad_with, rows * newColumns, (newRows - rows) * newColumns);
			}
			result.SetValue(a);
		}
	}
}
