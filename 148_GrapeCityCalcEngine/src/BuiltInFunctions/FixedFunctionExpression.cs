/*
 * Implements FIXED: rounds a number to a given count of decimals, 2 by default, and returns it as
 * text. The text has thousands separators unless the third argument is TRUE. A positive count
 * becomes a format with that many zeros after the point, zero formats as an integer, and a
 * negative count first rounds to the left of the point.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    // http://support.microsoft.com/en-us/kb/211543/ja
    // https://support.microsoft.com/ja-jp/office/fixed-%E9%96%A2%E6%95%B0-ffd5723c-c067-4cc5-bbec-4499f308c1d2
    internal sealed class FixedFunctionExpression : MultiArgumentsFunctionExpression
    {
        public FixedFunctionExpression(Function function, Expression[] args) : base(function, args) { }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            double value = context.GetValue(startIndex).GetNumber(context, true);
            int cnt;
            if (ExpressionCount >= 2 && _arguments[1]._exprType != ExpressionTypes.Empty)
            {
                double parms = context.GetValue(startIndex + 1).GetNumber(context, true);
                // Counts of 128 or more give #VALUE!; this code sets no lower bound on negative
                // counts.
                if (parms >= 128)
                {
                    context.Error = CalcError.Value;
                    return;
                }
                cnt = context.CastToInt(parms);
            }
            else
                cnt = 2;

            bool exceptsComma;
            if (_arguments.Length == 3)
                exceptsComma = context.GetValue(startIndex + 2).GetLogical(context, true);
            else
                exceptsComma = false;

            if (context.Error == CalcError.None)
            {
                if (exceptsComma)
                {
                    if (cnt < 0)
                    {
                        // Without separators, the rounded value is converted with
                        // context.ConvertToString; for example, 1234.5 with −2 rounds to 1200
                        // first.
                        value = context.Round(value, cnt);
                        result.SetValue(context, context.ConvertToString(value));
                    }
                    else if (cnt == 0)
                    {   // https://support.microsoft.com/en-us/office/text-function-20d5ac4d-7b94-49fd-bb38-93d29371225a
                        result.SetValue(context, context.Format(value, "0"));
                    }
                    else
                        // https://support.microsoft.com/en-us/office/text-function-20d5ac4d-7b94-49fd-bb38-93d29371225a
                        result.SetValue(context, context.Format(value, "0." + new string('0', cnt)));
                }
                else
                {
                    if (cnt < 0)
                    {
                        value = context.Round(value, cnt);
                        // Example: 1234.567 with −2 rounds to 1200 and formats as "1,200"; with a
                        // count of 1 the format is "#,##0.0".
                        result.SetValue(context, context.Format(value, "#,##0"));
                    }
                    else if (cnt == 0)
                    {   // https://support.microsoft.com/en-us/office/text-function-20d5ac4d-7b94-49fd-bb38-93d29371225a
                        result.SetValue(context, context.Format(value, "#,##0"));
                    }
                    else
                        result.SetValue(context, context.Format(value, "#,##0." + new string('0', cnt)));
                }
            }
        }
    }
}
