/*
 * Reads three consecutive argument values starting at startIndex: alpha, then a standard
 * deviation, then a third value cast to int. It passes all three to the context's Confidence
 * helper without checking for errors between the reads.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class ConfidenceFunctionExpression : ThreeArgumentsFunctionExpression
    {
        public ConfidenceFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result)
        {
            double alpha = context.GetValue(startIndex).GetNumber(context);
            double standardDev = context.GetValue(startIndex + 1).GetNumber(context);
            result.SetValue(context.Confidence(alpha, standardDev, context.CastToInt(context.GetValue(startIndex + 2).GetNumber(context))));
        }
    }
}
