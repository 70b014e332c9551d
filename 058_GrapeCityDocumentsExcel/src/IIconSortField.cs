/*
 * Read-only sort field ordered by an icon.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IIconSortField : ISortField
  {
    SortOrder Order { get; }

    IIcon Icon { get; }
  }
}
