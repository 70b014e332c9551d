namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// "Show data as" calculations for a data field. The members take implicit values in
    /// declaration order from 0, so inserting or reordering a member changes the numeric value of
    /// every member after it.
    /// </summary>
    public enum PivotFieldCalculation
    {
        /// <summary>
        /// The field has a "show data" of Difference From.
        /// </summary>
        DifferenceFrom,
        /// <summary>
        /// The field has a "show data" of Index.
        /// </summary>
        Index,
        /// <summary>
        /// The field has a "show data" of Normal.
        /// </summary>
        NoAdditionalCalculation,
        /// <summary>
        /// The field has a "show data" of % Difference From.
        /// </summary>
        PercentDifferenceFrom,
        /// <summary>
        /// The field has a "show data" of % of.
        /// </summary>
        PercentOf,
        /// <summary>
        /// The field has a "show data" of % of Column.
        /// </summary>
        PercentOfColumn,
        /// <summary>
        /// The field has a "show data" of % of Parent.
        /// </summary>
        PercentOfParent,
        /// <summary>
        /// The field has a "show data" of % of Parent Column.
        /// </summary>
        PercentOfParentColumn,
        /// <summary>
        /// The field has a "show data" of % of Parent Row.
        /// </summary>
        PercentOfParentRow,
        /// <summary>
        /// The field has a "show data" of % of Row.
        /// </summary>
        PercentOfRow,
        /// <summary>
        /// The field has a "show data" of % of Total.
        /// </summary>
        PercentOfTotal,
        /// <summary>
        /// The field has a "show data" of % Running Total.
        /// </summary>
        PercentRunningTotal,
        /// <summary>
        /// The field has a "show data" of Ascending.
        /// </summary>
        RankAscending,
        /// <summary>
        /// The field has a "show data" of Decending.
        /// </summary>
        RankDecending,
        /// <summary>
        /// The field has a "show data" of Running Total.
        /// </summary>
        RunningTotal
    }
}
