/*
 * Implements TAKE and DROP through one path. The row and column arguments are reduced to signed
 * counts of cells to keep: positive counts keep cells from the start and negative counts keep them
 * from the end. FindRange trims the source bounds to those counts. DROP first turns its counts
 * into the complementary TAKE counts. The resulting window is then copied from a values array, or
 * read from the reference source, into a new values array.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
	/// <summary>
	/// Returns a subset of ranges or arrays that starts at the specific row or column offsets.
	/// </summary>
	internal sealed class Take_DropFunctionExpression : MultiArgumentsFunctionExpression2
	{
		public Take_DropFunctionExpression(Function function, Expression[] args) : base(function, args)
		{
		}

		/// <summary>
		/// always evaluate the first argument as an array formula.
		/// </summary>
		internal override bool IsAlwaysEvaluatedAsArrayFormula(int expressionIndex)
		{
			return expressionIndex == 0;
		}

		internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
		{
			return expressionIndex != 0;
		}

		/// <summary>
		/// Narrows the inclusive bounds row to row2 and column to column2 in place. A positive
		/// count keeps the leading cells and a negative one keeps the trailing cells. A magnitude
		/// at or above the source size leaves the bounds unchanged. For example, with rows 0 to 4,
		/// a count of 2 gives 0 to 1 and a count of -2 gives 3 to 4.
		/// </summary>
		private void FindRange(ref int row, ref int column, ref int row2, ref int column2, int srcRowCount,
			int srcColumnCount, int rows, int columns)
		{
			int absRows = Math.Abs(rows);
			if (absRows < srcRowCount)
			{
				if (rows > 0)
				{
					row2 = row + (absRows - 1);
				}
				else
				{
					row = row2 - (absRows - 1);
				}
			}

			int absCols = Math.Abs(columns);
			if (absCols < srcColumnCount)
			{
				if (columns > 0)
				{
					column2 = column + (absCols - 1);
				}
				else
				{
					column = column2 - (absCols - 1);
				}
			}
		}

		protected override void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result,
			bool rebuild)
		{
			bool isDrop = _function._functionId == BuiltinFunction.DROP;
			var exprCount = ExpressionCount;
			Value operand = context.GetValue(startIndex);
			int srcRows = operand.GetVerticalCount(context);
			int srcColumns = operand.GetHorizontalCount(context);
			Value operand1 = context.GetValue(startIndex + 1);
			int rows;
			int columns;
			switch (operand1._valueType)
			{
				case ValueType.Empty:
					// An empty count keeps everything for TAKE and drops nothing for DROP.
					rows = isDrop ? 0 : srcRows;
					break;
				case ValueType.ValuesArray:
				case ValueType.Reference:
				case ValueType.AdjustableReference:
					// A count must be a single cell; a larger array or range fails with #CALC! for
					// DROP and #VALUE! for TAKE.
					if (operand1.GetHorizontalCount(context) > 1 || operand1.GetVerticalCount(context) > 1)
					{
						context.Error = isDrop ? CalcError.Calc : CalcError.Value;
						return;
					}

					goto default;
				default:
					rows = context.CastToInt(operand1.GetNumber(context, true));
					break;
			}
			if (exprCount > 2)
			{
				operand1 = context.GetValue(startIndex + 2);
				switch (operand1._valueType)
				{
					case ValueType.Empty:
						columns = isDrop ? 0 : srcColumns;
						break;
					case ValueType.ValuesArray:
					case ValueType.Reference:
					case ValueType.AdjustableReference:
						if (operand1.GetHorizontalCount(context) > 1 || operand1.GetVerticalCount(context) > 1)
						{
							context.Error = isDrop ? CalcError.Calc : CalcError.Value;
							return;
						}

						goto default;
					default:
						columns = context.CastToInt(operand1.GetNumber(context, true));
						break;
				}
			}
			else
			{
				columns = isDrop ? 0 : srcColumns;
			}

			if (isDrop)
			{
				// Dropping the whole source or more in either direction is #CALC!.
				if (rows >= srcRows || rows <= -srcRows || columns >= srcColumns || columns <= -srcColumns)
				{
					context.Error = CalcError.Calc;
					return;
				}

				// Dropping n of s rows keeps the other end. For example, with s = 5, dropping 2
				// becomes -3 (the last three rows), dropping -2 becomes 3 (the first three), and
				// dropping 0 becomes -5 (all rows).
				rows += rows < 0 ? srcRows : -srcRows;
				columns += columns < 0 ? srcColumns : -srcColumns;
			}

			// Only TAKE can reach zero here, because a converted DROP count always lies strictly
			// between -s and s and is never zero.
			if (columns == 0 || rows == 0)
			{
				context.Error = CalcError.Calc;
				return;
			}

			switch (operand._valueType)
			{
				case ValueType.ValuesArray:
				{
					var av = operand.GetValuesArray();
					int row = 0, row2 = srcRows - 1, col = 0, col2 = srcColumns - 1;
					FindRange(ref row, ref col, ref row2, ref col2, srcRows, srcColumns, rows, columns);
					int resultRows = row2 - row + 1;
					int resultColumns = col2 - col + 1;
					var ua = result.CreateValuesArray(resultRows, resultColumns);
					// A full-width window is one contiguous block starting at row*srcColumns.
					if (resultColumns == srcColumns)
					{
						Array.Copy(av._items, row * srcColumns, ua._items, 0, resultRows * resultColumns);
					}
					else
					{
						// A narrower window is copied row by row, stepping the source offset by
						// the full source width.
						int srcIndex = row * srcColumns + col;
						int dstIndex = 0;
						for (; row <= row2; row++)
						{
							Array.Copy(av._items, srcIndex, ua._items, dstIndex, resultColumns);
							srcIndex += srcColumns;
							dstIndex += resultColumns;
						}
					}

					result.SetValue(ua);
					break;
				}
				case ValueType.Reference:
				case ValueType.AdjustableReference:
				{
					var rangeRef = operand.GetAccessibleReference(context);
					int row = rangeRef.Row, row2 = rangeRef.Row2, col = rangeRef.Column, col2 = rangeRef.Column2;
					FindRange(ref row, ref col, ref row2, ref col2, srcRows, srcColumns, rows, columns);
					var ua = result.CreateValuesArray(row2 - row + 1, col2 - col + 1);
					// Reads the trimmed absolute range directly from the reference source into the
					// new array.
					operand.GetReferenceSource(context, 0)
						.GetValue(context, row, col, row2, col2, ua, false);
					result.SetValue(ua);
					break;
				}
				case ValueType.MultiReference:
				case ValueType.Reference3D:
					context.Error = CalcError.Value;
					return;
				default:
					// A scalar source is returned unchanged.
					operand.AssignValue(context, result, true);
					break;
			}
		}
	}
}
