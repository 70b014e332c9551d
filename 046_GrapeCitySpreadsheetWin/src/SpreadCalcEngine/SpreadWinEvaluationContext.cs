using GrapeCity.Spreadsheet.CalcEngine;

namespace GrapeCity.Spreadsheet.Win.SpreadCalcEngine
{
    /// <summary>
    /// The evaluation context of the grid's workbook set: the workbook set's own, remembering
    /// whether it was made Excel-compatible (empty cells evaluate to zero, Excel dates) so that a
    /// reinitialised set gets the same kind.
    /// </summary>
    internal class SpreadWinEvaluationContext : SpreadEvaluationContext
    {
        public SpreadWinEvaluationContext(WorkbookSet workbookSet, CalculationEngine calculationEngine, bool isExcelCompatible)
            : base(workbookSet, calculationEngine, isExcelCompatible)
        {
            IsExcelCompatible = isExcelCompatible;
        }

        internal bool IsExcelCompatible { get; }
    }
}
