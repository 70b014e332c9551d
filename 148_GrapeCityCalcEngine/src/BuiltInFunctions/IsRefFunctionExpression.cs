namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// Tests whether the argument is a reference. Optimizations and implicit intersection are
    /// disabled so the reference shape is not lost before the test.
    /// </summary>
    internal sealed class IsRefFunctionExpression : OneArgumentFunctionExpression
    {
        public IsRefFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            // MULTIBUG-883630 - Special case - don't give optimization chance.
            // > For 'ISREF' function, we assume its argument is always non-array even input was 'Reference' but accurate.
            // > Because the reference value will always be changed as 'Adjustable' if it is surrounded by parenthesis.
            return false;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return false;
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            context.SetErrorDirect(CalcError.None);

            // A sheet-qualified cell or a range operator counts as a reference even before its
            // value is read.
            if (Argument._exprType == ExpressionTypes.SourceOperator)
            {
                var Expr = (SourceOperatorExpression)Argument;
                if (Expr._rightExpr._exprType == ExpressionTypes.CellReference
                    || (Expr._exprType == ExpressionTypes.RangeOperator
                        && (Expr._exprFlags | ExpressionFlags.Constant) != ExpressionFlags.None))
                {
                    result.SetValue(true);
                    return;
                }
            }
            // Relies on all reference value types being numbered at or above Reference in the
            // ValueType enum.
            result.SetValue((byte)operand._valueType >= (byte)ValueType.Reference);
        }
    }
}
