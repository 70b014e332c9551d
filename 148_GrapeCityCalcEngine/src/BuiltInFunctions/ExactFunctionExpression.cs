/*
 * Implements EXACT by reading both arguments as text and comparing them ordinally, so case and
 * every character must match; "Abc" against "abc" gives FALSE.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    // http://support.microsoft.com/en-us/kb/211539/ja
    // https://support.microsoft.com/ja-jp/office/exact-%E9%96%A2%E6%95%B0-d3087208-72ed-4a42-b204-33c35c01f5ad
    internal sealed class ExactFunctionExpression : TwoArgumentsFunctionExpression
    {
        public ExactFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            string text1 = operand1.GetText(context, true);
            string text2 = operand2.GetText(context, true);
            // Ordinal comparison applies no culture rules at all.
            result.SetValue(text1.Equals(text2, StringComparison.Ordinal));
        }
    }
}
