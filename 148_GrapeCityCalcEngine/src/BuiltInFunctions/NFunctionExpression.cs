/*
 * Implements N. The argument is followed through references and arrays until a primitive remains.
 * Numbers pass through, logicals give 1 or 0, and dates and time spans become numbers. Text and
 * empty values give 0, and errors propagate. The CellValue entry point evaluates into a temporary
 * stack value and copies the result out.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    class NFunctionExpression: OneArgumentFunctionExpression
    {
        #region ctor
        public NFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }
        #endregion

        #region overrides

        /// <summary>
        /// As well as returning the answer, this sets IsSingleCellsEvaluating on the argument's
        /// value. It is true only for a values array whose ContainsManyItems is true.
        /// </summary>
        internal override bool IsRequiredSingleCell(EvaluationContext context, Expression expr, int expressionIndex, int firstArgResultIndex)
        {
            var value = context.GetValue(firstArgResultIndex + expressionIndex);
            return value.IsSingleCellsEvaluating = value._valueType == ValueType.ValuesArray && value.GetValuesArray().ContainsManyItems();
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            // Wrapping and implicit intersection apply only when the argument is an array-constant
            // expression.
            return Argument._exprType == ExpressionTypes.ArrayConstants;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return Argument._exprType == ExpressionTypes.ArrayConstants;
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            // The temporary comes from the context stack and must be released with DeallocValue
            // after the copy.
            var tmpVal = context.AllocValue();
            EvaluateAsMultiCells(context, operand, tmpVal);
            tmpVal.AssignValue(context, ref result, true, true);

            context.DeallocValue();
        }

        protected override void EvaluateAsMultiCells(EvaluationContext context, Value operand, Value result)
        {
            // Reference-like cases overwrite operand with a cell's value and break, so the next
            // pass classifies that value. Primitive cases and errors return.
            while(true)
            {
                switch (operand._valueType)
                {
                    case ValueType.Error:
                        context.Error = operand._error;
                        return;

                    case ValueType.Number:
                        result.SetValue(operand._number);
                        return;

                    case ValueType.DateTime:
                        // The serial number depends on the context's 1904-date and Excel date-time
                        // compatibility settings.
                        result.SetValue(CalcHelper.ToNumber(operand._date, context.Date1904, context.ExcelDateTimeCompatible));
                        return;

                    case ValueType.TimeSpan:
                        result.SetValue(CalcHelper.ToNumber(operand._timeSpan));
                        return;

                    case ValueType.Logical:
                        result.SetValue(operand._boolean ? 1d : 0d);
                        return;

                    // Text is not parsed: N("5") gives 0, as an empty value does.
                    case ValueType.Empty:
                    case ValueType.Text:
                        result.SetValue(0d);
                        return;

                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                        {
                            // Only the top-left cell of the accessible range is read.
                            RangeReference rr = operand.GetAccessibleReference(context);

                            //操作対象を収めている数式を使用するオブジェクトを取得
                            var refSource = operand.ReferenceSource ?? context._contextRefSource;

                            refSource.GetValue(context, rr.Row, rr.Column, operand);
                        }
                        break;

                    case ValueType.ValuesArray:
                        {
                            var arr = operand.GetValuesArray();
                            // For an array holding references, the item at the context's current
                            // array offsets is resolved and its cell read. Other arrays are
                            // reduced to a primitive in place.
                            if (arr.ContainsReference())
                            {
                                arr.GetArrayItemRef(context._arrayRowOffset, context._arrayColumnOffset).GetReference(out IReferenceSource refSource, out RangeReference rr);

                                refSource.GetValue(context, rr.Row, rr.Column, operand);
                            }
                            else
                                operand.ReadValueFromNonPrimitive(context, false);
                        }
                        break;

                    case ValueType.MultiReference:
                        {
                            // Only the top-left cell of the first area is used.
                            var rr = operand._rangeReferences[0];

                            //操作対象を収めている数式を使用するオブジェクトを取得
                            IReferenceSource refSource = operand.ReferenceSource ?? context._contextRefSource;

                            refSource.GetValue(context, rr.Row, rr.Column, operand);
                        }
                        break;

                    case ValueType.Reference3D:
                        {
                            // A 3D reference spanning more than one reference-source index gives
                            // #VALUE!. Otherwise its top-left cell in that source is read.
                            if (operand.Start3DReferenceIndex != operand.End3DReferenceIndex)
                            {
                                context.Error = CalcError.Value;
                                return;
                            }
                            var refSource = context.GetReferenceSource(operand.Start3DReferenceIndex);
                            var rr = operand.GetAccessibleReference3D(context, refSource);
                            refSource.GetValue(context, rr.Row, rr.Column, operand);
                        }
                        break;

                    // Any other value type gives #VALUE!.
                    default:
                        context.Error = CalcError.Value;
                        return;
                }
            }
        }

        #endregion
    }
}
