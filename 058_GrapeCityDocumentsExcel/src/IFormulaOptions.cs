/*
 * Calculation settings: mode, iterative calculation toggle, iteration cap and maximum change.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IFormulaOptions
  {
    bool EnableIterativeCalculation { get; set; }

    int MaximumIterations { get; set; }

    double MaximumChange { get; set; }

    CalculationMode CalculationMode { get; set; }
  }
}
