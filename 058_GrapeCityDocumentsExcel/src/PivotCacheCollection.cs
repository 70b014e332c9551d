/*
 * Exposes the layout's tracked pivot caches as public cache objects. Each stored cache keeps its
 * wrapper in Tag, created lazily by the indexer or eagerly by Create, so later accesses return the
 * same wrapper instance.
 */
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Collections;
using System.Collections.Generic;

#nullable disable
namespace GrapeCity.Documents.Excel
{
  internal class PivotCacheCollection : IPivotCaches, IEnumerable<IPivotCache>, IEnumerable
  {
    private readonly Workbook workbook;
    private readonly IPivotLayout layout;

    public PivotCacheCollection(Workbook workbook, IPivotLayout layout)
    {
      this.workbook = workbook;
      this.layout = layout;
    }

    public int Count => this.layout.TrackedRanges.Count;

    public IPivotCache this[int index]
    {
      get
      {
        PivotCache2 pivotCache = this.layout.TrackedRanges[index];
        // First access builds the wrapper, and a cache with no sheet name gets a null source
        // worksheet.
        if (pivotCache.Tag == null)
        {
          Worksheet2 sourceDataWorksheet = null;
          if (pivotCache.SheetName != null)
            sourceDataWorksheet = this.workbook.Worksheets[pivotCache.SheetName] as Worksheet2;
          pivotCache.Tag = new PivotCache3(pivotCache, sourceDataWorksheet);
        }
        return pivotCache.Tag as IPivotCache;
      }
    }

    public IPivotCache Create(object sourceData)
    {
      CellRange range = sourceData as CellRange;
      if (range == null)
        throw new NotSupportedException(ResourceStrings.ExceptionPivotInvalidSource2);
      // Only a CellRange with exactly one area is accepted, and anything else throws before the
      // layout is touched.
      if (range.AreaRanges.Count != 1)
        throw new NotSupportedException(ResourceStrings.ExceptionRangeMultiSelection2);
      PivotCache2 pivotCache = this.layout.AddTrackedRange(PivotSourceType.Worksheet, range.AreaRanges[0], range.OwnerSheet.Core as Worksheet3);
      PivotCache3 cache = new PivotCache3(pivotCache, range.OwnerSheet);
      // Setting Tag here lets the indexer return this same instance later.
      pivotCache.Tag = cache;
      return cache;
    }

    public IEnumerator<IPivotCache> GetEnumerator()
    {
      // Count is re-read on each step, so the enumeration follows the layout's current tracked
      // ranges.
      for (int i = 0; i < this.Count; ++i)
        yield return this[i];
    }

    IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
  }
}
