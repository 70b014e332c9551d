/*
 * Pivot cache: index, record count, refresh date and name, a settable source range, Refresh, and
 * creation of pivot tables at a destination with an optional name.
 */
using System;

namespace GrapeCity.Documents.Excel
{
  public interface IPivotCache
  {
    int Index { get; }
    int RecordCount { get; }
    DateTime RefreshDate { get; }
    string RefreshName { get; }
    IRange SourceData { get; set; }
    IPivotTable CreatePivotTable(IRange TableDestination, string TableName = null);
    void Refresh();
  }
}
