/*
 * Implements LAMBDA. Every argument except the last is a parameter name, and the last one is the
 * body. Evaluation never runs the body; it packages the body and a parameter list into a
 * DelegateValue that carries the rebuild flag. Defined-name removal and unparsing handle the body
 * and the parameters separately. The nested LambdaFunction defines the argument rules: 1 to 255
 * arguments, with names before the final calculation.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class LambdaFunctionExpression : LetFunctionExpression
    {
        public LambdaFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        /// <summary>
        /// Parameter expressions are treated as array formulas; only the body, which is the last
        /// expression, is not.
        /// </summary>
        internal override bool IsAlwaysEvaluatedAsArrayFormula(int expressionIndex)
        {
            return expressionIndex != ExpressionCount - 1;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            // NOTE: This indexer can only handle last expression. No caching here.
            return false;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }

        /// <summary>
        /// Whether the result is exported as an array depends only on the body.
        /// </summary>
        internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
        {
            var calculation = _arguments[ExpressionCount - 1];
            if (calculation.ShouldExportAsArray(contextRow, contextColumn))
            {
                return true;
            }
            return false;
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(result, true);
        }

        /// <summary>
        /// For example, LAMBDA(x, y, x+y) has three expressions: x and y become EvaluatedNameValue
        /// entries with their optional flags, and x+y is kept unevaluated as the body. A body-only
        /// LAMBDA shares the empty array instead of allocating one. Every non-last argument must be
        /// an EvaluatedNameExpression, or the cast throws.
        /// </summary>
        private void EvaluateCoreInternal(Value result, bool rebuild)
        {
            var lastIndex = ExpressionCount - 1;
            var paramArray = lastIndex == 0 ? EmptyArray<EvaluatedNameValue>.Instance : new EvaluatedNameValue[lastIndex];
            for (var i = 0; i < lastIndex; i++)
            {
                var arg = (EvaluatedNameExpression)_arguments[i];
                paramArray[i] = new EvaluatedNameValue(arg._name, arg._optional);
            }

            // NOTE: There's no need to add explicit intersection operator for caclulation here.
            result.SetValue(new DelegateValue(_arguments[lastIndex], paramArray, rebuild));
        }

        /// <summary>
        /// Only the body is checked for defined names. A null from the body propagates, and a
        /// replaced body goes into a clone so this expression stays unchanged. Otherwise this
        /// instance is returned.
        /// </summary>
        internal override Expression OnRemovedDefinedName(IDefinedName removedDefinedName, IDefinedName replacedDefinedName, FormulaEngine engine)
        {
            var lastIndex = ExpressionCount - 1;
            var lambda = GetExpression(lastIndex);
            if ((lambda._exprFlags & ExpressionFlags.DefinedName) != ExpressionFlags.None)
            {
                var newLambda = lambda.OnRemovedDefinedName(removedDefinedName, replacedDefinedName, engine);
                if (newLambda == null)
                {
                    return null;
                }
                else if (!object.ReferenceEquals(newLambda, lambda))
                {
                    lambda = Clone(engine);
                    lambda.SetExpression(lastIndex, newLambda);
                    return lambda;
                }
            }
            return this;
        }

        // [MS-XLSX] 3.10.3 Fully Qualified in PtgFunc and PtgFuncVar.
        protected internal override void Unparse(FormulaEngine engine, System.Text.StringBuilder sb)
        {
            var ws = _prefixWhitespace;
            if (ws != null)
            {
                sb.Append(ws);
            }

            // When exporting, the name gets the XlfnFunction prefix and a comma separator.
            // Otherwise the engine's own list separator is used.
            char sep;
            if (engine.IsExporting)
            {
                sb.Append(XlfnFunction.PREFIX);
                // KEEP: Ignores en-US list separator character.
                sep = ',';
            }
            else
            {
                sep = engine._listSeparator;
            }

            sb.Append("LAMBDA");
            sb.Append('(');

            var end = ExpressionCount;
            // A body-only LAMBDA writes no separator.
            if (end == 1)
            {
                GetExpression(0).Unparse(engine, sb);
            }
            else
            {
                // Parameters are unparsed with _isUnparsingParameters set, and the previous
                // setting is restored before the body is written.
                var last = engine._isUnparsingParameters;
                engine._isUnparsingParameters = true;
                end--;
                for (var i = 0; i < end; i++)
                {
                    GetExpression(i).Unparse(engine, sb);
                    sb.Append(sep);
                }
                engine._isUnparsingParameters = last;
                GetExpression(end).Unparse(engine, sb);
            }

            sb.Append(')');

            ws = _suffixWhitespace;
            if (ws != null)
            {
                sb.Append(ws);
            }
        }

        internal sealed class LambdaFunction : XlfnFunction
        {
            public LambdaFunction()
             : base(BuiltinFunction.LAMBDA, "LAMBDA",
                   1, 255,
                   ExpressionFlags.Spillable | ExpressionFlags.EvaluatedNameValue | ExpressionFlags.Variant)
            {
            }
            /// <summary>
            /// Every argument except the last is a name input. For example, with 3 arguments,
            /// indices 0 and 1 are names.
            /// </summary>
            internal override bool IsInputName(int argIndex, int argCount)
            {
                // [MS-XLSX] 3.10.4 PtgFuncVar and PtgNameX.
                return argIndex != argCount - 1;
            }

            /// <summary>
            /// The last argument is typed as the calculation, and the others as variables.
            /// </summary>
            private protected override ArgumentType GetArgumentTypeCore(int argIndex, int argCount)
            {
                if (argIndex == argCount - 1)
                {
                    return ArgumentType.Calculation;
                }

                // NOTE: We can regard reference argument expert in lambda body
                return ArgumentType.Variable;
            }

            // [MS-XLSX] 3.10.3 Fully Qualified in PtgFunc and PtgFuncVar.
            protected internal sealed override bool CanReturnDelegate()
            {
                // LAMBDA is allowed to produce a delegate value.
                return true;
            }
        }
    }
}
