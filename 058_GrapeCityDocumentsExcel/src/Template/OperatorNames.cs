/*
 * Maps an ExpressionOperator to a fixed English name such as "Add" or "GreaterThanOrEqualTo". It
 * covers arithmetic, concatenation, range, union, intersect and comparison operators.
 */
namespace GrapeCity.Documents.Excel.Template
{
    internal class OperatorNames
    {
        public static string OperatorName(ExpressionOperator value)
        {
            // None, and every operator without a case here (such as DynamicRange, Single, And, Or,
            // Not and Like), returns null. GetOperatorName in OperatorExpression gives the same
            // names and also names And, Or, Not and Like.
            switch (value)
            {
                case ExpressionOperator.None:
                    return null;
                case ExpressionOperator.Add:
                    return "Add";
                case ExpressionOperator.Sub:
                    return "Sub";
                case ExpressionOperator.Mul:
                    return "Mul";
                case ExpressionOperator.Div:
                    return "Div";
                case ExpressionOperator.Exp:
                    return "Exp";
                case ExpressionOperator.Per:
                    return "Per";
                case ExpressionOperator.Concat:
                    return "Concat";
                case ExpressionOperator.Range:
                    return "Range";
                case ExpressionOperator.Union:
                    return "Union";
                case ExpressionOperator.Intersect:
                    return "Intersect";
                case ExpressionOperator.EqualTo:
                    return "EqualTo";
                case ExpressionOperator.NotEqualTo:
                    return "NotEqualTo";
                case ExpressionOperator.LessThan:
                    return "LessThan";
                case ExpressionOperator.LessThanOrEqualTo:
                    return "LessThanOrEqualTo";
                case ExpressionOperator.GreaterThan:
                    return "GreaterThan";
                case ExpressionOperator.GreaterThanOrEqualTo:
                    return "GreaterThanOrEqualTo";
            }
            return null;
        }
    }
}
