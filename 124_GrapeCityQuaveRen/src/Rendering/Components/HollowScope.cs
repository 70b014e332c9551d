/*
 * Stands in as a data scope that holds a fixed array of field values, so that content copied into
 * an element can still evaluate expressions. Evaluate and GetFieldValue read those stored values
 * by field index, and fall back to the evaluation context for anything that is not a stored field.
 * IncreaseRowNumber builds the next copy of a scope: it adds one to each RowNumber field,
 * re-evaluates every other field that depends on RowNumber using the new numbers, and keeps the
 * same scope id. The RowNumber expressions it finds are stored on the copy, so repeated increments
 * reuse them instead of scanning the fields again.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    /// <summary>
    /// Represents a placeholder for a data scope copied to a <see cref="Element"/>'s <see cref="IContent"/>.
    /// </summary>
    internal class HollowScope : IDataScopeInternal, IExpressionEvaluatorService
    {
        /// <summary>
        /// Set only by the private constructor; scopes built through the internal constructor leave
        /// it null, which makes GetAllRowNumberExpressions scan the fields instead.
        /// </summary>
        private IEnumerable<GrapeCity.Enterprise.Data.Expressions.ExpressionInfo> RowNumberExpressions { get; }

        public static IDataScopeInternal IncreaseRowNumber(IDataScopeInternal source)
        {
            var scope = source.Scope;
            var newValues = scope.Values.ToArray();
            var rowNumbers = new Dictionary<GrapeCity.Enterprise.Data.Expressions.ExpressionInfo, int>();
            var allRowNumbers = GetAllRowNumberExpressions(source).Distinct();
            // With no RowNumber expressions there is nothing to advance, so the same instance
            // comes back rather than a copy.
            if (!allRowNumbers.Any())
            {
                return source;
            }

            foreach (var expression in allRowNumbers)
            {
                if (!rowNumbers.ContainsKey(expression))
                {
                    var index = source.DataContent.IndexOfField(expression);
                    // A stored RowNumber of 3 becomes 4, and that value goes both into its slot
                    // and into the lookup used for dependent fields.
                    int value = System.Convert.ToInt32(scope.Values[index], CultureInfo.InvariantCulture) + 1;
                    // Slots of fields that contain no RowNumber keep their source values.
                    newValues[index] = value;
                    rowNumbers.Add(expression, value);
                }
            }
            // Fields that are themselves RowNumber expressions are already updated; this pass
            // handles fields that only contain RowNumber, such as RowNumber() * 10.
            for (int i = 0; i < source.DataContent.Fields.Length; i++)
            {
                var exp = source.DataContent.Fields[i];
                if (!rowNumbers.ContainsKey(exp) && exp.ContainsRowNumber())
                {
                    var typeReplaced = ReplaceRowNumbers(exp, rowNumbers);
                    // With RowNumber now 4, the call is replaced by the constant 4 before
                    // evaluation, so RowNumber() * 10 yields 40 rather than reading the old stored
                    // value.
                    newValues[i] = source.Evaluate(typeReplaced);
                }
            }
            // The copy keeps the source's name, parents, evaluation context and scope id, so only
            // the values change.
            return new HollowScope(source, source.DataContent, new DataTree<object>.Scope(newValues, scope.Id), allRowNumbers);
        }

        internal HollowScope(string name, IDataScope[] parents, IEvaluationContext evaluationContext, Content context, GrapeCity.Enterprise.Data.DataEngine.DataTree<object>.Scope scope)
        {
            this.Name = name;
            this.Parents = parents;
            this.EvaluationContext = evaluationContext;
            this.DataContent = context;
            this.Scope = scope;
        }

        private HollowScope(IDataScopeInternal source, Content content, DataTree<object>.Scope scope, IEnumerable<GrapeCity.Enterprise.Data.Expressions.ExpressionInfo> rowNumberExpressions)
        {
            this.Name = source.Name;
            this.Parents = source.Parents;
            this.EvaluationContext = source.EvaluationContext;
            this.DataContent = content;
            this.Scope = scope;
            this.RowNumberExpressions = rowNumberExpressions;
        }

        /// <summary>
        /// See <see cref="IDataScope.Name"/>.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// See <see cref="IDataScope.Parents"/>.
        /// </summary>
        public IDataScope[] Parents { get; private set; }

        /// <summary>
        /// See <see cref="IDataScope.Id"/>.
        /// </summary>
        public int Id => this.Scope.Id;

        /// <summary>
        /// See <see cref="IDataScope.Scope"/>.
        /// </summary>
        public DataTree<object>.Scope Scope { get; private set; }

        /// <summary>
        /// See <see cref="IDataScope.DataContent"/>.
        /// </summary>
        public Content DataContent { get; private set; }

        /// <summary>
        /// See <see cref="IDataScope.EvaluationContext"/>.
        /// </summary>
        public IEvaluationContext EvaluationContext { get; private set; }

        /// <inheritdoc />
        public object Evaluate(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo expression)
        {
            // A null expression evaluates to null without consulting the context.
            if (expression == null)
            {
                return null;
            }
            if (!expression.IsConstant)
            {
                // Non-constant expressions that match a stored field are read from the saved
                // values instead of being evaluated again.
                var index = DataContent.IndexOfField(expression);
                if (index >= 0)
                {
                    return this.Scope.Values[index];
                }
            }
            return expression.Evaluate(EvaluationContext);
        }

        public bool IsValid(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo expression)
        {
            return expression.IsValid();
        }

        /// <inheritdoc />
        public object GetFieldValue(int index)
        {
            return this.Scope.Values[index];
        }

        /// <inheritdoc />
        public IDataScopeInternal GetRegion(string name)
        {
            // No named child regions are reachable from this scope, so every lookup yields null.
            return null;
        }

        private static GrapeCity.Enterprise.Data.Expressions.ExpressionInfo ReplaceRowNumbers(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo expression, Dictionary<GrapeCity.Enterprise.Data.Expressions.ExpressionInfo, int> rowNumbers)
        {
            if (expression is FunctionExpressionInfo func)
            {
                // Only unqualified RowNumber calls are matched, case-insensitively; a call missing
                // from the lookup becomes the constant 0, the default left by TryGetValue.
                if (func.Qualifier == null && string.Equals(func.MethodName, "RowNumber", System.StringComparison.OrdinalIgnoreCase))
                {
                    rowNumbers.TryGetValue(func, out var result);
                    return new ConstantExpressionInfo(string.Empty, result, GrapeCity.Enterprise.Data.Expressions.ExpressionResultType.Int, false);
                }
                else
                {
                    // A null qualifier passes through unchanged, because it matches none of the
                    // cases and comes back from the final branch.
                    var qualifier = ReplaceRowNumbers(func.Qualifier, rowNumbers);
                    var args = func.Arguments.Select(a => ReplaceRowNumbers(a, rowNumbers));
                    return new FunctionExpressionInfo(string.Empty, expression.ResultType, qualifier, func.MethodName, args.ToArray());
                }
            }
            else if (expression is CompoundExpressionInfo ccompound)
            {
                var left = ReplaceRowNumbers(ccompound.InfoLeft, rowNumbers);
                var right = ReplaceRowNumbers(ccompound.InfoRight, rowNumbers);
                return new CompoundExpressionInfo(string.Empty, expression.ResultType, left, right, ccompound.OperatorType);
            }
            else if (expression is IntrinsicCastExpressionInfo cist)
            {
                var value = ReplaceRowNumbers(cist.Value, rowNumbers);
                return new IntrinsicCastExpressionInfo(string.Empty, value, expression.ResultType, cist.IntrinsicType);
            }
            else
            {
                // Leaves such as constants and field references have no RowNumber call inside them
                // and are returned as they are.
                return expression;
            }
        }

        private static IEnumerable<GrapeCity.Enterprise.Data.Expressions.ExpressionInfo> GetAllRowNumberExpressions(IDataScopeInternal source)
        {
            // A HollowScope produced by IncreaseRowNumber reuses its stored list; otherwise every
            // field is scanned, and duplicates are removed only by the caller's Distinct.
            if (source is HollowScope hs && hs.RowNumberExpressions != null)
            {
                foreach (var expression in hs.RowNumberExpressions)
                {
                    yield return expression;
                }
            }
            else
            {
                foreach (var exp in source.DataContent.Fields)
                {
                    var rowNumberExpressions = exp.ExtractRowNumberExpressions();
                    foreach (var rowNumberExpression in rowNumberExpressions)
                    {
                        yield return rowNumberExpression;
                    }
                }
            }
        }
    }
}
