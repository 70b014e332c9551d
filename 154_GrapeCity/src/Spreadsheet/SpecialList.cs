using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The expression flags CalculationEngine's adjusting pass picks expressions by. Update: an
    /// expression a moved or resized range can change, one holding a moveable reference or an
    /// external one. ExternalVariableFlag: added to the flags of the external-variable node's pass
    /// (the bit external variables' name nodes carry), so the pass knows which node it walks.
    /// </summary>
    internal static class SpecialList
    {
        internal const ExpressionFlags Update = ExpressionFlags.MoveableReferenceOrContainsExternal;
        internal const ExpressionFlags ExternalVariableFlag = ExpressionFlags.IsExternalVariable;
    }
}
