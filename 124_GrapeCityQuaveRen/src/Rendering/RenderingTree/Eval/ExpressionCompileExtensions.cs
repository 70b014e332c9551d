/*
 * Turns report expressions into typed EvalFunc delegates: a constant expression is evaluated once
 * when compiled and its result captured, while any other expression is evaluated again against the
 * data scope on each invocation.
 */
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using System;
namespace GrapeCity.QuaveRen.Rendering.RenderingTree.Eval
{
    using Eval = GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;

    internal static class ExpressionCompileExtensions
    {
        /// <summary>
        /// Evaluates the constant in the global context; a null or empty-string result counts as
        /// false, and so does any value other than Variant.True.
        /// </summary>
        private static bool EvalConstBool(ExpressionInfo expression)
        {
            var fn = Eval.Compile(expression);
            var var = fn.Invoke(Eval.Context.Global);
            if (var.IsNullOrEmptyString)
                return false;
            return var == Variant.True;
        }

        public static EvalFunc<bool> CompileBool(this ExpressionInfo expr)
        {
            if (expr.IsConstant)
            {
                var result = EvalConstBool(expr);
                return EvalFunc.New<bool>(_ => result);
            }
            return EvalFunc.New<bool>(dataScope => dataScope.EvaluateBool(expr));
        }

        public static EvalFunc<string> CompileString(this ExpressionInfo expr)
        {
            if (expr.IsConstant)
            {
                var result = expr.EvalConstString();
                return EvalFunc.New<string>(_ => result);
            }
            // Non-constant results are turned into text with Convert.ToString on every call.
            return EvalFunc.New<string>(dataScope => Convert.ToString(dataScope.Evaluate(expr)));
        }

    }
}
