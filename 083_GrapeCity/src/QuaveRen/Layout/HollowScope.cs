/*
 * Builds a copy of a data scope in which the row number is raised by one. Every other field whose
 * expression uses the row number is re-evaluated with the new value, and the copy keeps the
 * source's name, parents, evaluation context, content and scope Id. Evaluate serves expressions
 * that match a field from the stored values and sends anything else to the report evaluator.
 */
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using System;
using System.Globalization;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Layout
{
    internal class HollowScope : IDataScopeInternal
    {

        public static IDataScopeInternal IncreaseRowNumber(IDataScopeInternal source)
        {
            // A scope without a RowNumber field is returned as is, with no copy made.
            int rowNumberIndex = source.DataContent.IndexOfField(RowNumberExpr);
            if (rowNumberIndex < 0)
                return source;

            var scope = source.Scope;

            // ToArray makes a new array, so the changes below do not touch the source scope's
            // values.
            var values = scope.Values.ToArray();

            // For example, a stored row number of 4 becomes 5, converted with the invariant
            // culture.
            var newRowNumber = Convert.ToInt32(values[rowNumberIndex], CultureInfo.InvariantCulture) + 1;
            values[rowNumberIndex] = newRowNumber;

            for (int i = 0; i < source.DataContent.Fields.Length; i++)
            {
                var field = source.DataContent.Fields[i];

                // The field is rewritten with the new number substituted for RowNumber and
                // evaluated against the source scope, so any other fields it reads still have the
                // source's values.
                if (!Equals(field, RowNumberExpr) && field.ContainsRowNumber())
                {
                    ExpressionInfo exp = field.ReplaceRowNumber(newRowNumber);
                    values[i] = source.Evaluate(exp);
                }
            }

            // The new scope keeps the source's Id, so Id is unchanged.
            return new HollowScope(source, source.DataContent, new GrapeCity.Enterprise.Data.DataEngine.DataTree<object>.Scope(values, scope.Id));
        }
        private HollowScope(IDataScopeInternal source, Content content, GrapeCity.Enterprise.Data.DataEngine.DataTree<object>.Scope scope)
        {
            Name = source.Name;
            Parents = source.Parents;
            EvaluationContext = source.EvaluationContext;
            DataContent = content;
            Scope = scope;
        }

        public string Name { get; private set; }

        public IDataScope[] Parents { get; private set; }

        public int Id
        {
            get { return Scope.Id; }
        }

        public GrapeCity.Enterprise.Data.DataEngine.DataTree<object>.Scope Scope { get; private set; }

        public Content DataContent { get; private set; }

        public IEvaluationContext EvaluationContext { get; private set; }

        /// <summary>
        /// A null expression gives null, and a non-constant expression that matches a field returns
        /// that field's stored value without evaluation. Constants and unmatched expressions go to
        /// ReportEval.
        /// </summary>
        public object Evaluate(ExpressionInfo expression)
        {
            if (expression == null)
                return null;

            if (!expression.IsConstant)
            {
                int fieldIndex;
                if ((fieldIndex = this.DataContent.IndexOfField(expression)) >= 0)
                {
                    return this.Scope.Values[fieldIndex];
                }
            }
            return ReportEval.Evaluate(expression, EvaluationContext);
        }

        public bool IsValid(ExpressionInfo expression)
        {
            return expression.IsValid();
        }

        public object GetFieldValue(int index)
        {
            return Scope.Values[index];
        }
        /// <summary>
        /// Every region lookup returns null, whatever name is given.
        /// </summary>
        public IDataScopeInternal GetRegion(string name)
        {
            return null;
        }

        private static readonly ExpressionInfo RowNumberExpr = (ExpressionInfo)"=RowNumber()";
    }
}
