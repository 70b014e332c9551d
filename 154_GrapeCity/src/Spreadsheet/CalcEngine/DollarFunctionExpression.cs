/*
 * Produces text for a currency-formatting function. It reads a number and an optional decimal
 * count (default 2), builds a number-format string around the culture's currency symbol, and
 * formats the number with it. A culture given at construction takes precedence over the evaluation
 * context's culture.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine
{
    internal sealed class DollarFunctionExpression : MultiArgumentsFunctionExpression
    {
        System.Globalization.CultureInfo _cultureInfo;

        public DollarFunctionExpression(Function function, Expression[] args, System.Globalization.CultureInfo cultureInfo)
            : base(function, args)
        {
            _cultureInfo = cultureInfo;
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            double number = ((PrimitiveValue)context.GetValue(startIndex)).GetNumber(context, true);
            double numDecimals = ExpressionCount == 2
                ? ((PrimitiveValue)context.GetValue(startIndex + 1)).GetNumber(context, true)
                : 2;

            // Both arguments are read before this check, so an error from either one, or a decimal
            // count above 127, leads to the branch that sets CalcError.Value instead of
            // formatting.
            if (context.Error == CalcError.None && numDecimals <= 127)
            {
                // Negative decimals round the number through context.Round and then show no
                // decimals; below -325 the number becomes 0.
                if (numDecimals < 0)
                {
                    number = numDecimals >= -325 ? context.Round(number, numDecimals) : 0;
                    numDecimals = 0;
                }

                int decimals = context.ApproximateToInt(numDecimals);

                System.Globalization.CultureInfo cultureInfo = _cultureInfo ?? context.Culture;
                System.Globalization.NumberFormatInfo numberFormat = cultureInfo.NumberFormat;
                // Capacity estimate; for example, 2 decimals give (12+2)<<1 = 28 characters.
                var strBuilder = StringBuilderCache.Acquire((12 + decimals) << 1);
                strBuilder.Append('"');
                strBuilder.Append(cultureInfo.NumberFormat.CurrencySymbol);
                strBuilder.Append("\"#,##0");
                if (decimals != 0)
                {
                    strBuilder.Append('.');
                    for (int length = 0; length < decimals; ++length)
                    {
                        strBuilder.Append('0');
                    }
                }

                // USDOLLAR, or a culture whose CurrencyNegativePattern is 0, adds a negative
                // section in parentheses. With the symbol $ and 2 decimals the whole pattern is
                // "$"#,##0.00;\("$"#,##0.00).
                if (Function._functionId == GrapeCity.CalcEngine.BuiltinFunction.USDOLLAR || cultureInfo.NumberFormat.CurrencyNegativePattern == 0)
                {
                    strBuilder.Append(";\\(\"");
                    strBuilder.Append(cultureInfo.NumberFormat.CurrencySymbol);
                    strBuilder.Append("\"#,##0");
                    if (decimals != 0)
                    {
                        strBuilder.Append('.');
                        for (int length = 0; length < decimals; ++length)
                        {
                            strBuilder.Append('0');
                        }
                    }
                    strBuilder.Append(')');
                }

                var nf = new NumberFormat(StringBuilderCache.GetStringAndRelease(strBuilder));
                // The workbook is passed only when the context source is a Worksheet; otherwise
                // null reaches GetFormatter.
                var worksheet = context._contextRefSource as Worksheet;
                result.SetValue(nf.GetFormatter(worksheet?._workbook, context.Culture).Format(number, FormatOptions.None).Text);
            }
            else
            {
                context.Error = CalcError.Value;
            }
        }
    }
}
