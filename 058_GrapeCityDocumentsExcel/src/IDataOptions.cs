/*
 * Data options holding one flag for automatic date-time grouping in pivot tables.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IDataOptions
  {
    bool AutomaticGroupDateTimeInPivotTable { get; set; }
  }
}
