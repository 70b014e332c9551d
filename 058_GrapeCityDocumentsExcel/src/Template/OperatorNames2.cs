/*
 * Maps an expression operator code to an English name; FunctionNode2 uses it to fill FunctionName
 * for operator nodes.
 */
using System;

namespace GrapeCity.Documents.Excel.Template
{
    class OperatorNames2
    {
        public static string OperatorName(ExpressionOpCode a)
        {
            // Codes not listed return null, DynamicRange and Single among them, so a FunctionNode2
            // built for those codes has a null FunctionName.
            switch (a)
            {
                case ExpressionOpCode.Add:
                    return "Add";
                case ExpressionOpCode.Sub:
                    return "Sub";
                case ExpressionOpCode.Mul:
                    return "Mul";
                case ExpressionOpCode.Div:
                    return "Div";
                case ExpressionOpCode.Exp:
                    return "Exp";
                case ExpressionOpCode.Per:
                    return "Per";
                case ExpressionOpCode.Concat:
                    return "Concat";

                // Reference operators follow; FunctionNode2 prints them as ':', ',' and a space.
                case ExpressionOpCode.Range:
                    return "Range";
                case ExpressionOpCode.Union:
                    return "Union";
                case ExpressionOpCode.Intersect:
                    return "Intersect";

                case ExpressionOpCode.EqualTo:
                    return "EqualTo";
                case ExpressionOpCode.NotEqualTo:
                    return "NotEqualTo";
                case ExpressionOpCode.LessThan:
                    return "LessThan";
                case ExpressionOpCode.LessThanOrEqualTo:
                    return "LessThanOrEqualTo";
                case ExpressionOpCode.GreaterThan:
                    return "GreaterThan";
                case ExpressionOpCode.GreaterThanOrEqualTo:
                    return "GreaterThanOrEqualTo";
                default:
                    return null;
            }
        }

    }
}
