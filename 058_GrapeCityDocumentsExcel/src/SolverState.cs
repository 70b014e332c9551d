namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Working state for an iterative solve. Low and High bracket the root once HasBracket is set,
    /// and LowValue and HighValue hold the function at those ends.
    /// </summary>
    internal struct SolverState
    {
        public double Guess;
        public double Low;
        public double High;
        public bool HasBracket;
        public double LowValue;
        public double HighValue;
        /// <summary>
        /// Result is meaningful only once Converged is true.
        /// </summary>
        public bool Converged;
        public double Step;
        public double Tolerance;
        public double Result;
    }
}
