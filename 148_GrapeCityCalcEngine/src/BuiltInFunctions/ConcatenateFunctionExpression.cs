/*
 * Joins the text of every argument, in order, into one string using a pooled StringBuilder that is
 * released when the string is taken.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    using System.Text;

    internal sealed class ConcatenateFunctionExpression : MultiArgumentsFunctionExpression
    {
        public ConcatenateFunctionExpression(Function function, Expression[] args) : base(function, args) { }

#region Private

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            StringBuilder sb = StringBuilderCache.Acquire(16);
            var exprCount = startIndex + ExpressionCount;
            // startIndex serves as the cursor and exprCount is the end index. The do-while reads
            // the first argument before testing, so it relies on there being at least one
            // argument.
            do
            {
                sb.Append(context.GetValue(startIndex).GetText(context, true));
            }
            while (++startIndex < exprCount);
            result.SetValue(context, StringBuilderCache.GetStringAndRelease(sb));
        }

#endregion
    }
}
