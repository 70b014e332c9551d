namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Defines how nested aggregation is performed by functions like Subtotal and Aggregate.
    /// </summary>
    public enum AggregateOption : byte
    {
        /// <summary>
        /// Specifies to ignore the results of any aggregate functions like Subtotal and Aggregate nested within the range.
        /// </summary>
        IgnoreNestedAggregation,
        /// <summary>
        /// Specifies to ignore the results of any aggregate functions like Subtotal and Aggregate nested within the range and any other rows or columns hidden by functions like Subtotal and Aggregate.
        /// </summary>
        IgnoreHiddenNestedAggregation,
        /// <summary>
        /// Specifies to ignore the results of any aggregate functions like Subtotal and Aggregate and any nested cells that return an error value.
        /// </summary>
        IgnoreErrorNestedAggregation,
        /// <summary>
        /// Specifies to ignore any aggregate functions like Subtotal and Aggregate, hidden rows or columns, and cells that return an error value.
        /// </summary>
        IgnoreHiddenErrorNestedAggregation,
        /// <summary>
        /// Ignores any functions like Subtotal and Aggregate nested within the range.
        /// </summary>
        IgnoreNothing = 4,
        /// <summary>
        /// Ignores any functions like Subtotal and Aggregate nested within the range and hidden cells.
        /// </summary>
        IgnoreHidden,
        /// <summary>
        ///  Ignores any functions like Subtotal and Aggregate nested within the range and cells that return an error value.
        /// </summary>
        IgnoreError,
        /// <summary>
        /// Ignores any function like Subtotal and Aggregate, hidden cells, and cells that return an error value.
        /// </summary>
        IgnoreHiddenError
    }
}
