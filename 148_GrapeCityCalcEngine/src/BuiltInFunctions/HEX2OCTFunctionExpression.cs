/*
 * Converts hexadecimal text of up to 10 characters to octal text, optionally padded to a width
 * from 1 to 10. The parsed value must lie between −536870912 and 536870911. It is written back in
 * base 8 through the context's shared StringBuilder.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal class HEX2OCTFunctionExpression : MultiArgumentsFunctionExpression
    {
        public HEX2OCTFunctionExpression(Function function, Expression[] args) 
            : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            // Clearing the error first means only errors raised during this call stop it at the
            // check below.
            context.SetErrorDirect(CalcError.None);

            int resultLength;
            // An omitted or empty second argument means a width of 1 and turns off the width check
            // further down. Here the width is read with GetNumber, not with the ExceptLogical
            // reader.
            bool isResultLengthSpecified = ExpressionCount == 2 && _arguments[1]._exprType != ExpressionTypes.Empty;
            if (isResultLengthSpecified)
            {
                resultLength = context.CastToInt(context.GetValue(startIndex + 1).GetNumber(context, true));
            }
            else
            {
                resultLength = 1;
            }

            var numberRange = _arguments[0];
            if ((numberRange._exprType == ExpressionTypes.Empty))
            {
                context.Error = CalcError.NotAvailable;
                return;
            }
            // It is not specified that it should not be in array formula, but not in array formula seems correct. So we do not check, ProcessPrecedent may be skipped.
            var numberValue = context.GetValue(startIndex);
            var hex = numberValue.GetOneCellAvailableTextExceptLogical(context);

            if (context.Error != CalcError.None)
                return;

            // Text that is too long, or a width outside 1..10, gives #NUM!.
            if (10 < hex.Length || resultLength < 1 || 10 < resultLength)
            {
                context.Error = CalcError.Number;
                return;
            }
            long decNumber;
            int len;
            decNumber = CalcHelper.StringToLong(hex, 16, out len);
            // Unparsed characters (len short of the text length) or values outside the octal range
            // give #NUM!.
            if (len < hex.Length || decNumber < -536870912L || 536870911L < decNumber)
            {
                context.Error = CalcError.Number;
                return;
            }
            string str = CalcHelper.LongToString(context._stringBuilder, decNumber, 8, resultLength);
            // Emptied so the shared builder starts clean for its next user.
            context._stringBuilder.Length = 0;

            // A non-negative value with an explicit width that is too small fails: ("40", 2) gives
            // 64, which needs three octal digits (100).
            if (0 <= decNumber && resultLength < str.Length && isResultLengthSpecified)    // isResultLengthSpecified : condition added by result of excel function check
            {
                context.Error = CalcError.Number;
                return;
            }

            result.SetValue(context, str);
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
             => FunctionIsSingleCellAllowable(context, expressionIndex, firstArgResultIndex);

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
            => FunctionShouldWrapBySingleFunction(expressionIndex);

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
            => FunctionIsAppliedImplicitIntersection(expressionIndex);
    }
}
