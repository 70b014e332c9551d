namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Dirty, Valid, Calculating
    /// </summary>
    internal enum CalcState
    {
        /// <summary>
        /// When a formula is changed, etc. and needs to be re-evaluated.
        /// </summary>
        Dirty,

        /// <summary>
        /// Calculation result is valid.
        /// </summary>
        Valid,

        /// <summary>
        /// Now calculating.
        /// </summary>
        Calculating,

        /// <summary>
        /// Wait for asynchronous processing.
        /// </summary>
        AsyncWait,

        /// <summary>
        /// Wait for asynchronous processing.
        /// </summary>
        Interative
    }
}
