namespace GrapeCity.Enterprise.Data.Expressions
{
    /// <summary>
    /// Expression level is used by engine to determine whether instance value should be calculated at this level.
    /// </summary>
    internal enum ExpressionLevel
    {
        /// <summary>
        /// No member is 0, so default(ExpressionLevel) names no level; values run 1 to 3.
        /// </summary>
        Constant = 1,//The expression does not rely on any dataset
        RowLevel = 2,   // The expression is row level.
        Pagination = 3, //The expression contains calls to data engine pagination functions, or references an EID_OnPageStart field
    }
}
