/*
 * Turns an expression into a field name, giving a fixed placeholder when the expression is an
 * empty string.
 */
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
    internal static class Utils
    {
        public static string GetFieldName(ExpressionInfo exp)
        {
            if (exp.IsEmptyString)
                return "stubField";
            var fieldName = exp.GetFieldName();
            // If no field name can be extracted, the raw expression text serves as the name.
            return string.IsNullOrEmpty(fieldName) ? exp.Expression : fieldName;
        }
    }
}
