/*
 * Pairs a field-name expression with a binding expression; GetExpressions yields them in that
 * order, and either may be null since neither is initialized.
 */
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.Expressions;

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
