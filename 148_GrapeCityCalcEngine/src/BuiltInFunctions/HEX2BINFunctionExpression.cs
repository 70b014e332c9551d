/*
 * Converts hexadecimal text of up to 10 characters to binary text, optionally padded to a
 * requested width from 1 to 10. The text is parsed in base 16 with CalcHelper.StringToLong, and
 * the value must fall between −512 and 511. The value is then written back in base 2 through the
 * context's shared StringBuilder.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal class HEX2BINFunctionExpression : MultiArgumentsFunctionExpression
    {
        public HEX2BINFunctionExpression(Function function, Expression[] args) 
            : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            // The error is reset first, so only errors raised during this call stop it at the
            // check below.
            context.SetErrorDirect(CalcError.None);

            int resultLength;
            // The width counts only when a second argument exists and is not empty; otherwise 1 is
            // passed as the width.
            bool isResultLengthSpecified = ExpressionCount == 2 && _arguments[1]._exprType != ExpressionTypes.Empty;
            if (isResultLengthSpecified)
            {
                resultLength = context.CastToInt(context.GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context));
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

            // Text longer than 10 characters, or a width outside 1..10, gives #NUM!.
            if (10 < hex.Length || resultLength < 1 || 10 < resultLength)
            {
                context.Error = CalcError.Number;
                return;
            }
            long decNumber;
            int len;
            decNumber = CalcHelper.StringToLong(hex, 16, out len);
            // len is how many characters StringToLong consumed, so any character it cannot parse
            // leaves len short and gives #NUM!.
            if (len < hex.Length || decNumber < -512L || 511L < decNumber)
            {
                context.Error = CalcError.Number;
                return;
            }
            string str = CalcHelper.LongToString(context._stringBuilder, decNumber, 2, resultLength);
            // The shared builder is emptied after use, so its next user starts from nothing.
            context._stringBuilder.Length = 0;

            // Only non-negative values with an explicit width are checked here. For example, ("F",
            // 2) needs four binary digits (1111) and fails, while the default width never fails
            // this way.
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
