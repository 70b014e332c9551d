/*
 * Counted, indexed list of filters.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IFilters
  {
    int Count { get; }

    IFilter this[int index] { get; }
  }
}
