/*
 * Counted, indexed list of icon criteria.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IIconCriteria
  {
    int Count { get; }

    IIconCriterion this[int Index] { get; }
  }
}
