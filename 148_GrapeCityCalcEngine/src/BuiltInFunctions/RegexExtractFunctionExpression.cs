/*
 * Extracts text that matches a regular expression, choosing by the third argument between the
 * first match, every match as a one-row array, or the capture groups of the first match. Both
 * evaluation entry points feed the private Evaluate. The single-cell path passes
 * returnPrimitiveValue as true, so the all-matches mode falls back to the first match there. An
 * empty pattern yields an empty string, an unbuildable one #VALUE, and no match #N/A.
 */
using System.Text.RegularExpressions;
using GrapeCity.CalcEngine.Helpers;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class RegexExtractFunctionExpression : MultiArgumentsFunctionExpression
    {
        /// <summary>
        /// Return modes selected by the third argument; any other number falls through the switch
        /// to #N/A.
        /// </summary>
        private const int RETURN_MODE_FIRST_MATCH = 0;
        private const int RETURN_MODE_ALL_MATCH = 1;
        private const int RETURN_MODE_CAPTURE_GROUPS_OF_FIRST_MATCH = 2;

        public RegexExtractFunctionExpression(Function function, Expression[]? args)
            : base(function, args)
        {
        }

        // This function can accept a multi-cell value as the 1st value (the string to match against)

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) => true;

        internal sealed override bool ShouldWrapBySingleFunction(int expressionIndex) => false;

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            // The temporary Value taken from AllocValue must be released with DeallocValue once
            // its content has been copied into the cell result.
            Value resultValue = context.AllocValue();
            Evaluate(context, startIndex, resultValue, rebuild, true);
            resultValue.AssignValue(context, ref result, true, true);
            context.DeallocValue();
        }

        protected override void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result, bool rebuild)
        {
            Evaluate(context, startIndex, result, rebuild, false);
        }

        internal override bool IsRequiredSingleCell(EvaluationContext context, Expression expr, int expressionIndex, int firstArgResultIndex)
        {
            Value value = context.GetValue(firstArgResultIndex + expressionIndex);
            // The assignment both flags the argument for per-cell evaluation and returns that
            // flag, which is true when the value spans more than one row or column.
            return value.IsSingleCellsEvaluating = value.GetVerticalCount(context) > 1 || value.GetHorizontalCount(context) > 1;
        }

        private void Evaluate(EvaluationContext context, int startIndex, Value result, bool rebuild, bool returnPrimitiveValue)
        {
            string input = context.GetValue(startIndex).GetText(context, true);
            string pattern = context.GetValue(startIndex + 1).GetText(context, true);
            int argCount = ExpressionCount;
            // The mode defaults to first match when only two arguments are given, and the case
            // flag defaults to false, so matching ignores case unless the fourth argument is TRUE.
            int returnMode = argCount > 2 ? context.CastToInt(context.GetValue(startIndex + 2).GetNumber(context, true)) : RETURN_MODE_FIRST_MATCH;
            bool isCaseSensitive = argCount > 3 && context.GetValue(startIndex + 3).GetLogical(context, true);

            if (string.IsNullOrEmpty(pattern))
            {
                result.SetValue(string.Empty);
                return;
            }

            // RegexHelper.Create receives the inverse of the case flag; a null return means the
            // pattern could not be built.
            Regex? regex = RegexHelper.Create(pattern, !isCaseSensitive, false);
            if (regex == null)
            {
                context.Error = CalcError.Value;
                return;
            }

            switch (returnMode)
            {
                case RETURN_MODE_FIRST_MATCH:
                    {
                        Match match = regex.Match(input);
                        if (match.Success)
                        {
                            result.SetValue(context, match.ToString());
                            return;
                        }
                    }
                    break;
                case RETURN_MODE_ALL_MATCH:
                    {
                        // A single-cell result cannot hold an array, so this mode reuses the
                        // first-match case.
                        if (returnPrimitiveValue)
                        {
                            goto case RETURN_MODE_FIRST_MATCH;
                        }

                        MatchCollection collection = regex.Matches(input);
                        int itemCount = collection.Count;
                        if (itemCount > 0)
                        {
                            // Matches are laid out in one row; e.g. pattern \d+ over "a1b22" gives
                            // {"1","22"}.
                            ArrayConstants a = result.CreateValuesArray(1, itemCount);
                            for (int i = 0; i < itemCount; i++)
                            {
                                a.SetArrayItem(0, i, collection[i].ToString());
                            }
                            result.SetValue(a);
                            return;
                        }
                    }
                    break;
                case RETURN_MODE_CAPTURE_GROUPS_OF_FIRST_MATCH:
                    {
                        Match match = regex.Match(input);
                        if (match.Success)
                        {
                            GroupCollection groups = match.Groups;
                            int count = groups.Count;
                            // A count of 1 means the pattern has no capture group, which yields
                            // #VALUE; with exactly one group, its text is returned as a scalar.
                            if (count == 1)
                            {
                                context.Error = CalcError.Value;
                            }
                            else if (count == 2)
                            {
                                result.SetValue(context, groups[1].Value);
                            }
                            else
                            {
                                count--;    // groups[0]: the whole match
                                // E.g. (\d+)-(\d+) on "10-20" has three groups, giving the 1x2
                                // array {"10","20"}.
                                ArrayConstants a = result.CreateValuesArray(1, count);
                                for (int i = 1; i <= count; i++)
                                {
                                    a.SetArrayItem(0, i - 1, groups[i].Value);
                                }
                                result.SetValue(a);
                            }
                            return;
                        }
                    }
                    break;
            }

            // Reached only when the chosen mode found no match or the mode number is not one of
            // the three known values.
            context.Error = CalcError.NotAvailable;
        }
    }
}
