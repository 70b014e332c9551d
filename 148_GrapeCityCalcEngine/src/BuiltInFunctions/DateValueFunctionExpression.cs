/*
 * Evaluates DATEVALUE. It dispatches on the operand's value type and dereferences arrays and
 * references until a primitive remains. Dates pass through, and text or time spans are parsed with
 * the fractional part floored away. Types that cannot be a date text give #VALUE!, and a 3D
 * reference gives #REF!.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class DateValueFunctionExpression : OneArgumentFunctionExpression
    {
        public DateValueFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            // The loop lets the reference cases read their underlying value and dispatch again.
            // The break below exits to #VALUE! for the cases that do not return.
            for (; ; )
            {
                switch (operand._valueType)
                {
                    case ValueType.Error:
                        context.Error = operand._error;
                        return;

                    case ValueType.DateTime:
                        result.SetValue(operand._date);
                        return;

                    // Numbers and logicals are not accepted, so for example DATEVALUE of 45000
                    // gives #VALUE!.
                    case ValueType.Logical:
                    case ValueType.Number:
                    case ValueType.ArrayReference:
                    case ValueType.MultiReference:
                        break;
                    case ValueType.TimeSpan:
                        // A time span is converted through its text. Flooring drops the
                        // time-of-day part, so for example a parsed 45000.75 becomes 45000.
                        if (context.TryConvertToDateTime(operand.GetText(context, true), ref context._dblValue))
                        {
                            result.SetValue(CalcHelper.ToDate(Math.Floor(context._dblValue), context.Date1904, context.ExcelDateTimeCompatible));
                        }
                        else
                        {
                            context.Error = CalcError.Value;
                        }
                        return;

                    case ValueType.Text:
                        // context._dblValue serves as scratch storage for the parsed serial.
                        // Excel-compatible mode returns the floored serial as a number, and
                        // otherwise it is converted into a date value.
                        if (context.TryConvertToDateTime(operand._text, ref context._dblValue))
                        {
                            if (context.ExcelDateTimeCompatible)
                            {
                                result.SetValue(Math.Floor(context._dblValue));
                            }
                            else
                            {
                                result.SetValue(CalcHelper.ToDate(Math.Floor(context._dblValue), context.Date1904, context.ExcelDateTimeCompatible));
                            }
                        }
                        else
                        {
                            context.Error = CalcError.Value;
                        }
                        return;

                    case ValueType.Reference3D:
                        context.Error = CalcError.Reference;
                        return;

                    case ValueType.ValuesArray:
                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                        // Reading from the non-primitive replaces the operand's value type, and
                        // continue re-runs the switch on the new type.
                        operand.ReadValueFromNonPrimitive(context, false);
                        continue;

                    default:
                        break;
                }
            break;
            }
            context.Error = CalcError.Value;
        }
    }
}
