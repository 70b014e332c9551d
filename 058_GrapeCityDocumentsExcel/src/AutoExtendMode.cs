namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Decides whether a hidden row or column may be resized automatically. UserSet always wins
    /// over any automatic adjustment.
    /// </summary>
    internal enum AutoExtendMode
    {
        /// <summary>
        /// Explicit set via IRow#HeightDiff, IRow#Hidden sets, etc.
        /// When set, it cannot be auto-adjusted.
        /// </summary>
        UserSet,

        /// <summary>
        /// A hidden row/column is never auto-adjusted.
        /// </summary>
        Never,

        /// <summary>
        /// A hidden row/column can be automatically adjusted by a formula calculation, etc.
        /// </summary>
        Always,
    }
}
