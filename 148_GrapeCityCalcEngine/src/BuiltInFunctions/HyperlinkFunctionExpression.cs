/*
 * Reads the first argument as link text. The result is that text when the context is fetching the
 * link address or there is only one argument; otherwise it is the second argument's value. The
 * Hyperlink expression flag is set in the constructor and again after every SetExpression call.
 */
using static GrapeCity.CalcEngine.CalcHelper;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class HyperlinkFunctionExpression : MultiArgumentsFunctionExpression
    {
        public HyperlinkFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
            AddFlags(ExpressionFlags.Hyperlink);
        }

        protected internal override void SetExpression(int index, Expression expression)
        {
            base.SetExpression(index, expression);
            _exprFlags |= ExpressionFlags.Hyperlink;
        }

        /// <summary>
        /// Single-cell evaluation is allowed only while spilled arrays are enabled on the context.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
             => context._enableSpilledArray;

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
            => true; // HYPERLINK behaves just as if IMPLICIT() function has been applied.

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
            => true;

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            var linkLocation = context.GetValue(startIndex).GetText(context, true);

            if (context._gettingHyperlinkUrl || ExpressionCount == 1)
            {
                result.SetValue(linkLocation);
                return;
            }

            // The friendly name is assigned as it is, so the link text read above only matters on
            // the URL path.
            var friendlyName = context.GetValue(startIndex + 1);
            // Excel takes just as if Implicit() has been applied. It means SpilledArray is not valid.
            friendlyName.AssignValue(context, ref result, true, true);

            return;
        }
    }
}
