/*
 * Reshapes a one-row or one-column array or range into rows of wrap_count items for WRAPROWS, or
 * columns of wrap_count items for WRAPCOLS, padding the last row or column. EvaluateAsMultiCells
 * checks wrap_count and the pad, then obtains srcArray from the operand. It lays the items out
 * row-major in a new_count × wrap_count array and, for WRAPCOLS, transposes it. For a range the
 * buffer is allocated at the padded size up front and reused as resultArray; for an array constant
 * resultArray stays null until the items are copied into a new array.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class WrapRows_ColsFunctionExpression : MultiArgumentsFunctionExpression2
    {
        public WrapRows_ColsFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        internal override bool IsAlwaysEvaluatedAsArrayFormula(int expressionIndex)
        {
            return expressionIndex == 0;
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return expressionIndex != 0;
        }

        protected override void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result, bool rebuild)
        {
            int expressionsCount = ExpressionCount;

            // A wrap count of zero or less gives #NUM!.
            int wrap_count = context.CastToInt(context.GetValue(startIndex + 1).GetNumber(context, true));
            if (wrap_count <= 0)
            {
                context.Error = CalcError.Number;
                return;
            }

            // The pad defaults to #N/A and stays #N/A when the argument is present but empty.
            CellValue pad = CellValue.NotAvailable;
            if (expressionsCount > 2)
            {
                var pad_operand = context.GetValue(startIndex + 2);
                if(pad_operand._valueType != ValueType.Empty)
                    pad_operand.AssignValue(context, ref pad, false, true);
            }

            var operand = context.GetValue(startIndex);
            ArrayConstants resultArray;
            ArrayConstants srcArray;
            switch (operand._valueType)
            {
                default:
                    // A single value is returned unchanged as the result.
                    operand.AssignValue(context, result, true);
                    return;

                case ValueType.Empty:
                // Empty operands, multi-area references and 3-D references give #VALUE!.
                case ValueType.MultiReference:
                case ValueType.Reference3D:
                    context.Error = CalcError.Value;
                    return;

                case ValueType.ValuesArray:
                    resultArray = null;
                    srcArray = operand.GetValuesArray();
                    break;

                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    {
                        var range = operand.GetAccessibleReference(context);
                        int row_count = range.RowCount;
                        int column_count = range.ColumnCount;
                        // Only a one-row or one-column range is accepted; a two-dimensional range
                        // gives #VALUE!.
                        if(row_count == 1 || column_count == 1)
                        {
                            int total = row_count * column_count;
                            // The count is clamped to the item total, e.g. 3 items with wrap 5
                            // give wrap 3, count 1 and a 1×3 buffer.
                            if(wrap_count >= total)
                            {
                                wrap_count = total;
                            }
                            int count = Math.DivRem(total, wrap_count, out int rem);
                            int new_count = rem == 0 ? count : count + 1;
                            // The buffer is sized for the padded result, and its counts are then
                            // set to the range's shape so GetValue fills only the first total
                            // items. For example, 5 cells with wrap 2 give a 3×2 buffer of 6
                            // items, viewed as the range's shape, 1×5 or 5×1.
                            srcArray = result.CreateValuesArray(new_count, new_count == 1 ? total: wrap_count);
                            srcArray._rowCount = row_count;
                            srcArray._columnCount = column_count;

                            result.SetValue(srcArray);

                            var source = operand.GetReferenceSource(context, 0);
                            source.GetValue(context, range.Row, range.Column, range.Row2, range.Column2, srcArray, false);

                            resultArray = srcArray;
                        }
                        else
                        {
                            context.Error = CalcError.Value;
                            return;
                        }
                    }
                    break;
            }

            var rowCount = srcArray._rowCount;
            var columnCount = srcArray._columnCount;
            // A two-dimensional array constant skips this block and gives #VALUE!.
            if (rowCount == 1 || columnCount == 1)
            {
                bool wrapByRow = _function._functionId == BuiltinFunction.WRAPROWS;
                int total = rowCount * columnCount;
                // When every item fits in one row or column, the source is just reshaped to
                // 1×total for WRAPROWS or total×1 for WRAPCOLS, with no padding.
                if (total <= wrap_count)
                {
                    if(srcArray._mode != 0)
                        srcArray = srcArray.Clone(result);
                    else
                        operand.Reset();
                    if(wrapByRow)
                    {
                        srcArray._rowCount = 1;
                        srcArray._columnCount = total;
                    }
                    else
                    {
                        srcArray._rowCount = total;
                        srcArray._columnCount = 1;
                    }
                    result.SetValue(srcArray);

                    return;
                }

                if (wrapByRow)
                {
                    // Example with items 1..5 and wrap 2: count 2, rem 1, new_count 3, so the
                    // array is 3×2 and one pad cell fills index 5.
                    int count = Math.DivRem(total, wrap_count, out int rem);
                    int new_count = rem == 0 ? count : count + 1;
                    if(resultArray == null)
                    {
                        resultArray = result.CreateValuesArray(new_count, wrap_count);
                        srcArray.CopyTo(resultArray);
                    }    
                    else
                    {
                        resultArray._rowCount = new_count;
                        resultArray._columnCount = wrap_count;
                    }
                    if(rem != 0)
                    {
                        // rem becomes the index of the first unused slot, count · wrap_count +
                        // rem, and every slot from there to the end receives the pad.
                        rem = count * wrap_count + rem;
                        ArrayHelper.Fill(resultArray._items, pad, rem, resultArray.Length - rem);
                    }
                }
                else
                {
                    int count = Math.DivRem(total, wrap_count, out int rem);
                    int new_count = rem == 0 ? count : count + 1;
                    if (resultArray == null)
                    {
                        resultArray = result.CreateValuesArray(new_count, wrap_count);
                        srcArray.CopyTo(resultArray);
                    }
                    else
                    {
                        resultArray._rowCount = new_count;
                        resultArray._columnCount = wrap_count;
                    }
                    if (rem != 0)
                    {
                        rem = count * wrap_count + rem;
                        ArrayHelper.Fill(resultArray._items, pad, rem, resultArray.Length - rem);
                    }
                    // Transposing turns the row-major chunks into columns, e.g. the 3×2 {1,2; 3,4;
                    // 5,pad} becomes 2×3 with columns 1,2 / 3,4 / 5,pad.
                    resultArray.Transpose();
                }

                result.SetValue(resultArray);

                return;
            }

            context.Error = CalcError.Value;
        }
    }
}
