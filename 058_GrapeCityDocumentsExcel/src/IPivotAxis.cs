/*
 * Pivot axis exposing its pivot lines.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IPivotAxis
  {
    IPivotLines PivotLines { get; }
  }
}
