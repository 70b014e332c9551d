/*
 * Counted, indexed list of the criteria that define a color scale.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IColorScaleCriteria
  {
    int Count { get; }

    IColorScaleCriterion this[int Index] { get; }
  }
}
