/*
 * Builds the text of a complex number from real and imaginary parts and an optional suffix, which
 * must be exactly i or j. None of the array overrides allow single-cell evaluation, wrapping or
 * implicit intersection.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal class ComplexFunctionExpression : MultiArgumentsFunctionExpression
    {
        public ComplexFunctionExpression(Function function, Expression[] args) : base(function, args) { }

#region Private

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return false;     // "=COMPLEX(name, 0, )" doesn't cause Implicit Intersection.
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return false;
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            string ij;
            if (ExpressionCount == 3)
            {
                // An error value as the suffix is raised directly and stops evaluation before the
                // numbers are read.
                var third = context.GetValue(startIndex + 2);
                if (third._valueType == ValueType.Error)
                {
                    context.SetErrorDirect(third._error);
                    return;
                }
                ij = third.GetOneCellAvailableTextExceptLogical(context);
            }
            else
            {
                ij = "i";
            }
            var real = context.Values[startIndex].GetOneCellAvailableNumberExceptLogical(context);
            var imaginary = context.Values[startIndex + 1].GetOneCellAvailableNumberExceptLogical(context);
            if (context.Error == CalcError.None)
            {
                if (ij != "i" && ij != "j")
                {
                    context.Error = CalcError.Value;
                    return;
                }
                // Example: 3, 4 and the default suffix build Complex(3, 4, "i"), which then
                // formats itself through the context.
                var complex = new Complex(real, imaginary, ij);
                result.SetValue(context, complex.ToString(context));
            }
        }

#endregion
    }
}
