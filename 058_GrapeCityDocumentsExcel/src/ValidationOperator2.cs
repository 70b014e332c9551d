namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Specifies the comparison operator to apply with the validation rule you define.
    /// </summary>
    internal enum ValidationOperator2
    {
        /// <summary>
        /// Between and NotBetween use both formulas; the other operators compare against the first.
        /// </summary>
        Between,
        NotBetween,
        Equal,
        NotEqual,
        GreaterThan,
        LessThan,
        GreaterThanOrEqual,
        LessThanOrEqual
    }
}
