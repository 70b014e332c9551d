/*
 * Maps a report parameter type to the matching expression result type, for use when typing
 * expressions.
 */
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
    public static class ParameterTypeExtensions
    {
        /// <summary>
        /// Returns the ExpressionResultType corresponding to the parameter type.
        /// </summary>
        public static ExpressionResultType ToExpressionResultType(this ParameterType type)
        {
            switch (type)
            {
                case ParameterType.Integer:
                    return ExpressionResultType.Integer;
                case ParameterType.Float:
                    return ExpressionResultType.Float;
                case ParameterType.Boolean:
                    return ExpressionResultType.Boolean;
                case ParameterType.DateTime:
                    return ExpressionResultType.DateTime;
            }
            // Types without a case above fall through to String, so a new parameter type silently
            // becomes a string result unless a case is added.
            return ExpressionResultType.String;
        }
    }
}
