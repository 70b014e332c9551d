/*
 * Groups the formula options and the data options.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IExcelOptions
  {
    IFormulaOptions Formulas { get; }

    IDataOptions Data { get; }
  }
}
