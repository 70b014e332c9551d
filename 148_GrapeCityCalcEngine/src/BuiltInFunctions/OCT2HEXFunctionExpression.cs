/*
 * Converts an octal text argument to hexadecimal text, with an optional second argument that gives
 * the digit count. The count is resolved first. An error passes through, and an empty or missing
 * argument means 1. A logical is a value error, and references or value arrays are unwrapped until
 * a plain value remains, which is cast to an integer. Only a count from 1 to 10 lets the first
 * argument be read as text, parsed in base 8, range-checked and written out in base 16.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal class OCT2HEXFunctionExpression : MultiArgumentsFunctionExpression
    {
        public OCT2HEXFunctionExpression(Function function, Expression[] args) : base(function, args) { }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            int num2;
            if (_arguments.Length == 2)
            {
                var value = context.GetValue(startIndex + 1);
                // Loops because ReadValueFromNonPrimitive swaps a one-cell reference or an array
                // for the value it holds, and that value must be classified again; a multi-cell
                // reference stops with a value error.
                while (true)
                {
                    var valueType = value._valueType;
                    if (valueType == ValueType.Error)
                    {
                        context.SetErrorDirect(value._error);
                        return;
                    }
                    if (valueType == ValueType.Empty)
                    {
                        num2 = 1;
                        break;
                    }
                    if (valueType == ValueType.Logical)
                    {
                        context.Error = CalcError.Value;
                        return;
                    }
                    if (valueType == ValueType.Reference || valueType == ValueType.AdjustableReference)
                    {
                        if (!value.GetReference().IsOneCell())
                        {
                            context.Error = CalcError.Value;
                            return;
                        }
                    }
                    else if (valueType != ValueType.ValuesArray)
                    {
                        num2 = context.CastToInt(value.GetNumber(context));
                        break;
                    }
                    value.ReadValueFromNonPrimitive(context);
                    // An unwrapped empty cell is a number error, unlike an empty argument itself,
                    // which counts as 1.
                    if (value._valueType == ValueType.Empty)
                    {
                        context.Error = CalcError.Number;
                        return;
                    }
                }
            }
            else
            {
                num2 = 1;
            }
            if (num2 < 1 || num2 > 10)
            {
                context.Error = CalcError.Number;
            }
            else
            {
                var value = context.GetValue(startIndex);
                string s = value.GetOneCellAvailableTextExceptLogical(context);
                if (context.Error == CalcError.None)
                {
                    // Text of more than ten characters is a number error before any parsing.
                    if (s.Length > 10 || num2 < 1 || num2 > 10)
                    {
                        context.Error = CalcError.Number;
                    }
                    else
                    {
                        // num4 is compared with the text length, so parsing that stops before the
                        // last character is a number error; the accepted bounds are -2^39 and
                        // 2^39-1.
                        var num3 = CalcHelper.StringToLong(s, 8, out int num4);
                        if (num4 < s.Length || num3 < -549755813888L || num3 > 549755813887L)
                        {
                            context.Error = CalcError.Number;
                        }
                        else
                        {
                            // The string builder is shared on the context, so it is emptied right
                            // after the string is taken from it.
                            var str = CalcHelper.LongToString(context._stringBuilder, num3, 16, num2);
                            context._stringBuilder.Length = 0;
                            // Only an explicitly given count can reject a nonnegative result that
                            // is too long: octal 777 is 511, hex 1FF, so a count of 2 is a number
                            // error while a missing count still gives 1FF.
                            if (num3 >= 0L && num2 < str.Length && ExpressionCount == 2)
                                context.Error = CalcError.Number;
                            else
                                result.SetValue(context, str);
                        }
                    }
                }
            }
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) => FunctionIsSingleCellAllowable(context, expressionIndex, firstArgResultIndex);

        internal override bool ShouldWrapBySingleFunction(int expressionIndex) => FunctionShouldWrapBySingleFunction(expressionIndex);

        internal override bool IsAppliedImplicitIntersection(int expressionIndex) => FunctionIsAppliedImplicitIntersection(expressionIndex);
    }
}
