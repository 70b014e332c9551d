/*
 * Filter state over a range, with its filters, sort settings, and actions to apply filtering or
 * show all data.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IAutoFilter
  {
    bool FilterMode { get; }

    IFilters Filters { get; }

    IRange Range { get; }

    void ApplyFilter();

    void ShowAllData();

    ISort Sort { get; }
  }
}
