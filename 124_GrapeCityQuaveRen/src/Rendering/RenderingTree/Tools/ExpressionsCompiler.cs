/*
 * Compiles report expressions into typed EvalFunc delegates and records, across all calls on one
 * instance, what the compiled set needs: IsConst and IsStatic start true and are only ever
 * cleared, while RequiresRenderingServices and HasThemeRefs start false and are only ever set.
 * Constants are evaluated once, plain field references are read by index, and service-dependent
 * expressions with data-time or parameter references become hybrid expressions. Everything else is
 * evaluated against the data scope.
 */
using System;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.RenderingTree.Tools
{
    using Eval = GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;

    internal sealed class ExpressionsCompiler
    {
        private readonly IExpressionEvaluatorService _constEvaluator;
        private readonly bool _isThemed;
        private readonly Content _dataContent;

        public bool IsConst { get; private set; } = true;
        public bool IsStatic { get; private set; } = true;
        public ExpressionsCompiler(IExpressionEvaluatorService constEvaluator, bool isThemed, Content dataContent)
        {
            _constEvaluator = constEvaluator;
            _isThemed = isThemed;
            _dataContent = dataContent;
        }
        public bool RequiresRenderingServices { get; private set; }
        public bool HasThemeRefs { get; private set; }

        public EvalFunc<T> CompileExpression<T>(ExpressionInfo expression, T defval, Func<T, T> convert = null)
        {
            if (expression.IsThemeExpression())
            {
                HasThemeRefs = true;
            }

            // A null expression compiles to a delegate that always returns defval.
            if (expression == null)
            {
                return EvalFunc.New<T>(defval);
            }

            // A literal pair of quotes is normalized to ExpressionInfo.EmptyString before the
            // constant test.
            if (expression.Expression == "\"\"")
            {
                expression = ExpressionInfo.EmptyString;
            }

            // Constants leave IsConst, IsStatic and RequiresRenderingServices untouched.
            if (expression.IsConstant)
            {
                return ExpressionsCompiler.CompileConst<T>(_constEvaluator, expression, defval, convert);
            }

            // Other expressions get convert applied to each evaluated value.
            if (convert != null)
            {
                // The recursive call without convert updates the flags and chooses the compiled
                // form; convert then wraps its result on every invocation.
                var func = CompileExpression(expression, defval);
                return EvalFunc.New<T>(scope => convert(func.Invoke(scope)));
            }

            IsConst = false;

            var usesDataTimeRefs = expression.HasDataTimeRefs() || expression.HasParamsRefs();
            // Theme expressions need rendering services only when the report is themed or
            // data-time or parameter references are also used; page-level, Me, document map,
            // cumulative and PartProperties references always need them.
            var requiresServices =
                (expression.IsThemeExpression() && (_isThemed || usesDataTimeRefs)) ||
                expression.IsPageLevelExpression() ||
                expression.HasMeReferences() ||
                expression.HasDocumentMapReferences() ||
                (expression.HasCumulativeExpressions()) ||
                expression.HasIdentifierRefs("PartProperties");
            RequiresRenderingServices |= requiresServices;
            // Parameter references alone do not clear IsStatic, unlike data-time references.
            IsStatic &=
                !expression.HasDataTimeRefs() &&
                !expression.IsPageLevelExpression() &&
                !expression.HasMeReferences() &&
                !expression.HasDocumentMapReferences() &&
                !expression.HasCumulativeExpressions() &&
                !expression.HasIdentifierRefs("PartProperties");

            // try to optimize direct field ref
            if (!requiresServices)
            {
                // A non-negative index means the expression is a field of the data content and is
                // read by position; an empty scope passes null to Convert2.ChangeType instead.
                var i = _dataContent.IndexOfField(expression);
                if (i >= 0)
                {
                    return EvalFunc.New<T>(scope =>
                        scope.Scope.IsEmpty
                            ? Convert2.ChangeType<T>(null, defval)
                            : Convert2.ChangeType(scope.GetFieldValue(i), defval));
                }
            }
            else if (usesDataTimeRefs)
            {
                return CompileHybridExpr(expression, defval);
            }

            return ExpressionsCompiler.CompileExpr<T>(expression, defval);
        }

        private EvalFunc<T> CompileHybridExpr<T>(ExpressionInfo expression, T defval)
        {
            // Each field reference known to the data content becomes a call to $hyf3d with the
            // field index as a constant argument, while CumulativeTotal calls are returned
            // unchanged. The second tuple item is false for these two cases and true for every
            // other node.
            var hybrid = expression.Replace(e =>
            {
                if (e.IsFunc("CumulativeTotal"))
                {
                    return Tuple.Create(e, false);
                }
                var i = _dataContent.IndexOfField(e);
                if (i >= 0)
                {
                    return Tuple.Create((ExpressionInfo)new FunctionExpressionInfo("", ExpressionResultType.Object, null, "$hyf3d",
                            new[] { ExpressionInfo.Constant(i) }), false);
                }
                return Tuple.Create(e, true);
            });
            var expr = Eval.Compile(hybrid);
            // The context wraps an empty record set, so field values reach the expression through
            // HybridContext.
            return EvalFunc.New<T>(scope => Convert2.ChangeType(expr.Invoke(new Eval.Context(RecordSet.Empty, new HybridContext(scope))).ToObject(),
                defval));
        }

        /// <summary>
        /// Answers $hyf3d by reading the field at the given index from the original scope; every
        /// other name, call and the culture go to that scope's evaluation context.
        /// </summary>
        private class HybridContext : IExpressionContext, IDynamicObject
        {
            private readonly IDataScopeInternal _original;

            public HybridContext(IDataScopeInternal original)
            {
                _original = original;
            }
            public object GetValue(string name)
            {
                return ((IDynamicObject)_original.EvaluationContext).GetValue(name);
            }

            public object Invoke(string name, object[] args)
            {
                return name == "$hyf3d" ? _original.GetFieldValue((int)args[0]) : ((IDynamicObject)_original.EvaluationContext).Invoke(name, args);
            }

            public System.Globalization.CultureInfo Culture => ((IExpressionContext)_original.EvaluationContext).Culture;
        }
        private static EvalFunc<T> CompileExpr<T>(ExpressionInfo expression, T defval)
        {
            return EvalFunc.New<T>(scope => Convert2.ChangeType<T>(scope.Evaluate(expression), defval));
        }

        /// <summary>
        /// Evaluated once at compile time; convert, if given, is applied once to that value.
        /// </summary>
        private static EvalFunc<T> CompileConst<T>(IExpressionEvaluatorService evaluator, ExpressionInfo expression, T defval, Func<T, T> convert = null)
        {
            var value = Convert2.ChangeType<T>(evaluator.Evaluate(expression), defval);
            return EvalFunc.New<T>(convert != null ? convert(value) : value);
        }

    }
}
