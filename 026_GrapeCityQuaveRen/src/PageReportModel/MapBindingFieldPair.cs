/*
 * Pairs a field name expression with a binding expression; GetExpressions yields both in that
 * order, including either one that is null.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public class MapBindingFieldPair
    {
        public ExpressionInfo FieldName { get; set; }

        public ExpressionInfo BindingExpression { get; set; }

        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            yield return FieldName;
            yield return BindingExpression;
        }
    }
}
