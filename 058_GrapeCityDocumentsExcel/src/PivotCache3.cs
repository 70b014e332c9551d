/*
 * Wraps a stored pivot cache together with the worksheet its source range lives on. It exposes the
 * cache's position, record count, refresh data and source range, and creates pivot tables through
 * the destination worksheet's collection.
 */
using GrapeCity.Documents.Excel.Resources;
using System;

#nullable disable
namespace GrapeCity.Documents.Excel
{
  internal class PivotCache3 : IPivotCache
  {
    private readonly PivotCache2 cache;
    private Worksheet2 worksheet;

    public PivotCache3(PivotCache2 cache, Worksheet2 worksheet)
    {
      this.cache = cache;
      this.worksheet = worksheet;
    }

    public PivotCache2 Cache => this.cache;

    public int Index => this.cache.Position;

    /// <summary>
    /// Each group in the item index table counts as one record.
    /// </summary>
    public int RecordCount => this.cache.ItemIndexTable.Groups.Count;

    /// <summary>
    /// The stored refresh time is a date serial, converted and rounded to a DateTime.
    /// </summary>
    public DateTime RefreshDate => DateSerial.SerialToDateTimeRounded(this.cache.LastRefreshTime);

    public string RefreshName => this.cache.description;

    public IRange SourceData
    {
      get => new CellRange(this.worksheet, this.Cache.Range, ResizeUnit.Cell);
      set
      {
        CellRange range = (CellRange) value;
        // Only a single area can be the source, and multi-area ranges are rejected before anything
        // is changed.
        if (range.CellRanges.Count > 1)
          throw new NotSupportedException(ResourceStrings.ExceptionRangeMultiSelection2);
        // The sheet name and range are stored, and the worksheet field used by the getter is
        // updated to the range's worksheet.
        this.worksheet = (Worksheet2) value.Worksheet;
        this.Cache.SheetName = value.Worksheet.Name;
        this.Cache.Range = range.CellRanges[0];
      }
    }

    public void Refresh() => this.cache.Refresh();

    public IPivotTable CreatePivotTable(IRange destination, string tableName = null) => destination.Worksheet.PivotTables.Add(this, destination, tableName);
  }
}
