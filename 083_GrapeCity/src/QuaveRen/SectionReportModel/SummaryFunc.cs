namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <summary>
    /// Defines the expression for calcuating the expression summary.
    /// </summary>
    public enum SummaryFunc
    {
        /// <summary>
        /// Performs a sum of values associated with the expression.
        /// </summary>
        Sum,

        /// <summary>
        /// Calculates the average of the values associated with the expression.
        ///    Values of types that do not support an average;; a Sum and Count of the values are stored
        ///    as intermediate results, and these are combined to compute the average.
        /// </summary>
        Avg,

        /// <summary>
        /// Counts the rows using the expression.
        /// </summary>
        Count,

        /// <summary>
        /// Returns the minimum value from the associated data.
        /// </summary>
        Min,

        /// <summary>
        /// Returns the maximum value from the associated data.
        /// </summary>
        Max,

        /// <summary>
        /// Returns variance for the associated data. The returned value represents unbiased estimate.
        /// </summary>
        Var,

        /// <summary>
        /// Returns variance for the associated data. The returned value represents a biased estimate 
        /// as if across all possible data, which in this case is just the associated data.
        /// </summary>
        VarP,

        /// <summary>
        /// Returns standard deviation for the associated data.
        /// </summary>
        StdDev,

        /// <summary>
        /// Returns standard deviation for an entire population for the associated data.
        /// </summary>
        StdDevP,

        /// <summary>
        /// Returns sum of distinct values for the associated data.
        /// </summary>
        DSum,

        /// <summary>
        /// Returns average of distinct values for the associated data.
        /// </summary>
        DAvg,

        /// <summary>
        /// Returns count of distinct values for the associated data.
        /// </summary>
        DCount,

        /// <summary>
        /// Returns variance for the distinct values in the associated data. 
        /// The return value represents unbiased estimate.
        /// </summary>
        DVar,

        /// <summary>
        /// Returns variance for the distinct values in the associated data.
        /// The returned value represents a biased estimate as if across all possible data,
        /// which in this case is just the associated data (excluding duplicates).
        /// </summary>
        DVarP,

        /// <summary>
        /// Returns standard deviation for the distinct values in the associated data.
        /// </summary>
        DStdDev,

        /// <summary>
        /// Returns standard deviation for an entire population of the disctinct values 
        /// in the associated data.
        /// </summary>
        DStdDevP,
    }
}
