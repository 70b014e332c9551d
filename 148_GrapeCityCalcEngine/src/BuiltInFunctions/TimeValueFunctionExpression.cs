/*
 * Returns the time-of-day part of a value for TIMEVALUE. Text is parsed as a date/time and only
 * its fraction is kept, a TimeSpan passes through unchanged, and arrays or references are first
 * reduced to one value and then dispatched again.
 */
using System;
using GrapeCity.Spreadsheet.Data;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class TimeValueFunctionExpression : OneArgumentFunctionExpression
    {
        public TimeValueFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
            // The AutoFormatting flag is removed, so this expression does not supply an automatic
            // result format.
            RemoveFlags(ExpressionFlags.AutoFormatting);
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            // Every case except arrays and references returns; those read a single value into
            // operand and loop back to be dispatched by that value's type.
            while(true)
            {
                switch (operand._valueType)
                {
                    case ValueType.Error:
                        context.Error = operand._error;
                        return;

                    case ValueType.Reference3D:
                        context.Error = CalcError.Reference;
                        return;

                    // 関数の引数が日付・時刻形式のテキストの場合
                    case ValueType.Text:
                        // context._dblValue receives the parsed serial value, and only its
                        // fraction is kept, e.g. 45000.75 becomes 0.75.
                        if (context.TryConvertToDateTime(operand._text, ref context._dblValue))
                        {
                            var exceldt = context.ExcelDateTimeCompatible;
                            if (exceldt)
                                result.SetValue(context._dblValue - Math.Floor(context._dblValue));
                            else
                                result.SetValue(CalcHelper.ToTimeSpan(context._dblValue - Math.Floor(context._dblValue)));
                        }
                        else
                            context.Error = CalcError.Value;
                        return;
                        
                    // エンジン拡張： 関数の引数がTimeSpanの場合
                    case ValueType.TimeSpan:
                        result.SetValue(operand._timeSpan);
                        return;
                        

                    // 配列から取得を再コール
                    case ValueType.ValuesArray:
                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                        operand.ReadValueFromNonPrimitive(context, false);
                        continue;
                    // Any other type, numbers included, gives #VALUE!, so a numeric serial is not
                    // accepted.
                    default:
                        context.Error = CalcError.Value;
                        return;
                }
            }
        }
    }
}
