/*
 * Implements MUNIT. The single argument is evaluated either normally or through the rebuild path,
 * then converted to an integer dimension. That dimension is turned into an identity array built by
 * the context. Both evaluation overrides feed one private routine, which differs only in how the
 * argument is evaluated.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class MUNITFunctionExpression: OneArgumentFunctionExpression
    {
        #region ctor
        public MUNITFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }
        #endregion

        #region overrides
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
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

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            // Normal evaluation always lets the argument spill, whatever allowSpilling the caller
            // passed.
            EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            if (rebuild)
                Argument.EvaluateRebuild(context, result);
            else
                Argument.EvaluateCore(context, result, true);

            var dimension = context.CastToInt(result.GetNumber(context, true));
            // The dimension is checked only when the number conversion set no error. A dimension
            // of 0 or below, as in MUNIT(0) or MUNIT(-2), gives #VALUE!.
            if (context.Error == CalcError.None)
            {
                if (dimension <= 0)
                {
                    context.Error = CalcError.Value;
                    return;
                }

                // The Value that held the argument is overwritten with the array, so 3 yields a
                // 3×3 identity array.
                result.SetValue(context.CreateIdentityValuesArray(dimension));
            }
        }
        #endregion
    }
}
