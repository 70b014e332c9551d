/*
 * Turns an arithmetic, text, reference or comparison operator kind into the word spelled like its
 * enum member, for example Add for addition or GreaterThanOrEqualTo for >=.
 */
namespace GrapeCity.Documents.Excel
{
    static internal class OperatorNames
    {
        public static string ToName(BinaryOperatorKind operatorType)
        {
            switch (operatorType)
            {
                case BinaryOperatorKind.Add: return "Add";
                case BinaryOperatorKind.Sub: return "Sub";
                case BinaryOperatorKind.Mul: return "Mul";
                case BinaryOperatorKind.Div: return "Div";
                case BinaryOperatorKind.Exp: return "Exp";
                case BinaryOperatorKind.Per: return "Per";
                case BinaryOperatorKind.Concat: return "Concat";
                case BinaryOperatorKind.Range: return "Range";
                case BinaryOperatorKind.Union: return "Union";
                case BinaryOperatorKind.Intersect: return "Intersect";
                case BinaryOperatorKind.EqualTo: return "EqualTo";
                case BinaryOperatorKind.NotEqualTo: return "NotEqualTo";
                case BinaryOperatorKind.LessThan: return "LessThan";
                case BinaryOperatorKind.LessThanOrEqualTo: return "LessThanOrEqualTo";
                case BinaryOperatorKind.GreaterThan: return "GreaterThan";
                case BinaryOperatorKind.GreaterThanOrEqualTo: return "GreaterThanOrEqualTo";
                // DynamicRange, Single and any other value return null, unlike
                // FunctionToken.WriteOperator, which has symbols for both DynamicRange and Single.
                default: return null;
            }
        }
    }
}
