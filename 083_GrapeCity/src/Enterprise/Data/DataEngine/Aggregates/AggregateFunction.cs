namespace GrapeCity.Enterprise.Data.DataEngine.Aggregates
{
    /// <summary>
    /// Aggregate function.
    /// </summary>
    public enum AggregateFunction : byte
    {
        /// <summary>
        /// Return aggregate function by name.
        /// </summary>
        Empty = 0,
        /// <summary>
        /// Calculate a sum.
        /// </summary>
        Sum = 1,
        /// <summary>
        /// Calculate an average value.
        /// </summary>
        Avg = 2,
        /// <summary>
        /// Find the maximum value.
        /// </summary>
        Max = 3,
        /// <summary>
        /// Find the minimum value.
        /// </summary>
        Min = 4,
        /// <summary>
        /// Number of members
        /// </summary>
        Count = 5,
        /// <summary>
        /// Number of distinct values
        /// </summary>
        CountDistinct = 6,
        /// <summary>
        /// Number of rows in fact table.
        /// </summary>
        CountRows = 7,
        /// <summary>
        /// Calculate a sample standard deviation.
        /// </summary>
        StDev = 8,
        /// <summary>
        /// Calculate a population standard deviation.
        /// </summary>
        StDevP = 9,
        /// <summary>
        /// Calculate variance, using the statistical variance equation for a sample.
        /// </summary>
        Var = 10,
        /// <summary>
        /// Calculate variance, using the statistical variance equation for a population.
        /// </summary>
        VarP = 11,
        /// <summary>
        /// Return the first value evaluated for the expression.
        /// </summary>
        First = 12,
        /// <summary>
        /// Return the last value evaluated for the expression; regardless of the data set for evaluation.
        /// </summary>
        Last = 13,
        /// <summary>
        /// Return a value corresponding to an any value.
        /// </summary>
        Aggregate = 14,
        /// <summary>
        /// Calculate a median value.
        /// </summary>
        Median = 15,
        /// <summary>
        /// Calculate a mode value.
        /// </summary>
        Mode = 16,
        /// <summary>
        /// Calculate a distinct sum value.
        /// </summary>
        DistinctSum = 17,
        /// <summary>
        /// Calculate a aggregate value of aggregates that satisfy the condition.
        /// </summary>
        AggregateIf = 18,
        /// <summary>
        /// Represent an aggregate as an array.
        /// </summary>
        ToArray = 19,
    }
}
