using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Expression flag sets the calculation engine's adjusting (CalculationEngine.7) gives AdjustExpressionData.AffectedExprFlags.
    /// </summary>
    internal static class SpecialList
    {
        /// <summary>An update (a table change, a rename's default): the expressions with references to move or rewrite.</summary>
        internal const ExpressionFlags Update = ExpressionFlags.MoveableReferenceOrContainsExternal;

        /// <summary>
        /// Added for the external variables' node, whose pass reads it back (an evaluated variable is then left alone): the
        /// bit DefinedNameExpression sets on an external variable's name node.
        /// </summary>
        internal const ExpressionFlags ExternalVariableFlag = ExpressionFlags.IsExternalVariable;
    }
}
