/*
 * Holds the field values computed for one data tree scope and evaluates expressions against them.
 * When an expression matches one of the content's fields, it answers from the stored value;
 * otherwise it evaluates the expression in the evaluation context. IncreaseRowNumber derives a new
 * scope from an existing one: the RowNumber() field goes up by one and each field that uses
 * RowNumber is recomputed. The new scope keeps the same name, parents, evaluation context and
 * scope id.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Tablix.Spanning;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.DataRuntime;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.DataEngine.Lookups;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    internal class DataScope2 : IDataScopeInternal, IDataScope, IExpressionEvaluatorService
    {
        public string Name { get; private set; }

        public IDataScope[] Parents { get; private set; }

        public int Id => Scope.Id;

        public DataTree<object>.Scope Scope { get; private set; }

        public DataDefinitions.Content DataContent { get; private set; }

        public IEvaluationContext EvaluationContext { get; private set; }

        internal DataScope2(string name, IDataScope[] parents, IEvaluationContext evaluationContext, DataDefinitions.Content context, 
            DataTree<object>.Scope scope)
        {
            Name = name;
            Parents = parents;
            EvaluationContext = evaluationContext;
            DataContent = context;
            Scope = scope;
        }

        /// <summary>
        /// Copies the name, parents and evaluation context from source but takes new content and
        /// values. IncreaseRowNumber uses it so that the derived scope differs from its source only
        /// in its values.
        /// </summary>
        private DataScope2(IDataScopeInternal source, DataDefinitions.Content content, DataTree<object>.Scope scope)
        {
            Name = source.Name;
            Parents = source.Parents;
            EvaluationContext = source.EvaluationContext;
            DataContent = content;
            Scope = scope;
        }
        
        private static readonly ExpressionInfo RowNumberExpressionInfo = (ExpressionInfo)@"=RowNumber()";

        public static IDataScopeInternal IncreaseRowNumber(IDataScopeInternal source)
        {
            // A scope whose content has no RowNumber() field is returned unchanged, without
            // creating a new scope.
            var index = source.DataContent.IndexOfField(RowNumberExpressionInfo);
            if (index < 0)
                return source;
            
            DataTree<object>.Scope scope = source.Scope;
            // Values are copied into a new array so the source scope keeps its own values. For
            // example, a stored row number of 4 becomes 5 in the copy only.
            var values = scope.Values.ToArray();
            var rowNumber = Convert.ToInt32(values[index], System.Globalization.CultureInfo.InvariantCulture) + 1;
            values[index] = rowNumber;

            // Each other field whose expression contains RowNumber is rebuilt with the new number
            // substituted and re-evaluated through the source scope, so its value matches the
            // advanced row number.
            for (var seq = 0; seq < source.DataContent.Fields.Length; seq++)
            {
                var exp = source.DataContent.Fields[seq];
                if (Equals(exp, RowNumberExpressionInfo)
                    || !exp.ContainsRowNumber())
                    continue;
                ExpressionInfo clone = exp.ReplaceRowNumber(rowNumber);
                values[seq] = source.Evaluate(clone);
            }

            return new DataScope2(source, source.DataContent, new DataTree<object>.Scope(values, scope.Id));
        }

        public object Evaluate(ExpressionInfo expression)
        {
            if (expression == null)
                return null;

            if (!expression.IsConstant)
            {
                // Constant expressions skip the field lookup. A non-constant expression that
                // matches a field returns the value already stored for this scope at that index.
                var index = DataContent.IndexOfField(expression);
                if (index >= 0)
                    return Scope.Values[index];
            }

            return expression.Evaluate(EvaluationContext);
        }

        public bool IsValid(ExpressionInfo expression) => expression.IsValid();

        public object GetFieldValue(int index) => Scope.Values[index];

        /// <summary>
        /// Always returns null, whatever name is given.
        /// </summary>
        public IDataScopeInternal GetRegion(string name) => null;
    }
}
