/*
 * Three NUMBERVALUE overloads, taking one, two or three text arguments, all end in ParseNumber.
 * ParseNumber tries NumberParser.a with the chosen decimal and group characters plus the format's
 * currency symbol and local separators, then tries DateTimeParser, and reports #VALUE! if neither
 * succeeds. The one-argument form uses the format's own separators. The others take their
 * separators from the arguments, using only the first character of each.
 */
namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// NUMBERVALUE
    /// </summary>
    internal class NumberValueBasicFunction : NumberFunction
    {
        public NumberValueBasicFunction() : base("NUMBERVALUE")
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
        }

        protected override double EvaluateNumber(EvalContext calcInfo, ArgumentReader args)
        {
            string text = args.GetTextAt(calcInfo, 0);
            InvariantFormats culture = args.Formatting;
            NumberFormatProvider2 numberFormat = culture.i;
            // Both separators come from args.Formatting, so the text is read with the current
            // number format's characters.
            return NumberValueFullFunction.ParseNumber(calcInfo, numberFormat, culture, text, numberFormat.DecimalSeparator[0], numberFormat.GroupSeparator[0]);
        }
    }

    /// <summary>
    /// NUMBERVALUE
    /// </summary>
    internal class NumberValueDecimalFunction : NumberFunction
    {
        public NumberValueDecimalFunction() : base("NUMBERVALUE")
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Text), new Operand(ArgumentValueFlags.Text));
        }

        protected override double EvaluateNumber(EvalContext calcInfo, ArgumentReader args)
        {
            string text = args.GetTextAt(calcInfo, 0);
            string decimalDelimiter = args.GetTextAt(calcInfo, 1);

            // An empty delimiter has no first character to use, so it gives #VALUE! before any
            // indexing.
            if (string.IsNullOrEmpty(decimalDelimiter))
            {
                calcInfo.Error = CalcError.Value;
                return 0;
            }

            InvariantFormats culture = args.Formatting;
            NumberFormatProvider2 numberFormat = culture.i;
            //Use the second decimal delimiter as decimal point
            char decimalPoint = decimalDelimiter[0];
            // Despite its name, this holds the format's group separator. Take a format with group
            // , and decimal . as an example. An argument of , matches it, so parsing uses , as the
            // decimal and . as the group. An argument of . uses . as the decimal and , as the
            // group.
            char currentDecimalPoint = numberFormat.GroupSeparator[0];

            if(currentDecimalPoint == decimalPoint)
                return NumberValueFullFunction.ParseNumber(calcInfo, numberFormat, culture, text, currentDecimalPoint, numberFormat.DecimalSeparator[0]);

            return NumberValueFullFunction.ParseNumber(calcInfo, numberFormat, culture, text, decimalPoint, currentDecimalPoint);
        }
    }

    /// <summary>
    /// NUMBERVALUE
    /// </summary>
    internal class NumberValueFullFunction : NumberFunction
    {
        public NumberValueFullFunction() : base("NUMBERVALUE")
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Text), new Operand(ArgumentValueFlags.Text), new Operand(ArgumentValueFlags.Text), new Operand(ArgumentValueFlags.Logical, true));
            ArgumentCount = 3;
        }

        protected override double EvaluateNumber(EvalContext calcInfo, ArgumentReader args)
        {
            string text = args.GetTextAt(calcInfo, 0);
            string decimalDelimiter = args.GetTextAt(calcInfo, 1);

            if (string.IsNullOrEmpty(decimalDelimiter))
            {
                calcInfo.Error = CalcError.Value;
                return 0;
            }
            
            string groupDelimiter = args.GetTextAt(calcInfo, 2);

            if (string.IsNullOrEmpty(groupDelimiter))
            {
                calcInfo.Error = CalcError.Value;
                return 0;
            }

            InvariantFormats culture = args.Formatting;
            NumberFormatProvider2 numberFormat = culture.i;

            return NumberValueFullFunction.ParseNumber(calcInfo, numberFormat, culture, text, decimalDelimiter[0], groupDelimiter[0]);
        }

        /// <summary>
        /// All three overloads share this method. A pending error returns 0 without changing
        /// anything, and equal decimal and group characters give #VALUE!.
        /// </summary>
        public static double ParseNumber(EvalContext context, NumberFormatProvider2 formats, InvariantFormats culture, string text, char decimalSeparator, char groupSeparator)
        {
            if (context.Error != CalcError.None)
            {
                return 0;
            }

            if (decimalSeparator == groupSeparator)
            {
                context.Error = CalcError.Value;
                return 0;
            }

            // Empty text yields 0 without an error.
            if (text.Length == 0)
            {
                return 0;
            }

            // Only the first character of the currency symbol and of each local separator is
            // passed, alongside the chosen separators, to NumberParser.a.
            char currencySymbol = formats.CurrencySymbol[0];
            char localDecimalSeparator = formats.DecimalSeparator[0];
            char localGroupSeparator = formats.GroupSeparator[0];
            double result;
            if (NumberParser.a(text, out result, currencySymbol, NumberParser.Strictness.RemovePercentageCountChecks | NumberParser.Strictness.RelaxUserGroupSeparatorPositionChecks, groupSeparator, decimalSeparator, localGroupSeparator, localDecimalSeparator))
            {
                return result;
            }

            string format;
            // Text that is not a number is tried as a date or time; the parsed value is returned
            // and the format string is discarded.
            if (DateTimeParser.Instance.ParseText(text, out result, out format, culture))
            {
                return result;
            }
            context.Error = CalcError.Value;
            return 0;
        }
    }
}
