using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    /// <summary>
    /// Environment for performing report calculations.
    /// </summary>
    public sealed class ReportContext
    {
        /// <summary>
        /// Collection of datasets referenced by report.
        /// </summary>
        public readonly RecordSetProvider DataSets;
        
        /// <summary>
        /// Client-defined functions and properties.
        /// </summary>
        public readonly IExpressionContext ExpressionContext;

        /// <summary>
        /// Constructs report context using the specified dataset provider
        /// and expression context.
        /// </summary>
        public ReportContext(RecordSetProvider dataSets, IExpressionContext expressionContext = null)
        {
            // Both references are stored as given, with no null check; the expression context is
            // null by default.
            DataSets = dataSets;
            ExpressionContext = expressionContext;
        }
    }
}
