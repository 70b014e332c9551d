/*
 * Returns the last characters of a text: one by default, or the count given as the second
 * argument. A negative count gives #VALUE, and a count at or above the text length returns the
 * whole text. RIGHTB under the listed double-byte code pages treats the count as bytes and
 * converts it to characters through CoreRT.
 */
using System;
using System.Globalization;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class RightFunctionExpression : MultiArgumentsFunctionExpression
    {
        public RightFunctionExpression(Function function, Expression[]? args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            string text = context.GetValue(startIndex).GetText(context, true);

            int num;
            bool prependSpace = false;
            if (ExpressionCount == 2)
            {
                double size = context.GetValue(startIndex + 1).GetNumber(context, true);
                if (size > 0x7FFFFFFF)
                {
                    // Prohibite the numbers larger than max Int32
                    // Excel allows this, but the result becomes a text containing spaces which length is the value of the string...
                    result.SetValue(text);
                    return;
                }
                num = context.CastToInt(size);
                if (num < 0)
                {
                    context.Error = CalcError.Value;
                    return;
                }
                if (_function._functionId == BuiltinFunction.RIGHTB)
                {
                    int codePage = CultureInfo.CurrentCulture.TextInfo.ANSICodePage;
                    if (codePage == 932 ||  // Shift JIS
                        codePage == 936 ||  // Chinese
                        codePage == 949 || codePage == 20949 /* Hangul */)
                    {
                        if (num < 0)
                        {
                            context.Error = CalcError.Value;
                            return;
                        }

                        // A negative result is decoded with ~, reduced by one, and marks that the
                        // returned text gets a leading space.
                        num = CoreRT.GetCharacterLengthFromBytes(text, ~(text).Length, num, codePage);
                        if (num < 0)
                        {
                            num = ~num - 1;
                            prependSpace = true;
                        }
                    }
                }
            }
            else
            {
                // With a single argument, one character is returned.
                num = 1;
            }

            if (num >= text.Length)
            {
                result.SetValue(context, text);
                return;
            }
            // E.g. "hello" with a count of 3 takes Substring(2, 3), giving "llo".
            text = text.Substring(text.Length - num, num);

            result.SetValue(context, prependSpace ? " " + text : text);
        }
    }
}
