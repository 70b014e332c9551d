/*
 * Converts hexadecimal text of up to 10 characters to a number using CalcHelper.StringToLong in
 * base 16, and returns it as a double. The operand is first reduced to a primitive value and
 * checked by type before parsing.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal class HEX2DECFunctionExpression : OneArgumentFunctionExpression
    {
        public HEX2DECFunctionExpression(Function function, Expression[] args) 
            : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            string hex = null;
            bool hasText = false;

            // Any value type not listed is read into a primitive with ReadValueFromNonPrimitive,
            // and the switch runs again. Empty, text and number operands are taken as text.
            while (!hasText)
            {
                switch(operand._valueType)
                {
                    case ValueType.Empty:
                    case ValueType.Text:
                    case ValueType.Number:
                        hex = operand.GetText(context, true);
                        hasText = true;
                        break;
                    // Logical values give #VALUE!, error values pass their own error on, and dates
                    // and time spans give #NUM!.
                    case ValueType.Logical:
                        context.Error = CalcError.Value;
                        return;
                    case ValueType.Error:
                        context.Error = operand._error;
                        return;
                    case ValueType.DateTime:
                    case ValueType.TimeSpan:
                        context.Error = CalcError.Number;
                        return;
                    default:
                        operand.ReadValueFromNonPrimitive(context, false);
                        break;
                }
            }

            if (context.Error != CalcError.None)
                return;

            if (10 < hex.Length)
            {
                context.Error = CalcError.Number;
                return;
            }
            long decNumber;
            int len;
            // Characters that StringToLong cannot consume leave len below the text length and give
            // #NUM!. Unlike the binary and octal conversions, no value range is checked here.
            decNumber = CalcHelper.StringToLong(hex, 16, out len);
            if (len < hex.Length)
            {
                context.Error = CalcError.Number;
                return;
            }

            result.SetValue(context, (double)decNumber);
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
             => FunctionIsSingleCellAllowable(context, expressionIndex, firstArgResultIndex);

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
            => FunctionShouldWrapBySingleFunction(expressionIndex);

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
            => FunctionIsAppliedImplicitIntersection(expressionIndex);
    }
}
