/*
 * Extension methods that inspect a parsed expression tree for its use of data fields. They report
 * whether any node references a field, which aggregate a function call names, and which field a
 * '.Value' identifier reads.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
    using System;
    using System.Linq;
    using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
    using GrapeCity.Enterprise.Data.Expressions;
    using GrapeCity.Enterprise.Data.DataEngine.Extensions;

    public static class ExpressionExtensions
    {
        public static bool HasFieldRefs(this ExpressionInfo e)
        {
            if (e.IsNullOrEmpty() || e.IsConstant)
            {
                return false;
            }
            
            // Walks every node of the tree. A direct Fields reference anywhere is enough; failing
            // that, only a GetFields call, matched case-insensitively, makes the result true.
            if (!e.Flatten(t => t.Children()).Any(t => t.ResolveFieldReference() != null))
            {
                return e.Flatten(t => t.Children()).OfType<FunctionExpressionInfo>().Any(f => 
                    string.Equals(f.MethodName, "GetFields", StringComparison.OrdinalIgnoreCase));
            }

            return true;
        }

        public static AggregateFunction GetAggregateFunction(this ExpressionInfo expr)
        {
            var functionExpr = expr as FunctionExpressionInfo;
            // Anything that is not a function call maps to AggregateFunction.Empty; otherwise the
            // method name is parsed.
            return functionExpr == null ? AggregateFunction.Empty : AggregateFunctions.Parse(functionExpr.MethodName);
        }

        public static string GetFieldName(this ExpressionInfo expr)
        {
            IdentifierExpressionInfo valueExpr;
            // Only an identifier named exactly "Value" qualifies, and its qualifier must resolve
            // to a field reference. A constant reference yields its value's text. Any other shape
            // returns null.
            if ((valueExpr = expr as IdentifierExpressionInfo)?.Identifier == "Value")
            {
                var fieldExpr = valueExpr.Qualifier.ResolveFieldReference();
                if (fieldExpr != null)
                {
                    if (fieldExpr is ConstantExpressionInfo constant)
                    {
                        return constant.Value.ToString();
                    }
                    return fieldExpr.ToString();
                }
            }
            return null;
        }
    }
}
