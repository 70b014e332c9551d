/*
 * Sort field ordered by cell fill, with a settable order and a fill.
 */
namespace GrapeCity.Documents.Excel
{
  public interface ICellColorSortField : ISortField
  {
    SortOrder Order { get; set; }

    IInterior Interior { get; }
  }
}
