/*
 * Computes EFFECT by turning each of two arguments into a plain number and passing both to
 * context.Effect. Each argument is evaluated into its operand and then resolved in a loop.
 * Numbers, dates, time spans and numeric or date text become doubles. A single-cell reference or
 * any other non-primitive value is read into the same operand and examined again on the next pass.
 * Errors stop at once, so the second argument is never evaluated when the first fails. Logical
 * values, unconvertible text and multi-cell references give #VALUE!.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    // https://support.microsoft.com/en-us/office/effect-function-910d7e58-4bc9-4b41-b7fd-552eaf1b8a19
    internal sealed class EFFECTFunctionExpression : TwoArgumentsFunctionExpression
    {
        public EFFECTFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        /// <summary>
        /// The result is written only when both arguments resolve; on any failure only
        /// context.Error is set.
        /// </summary>
        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            // Evaluates the first argument into operand1; the passes below read its type fields
            // directly.
            FirstArgument.EvaluateCore(context, operand1, true);
            double engelsAbsolute = 0;
            // Set once a reference or other non-primitive value has been read. An Empty value met
            // after that, such as a blank referenced cell, counts as zero instead of #N/A.
            bool anyValueFalse = false;
            bool resolved = false;
            // Each pass either resolves a number, returns on an error, or replaces operand1's
            // contents and loops again. A single-cell reference to 0.05 takes two passes:
            // Reference, then Number giving 0.05.
            while (!resolved)
            {
                switch (operand1._valueType)
                {
                    case ValueType.Empty:
                    {
                        // An argument that is itself Empty, before any dereferencing, yields #N/A.
                        if (!anyValueFalse)
                        {
                            context.Error = CalcError.NotAvailable;
                            return;
                        }
                        engelsAbsolute = 0;
                        resolved = true;
                        break;
                    }
                    case ValueType.Error:
                    {
                        // Passes on the argument's own error unchanged.
                        context.Error = operand1._error;
                        return;
                    }
                    case ValueType.Logical:
                    {
                        context.Error = CalcError.Value;
                        return;
                    }
                    case ValueType.Text:
                    {
                        // context._dblValue is a shared scratch slot. Text is tried as a number
                        // first and only then as a date, so text accepted by both conversions
                        // keeps the numeric reading.
                        if (context.TryConvertToDouble(operand1._text, ref context._dblValue))
                            engelsAbsolute = context._dblValue;
                        else if (context.TryConvertToDateTime(operand1._text, ref context._dblValue))
                            engelsAbsolute = context._dblValue;
                        else
                        {
                            context.Error = CalcError.Value;
                            return;
                        }
                        resolved = true;
                        break;
                    }
                    case ValueType.Number:
                    {
                        engelsAbsolute = operand1._number;
                        resolved = true;
                        break;
                    }
                    case ValueType.DateTime:
                    {
                        // Dates become serial numbers using the workbook's 1904 setting and the
                        // ExcelDateTimeCompatible flag.
                        engelsAbsolute = CalcHelper.ToNumber(operand1._date, context._date1904, context.ExcelDateTimeCompatible);
                        resolved = true;
                        break;
                    }
                    case ValueType.TimeSpan:
                    {
                        engelsAbsolute = CalcHelper.ToNumber(operand1._timeSpan);
                        resolved = true;
                        break;
                    }
                    case ValueType.Reference:
                    case ValueType.ReferenceList:
                    {
                        RangeReference reference = operand1.GetAccessibleReference(context);

                        // Only a single cell is accepted; a range whose first and last row or
                        // column differ, such as a 2-by-1 block, gives #VALUE!.
                        if (reference.Row2 != reference.Row || reference.Column2 != reference.Column)
                        {
                            context.Error = CalcError.Value;
                            return;
                        }

                        // Replaces the reference in operand1 with the referenced cell's value,
                        // which the next pass then classifies.
                        operand1.ReadValueFromNonPrimitive(context, false);
                        anyValueFalse = true;
                        break;
                    }
                    default:
                    {
                        // Any other type is handed to ReadValueFromNonPrimitive and re-examined on
                        // the next pass.
                        operand1.ReadValueFromNonPrimitive(context, false);
                        anyValueFalse = true;
                        break;
                    }
                }
            }
            SecondArgument.EvaluateCore(context, operand2, true);
            // Both flags are reset so that dereferencing done for the first argument does not
            // change how an Empty second argument is treated.
            anyValueFalse = false;
            resolved = false;
            double engelsAbsolute2 = 0;
            while (!resolved)
            {
                switch (operand2._valueType)
                {
                    case ValueType.Empty:
                    {
                        if (!anyValueFalse)
                        {
                            context.Error = CalcError.NotAvailable;
                            return;
                        }
                        engelsAbsolute2 = 0;
                        resolved = true;
                        break;
                    }
                    case ValueType.Error:
                    {
                        context.Error = operand2._error;
                        return;
                    }
                    case ValueType.Logical:
                    {
                        context.Error = CalcError.Value;
                        return;
                    }
                    case ValueType.Text:
                    {
                        if (context.TryConvertToDouble(operand2._text, ref context._dblValue))
                            engelsAbsolute2 = context._dblValue;
                        else if (context.TryConvertToDateTime(operand2._text, ref context._dblValue))
                            engelsAbsolute2 = context._dblValue;
                        else
                        {
                            context.Error = CalcError.Value;
                            return;
                        }
                        resolved = true;
                        break;
                    }
                    case ValueType.Number:
                    {
                        engelsAbsolute2 = operand2._number;
                        resolved = true;
                        break;
                    }
                    case ValueType.DateTime:
                    {
                        engelsAbsolute2 = CalcHelper.ToNumber(operand2._date, context._date1904, context.ExcelDateTimeCompatible);
                        resolved = true;
                        break;
                    }
                    case ValueType.TimeSpan:
                    {
                        engelsAbsolute2 = CalcHelper.ToNumber(operand2._timeSpan);
                        resolved = true;
                        break;
                    }
                    case ValueType.Reference:
                    case ValueType.ReferenceList:
                    {
                        RangeReference reference = operand2.GetAccessibleReference(context);

                        if (reference.Row2 != reference.Row || reference.Column2 != reference.Column)
                        {
                            context.Error = CalcError.Value;
                            return;
                        }

                        operand2.ReadValueFromNonPrimitive(context, false);
                        anyValueFalse = true;
                        break;
                    }
                    default:
                    {
                        operand2.ReadValueFromNonPrimitive(context, false);
                        anyValueFalse = true;
                        break;
                    }
                }
            }

            // The two resolved doubles go to context.Effect in argument order, and its return
            // value is stored as the result.
            result.SetValue(context.Effect(engelsAbsolute, engelsAbsolute2));
        }

        /// <summary>
        /// These three overrides pass the single-cell, wrapping and implicit-intersection decisions
        /// to the base class's shared function helpers.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) => FunctionIsSingleCellAllowable(context, expressionIndex, firstArgResultIndex);

        internal override bool ShouldWrapBySingleFunction(int expressionIndex) => FunctionShouldWrapBySingleFunction(expressionIndex);

        internal override bool IsAppliedImplicitIntersection(int expressionIndex) => FunctionIsAppliedImplicitIntersection(expressionIndex);
    }
}
