/*
 * Evaluates each expression against a data scope and stores each result under the expression's
 * display name, keeping the scope alongside the values.
 */
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
    internal class ChartData : Dictionary<string, object>
    {
        public readonly IDataScopeInternal DataScope;

        public ChartData(
          IDataScopeInternal data,
          IEnumerable<ExpressionInfo> expressions)
        {
            this.DataScope = data;
            foreach (ExpressionInfo expression in expressions)
            {
                string displayName = expression.GetDisplayName();
                object obj = data.Evaluate(expression);
                // Expressions without a display name are still evaluated but not stored; two
                // expressions with the same display name make Dictionary.Add throw
                // ArgumentException.
                if (!string.IsNullOrEmpty(displayName))
                    this.Add(displayName, obj);
            }
        }
    }
}
