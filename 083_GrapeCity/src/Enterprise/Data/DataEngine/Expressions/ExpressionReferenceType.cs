namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
    /// <summary>
    /// Indicates the resource type of the expression.
    /// </summary>
    public enum ExpressionReferenceType
    {
        /// <summary>
        /// Reference the Report Items to expression.
        /// </summary>
        ReportItems = 0,
        /// <summary>
        /// Reference the DataSet to expression.
        /// </summary>
        DataSet = 1,
        /// <summary>
        /// Reference the DataSource to expression.
        /// </summary>
        DataSource = 2,
        /// <summary>
        /// Reference the Fields to expression.
        /// </summary>
        Fields = 3,
        /// <summary>
        /// Reference the Parameters to expression. (The Parameters!! is not supported.)
        /// </summary>
        Parameters = 4
    }
}
