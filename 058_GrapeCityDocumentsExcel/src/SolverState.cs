namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Working state of the root solver in FinancialMath: the limits Low and High of the search,
    /// the best points seen where the function is negative and positive (the bracket that
    /// bisection narrows), the tolerance, and Result once a root is found.
    /// </summary>
    internal struct SolverState
    {
        public double Low;
        public double High;
        public double NegativePoint;
        public bool HasNegative;
        public double NegativeValue;
        public double PositivePoint;
        public bool HasPositive;
        public double PositiveValue;
        public double Tolerance;
        public double Result;
    }
}
