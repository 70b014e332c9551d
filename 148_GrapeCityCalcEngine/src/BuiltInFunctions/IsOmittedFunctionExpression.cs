namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// Returns true only when the argument is a lambda parameter whose value is Empty. Any other
    /// kind of argument gives false.
    /// </summary>
    internal sealed class IsOmittedFunctionExpression : OneArgumentFunctionExpression
    {
        public IsOmittedFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        /// <summary>
        /// Rebuild evaluates in the same way, because implicit intersection is not applied to
        /// parameters.
        /// </summary>
        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            // KEEP: Implicit operator will not appiled on self-defined parameters.
            EvaluateCore(context, result, true);
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            // The argument is never evaluated. Only the value currently bound to the parameter's
            // name is looked up.
            if (Argument._exprType == ExpressionTypes.EvaluatedName)
            {
                // [MS-XLSX] [MS-XLSB] Omitted value is Empty value.
                // This function gets the result based on the argument's value.
                var Expr = (EvaluatedNameExpression)Argument;
                EvaluatedNameValue evaluatedNameValue;
                result.SetValue(context.TryGetEvaluatedValue(Expr._name, out evaluatedNameValue)
                    && evaluatedNameValue._valueType == ValueType.Empty);
            }
            else
            {
                result.SetValue(false);
            }
        }
    }
}
