using System;
using System.Text.RegularExpressions;
using GrapeCity.CalcEngine.Helpers;

#nullable enable

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// REGEXREPLACE. Occurrence 0 replaces every match, a positive n replaces the nth match from
    /// the start, and a negative n the nth from the end. Matching ignores case unless the fifth
    /// argument is TRUE.
    /// </summary>
    internal sealed class RegexReplaceFunctionExpression : MultiArgumentsFunctionExpression
    {
        public RegexReplaceFunctionExpression(Function function, Expression[]? args)
            : base(function, args)
        {
        }

        // This function can accept a multi-cell value as the 1st value (the string to match against)

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) => true;

        internal sealed override bool ShouldWrapBySingleFunction(int expressionIndex) => false;

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            Value resultValue = context.AllocValue();
            EvaluateAsMultiCells(context, startIndex, resultValue, rebuild);
            resultValue.AssignValue(context, ref result, true, true);
            context.DeallocValue();
        }

        protected override void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result, bool rebuild)
        {
            string replaceTarget = context.GetValue(startIndex).GetText(context, true);
            string pattern = context.GetValue(startIndex + 1).GetText(context, true);
            string replacement = context.GetValue(startIndex + 2).GetText(context, true);
            int argNum = ExpressionCount;
            int matchIndex =
                argNum > 3 ?
                    context.CastToInt(context.GetValue(startIndex + 3).GetNumber(context, true)) :
                    0; // Replace all matches

            bool isCaseSensitive = argNum > 4 && context.GetValue(startIndex + 4).GetLogical(context, true);
            Regex? regex = RegexHelper.Create(pattern, !isCaseSensitive, false);
            // A pattern RegexHelper cannot build is #VALUE!.
            if (regex == null)
            {
                context.Error = CalcError.Value;
                return;
            }

            // Replace all matches
            if (matchIndex == 0)
            {
                result.SetValue(context, regex.Replace(replaceTarget, replacement));
                return;
            }

            // Replace specific match
            // Match index starts at 1 (loop index also starts at 1)
            if (matchIndex != 0)
            {
				RegexOptions regexOptions = isCaseSensitive ? RegexOptions.IgnoreCase : RegexOptions.None;
				MatchCollection matchCollection = Regex.Matches(replaceTarget, pattern, regexOptions);

                // Calculate index of the match to be replaced
                // For negative indices, assign match index from the opposite end of the MatchCollection (based on whether it is an invalid or valid match)
                if (matchIndex > 0)
                {
                    matchIndex--;
                }
                else if (matchIndex < 0)
                {
                    matchIndex += matchCollection.Count;
                }

                // For negative indices that are greater than the number of matches
                // Return the original target without perform regex replacement on it
                if ((matchIndex >= matchCollection.Count) || matchIndex < 0)
                {
                    result.SetValue(context, replaceTarget);
                    return;
                }

                Match match = matchCollection[matchIndex];
                int index = match.Index;
                int length = match.Length;
                // Count 1 from the chosen match's start replaces just the first match found from
                // that position.
                string regexOutcome = regex.Replace(replaceTarget, replacement, 1, index);
                
                result.SetValue(regexOutcome);
            }
        }
    }
}
