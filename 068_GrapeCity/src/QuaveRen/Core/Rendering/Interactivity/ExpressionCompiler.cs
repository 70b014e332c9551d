/*
 * Turns report expressions into reusable evaluators. A constant expression is evaluated once, when
 * it is compiled, and its value is captured. Any other expression is evaluated again against the
 * data scope passed on each call.
 */
using System;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.RenderingTree;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    internal static class ExpressionCompiler
    {
        /// <summary>
        /// Evaluates in the global context with no data scope, so it suits constant expressions
        /// only. A null or empty-string result counts as false, and any other result is true only
        /// if it equals Variant.True.
        /// </summary>
        private static bool EvalConstBool(ExpressionInfo expression)
        {
            var result = Eval.Compile(expression, null).Invoke(Eval.Context.Global);
            if (result.IsNullOrEmptyString)
                return false;
            return result == Variant.True;
        }

        public static EvalFunc<bool> CompileBool(this ExpressionInfo expr)
        {
            if (expr.IsConstant)
            {
                var result = EvalConstBool(expr);
                // The value is computed once, above, and every later call returns the same
                // captured bool whatever data scope it receives.
                return EvalFuncFactory.New<bool>(dataScope => result);
            }

            return EvalFuncFactory.New<bool>(dataScope => dataScope.EvaluateBool(expr));
        }

        public static EvalFunc<string> CompileString(this ExpressionInfo expr)
        {
            if (expr.IsConstant)
            {
                var result = expr.EvalConstString();
                return EvalFuncFactory.New<string>(dataScope => result);
            }

            return EvalFuncFactory.New<string>(dataScope => Convert.ToString(dataScope.Evaluate(expr)));
        }
    }
}
