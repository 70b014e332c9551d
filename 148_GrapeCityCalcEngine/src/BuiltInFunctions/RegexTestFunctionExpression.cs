/*
 * Returns TRUE or FALSE for whether the first argument's text contains a match of the pattern,
 * ignoring case unless the optional third argument is TRUE.
 */
using System.Text.RegularExpressions;
using GrapeCity.CalcEngine.Helpers;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class RegexTestFunctionExpression : MultiArgumentsFunctionExpression
    {
        public RegexTestFunctionExpression(Function function, Expression[]? args) : 
            base(function, args)
        {
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) => true;  // This function can accept a multi-cell value as the 1st value (the string to match against)

        internal sealed override bool ShouldWrapBySingleFunction(int expressionIndex) => false;

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            string value = context.GetValue(startIndex).GetText(context, true);
            string pattern = context.GetValue(startIndex + 1).GetText(context, true);
            bool isCaseSensitive = ExpressionCount > 2 && context.GetValue(startIndex + 2).GetLogical(context, true);

            // An empty pattern counts as matching any text, so TRUE is returned without building a
            // regex.
            if (string.IsNullOrEmpty(pattern))
            {
                result.SetValue(true);
                return;
            }

            // A null result from RegexHelper.Create, for a pattern it cannot build, becomes
            // #VALUE.
            Regex? regex = RegexHelper.Create(pattern, !isCaseSensitive, false);
            if (regex == null)
            {
                context.Error = CalcError.Value;
                return;
            }

            result.SetValue(regex.IsMatch(value));
        }
    }
}
