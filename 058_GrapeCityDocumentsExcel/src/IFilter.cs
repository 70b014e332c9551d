/*
 * Read-only filter: two criteria, an operator, and whether it is on.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IFilter
  {
    object Criteria1 { get; }

    object Criteria2 { get; }

    bool On { get; }

    AutoFilterOperator Operator { get; }
  }
}
