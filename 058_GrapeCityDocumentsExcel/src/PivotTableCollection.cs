/*
 * Exposes a worksheet's pivot table models as public pivot table objects. Each model keeps its
 * wrapper in Tag. Add creates a model and its wrapper together. The indexer builds a wrapper
 * lazily for a model that has none by finding the workbook cache whose Cache is the model's cache
 * definition.
 */
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  internal class PivotTableCollection : IPivotTables, IEnumerable<IPivotTable>, IEnumerable
  {
    private readonly Worksheet2 worksheet;
    private readonly IPivotTable2 pivotTables;

    public PivotTableCollection(Worksheet2 worksheet, IPivotTable2 pivotTables)
    {
      this.worksheet = worksheet;
      this.pivotTables = pivotTables;
    }

    public int Count => this.pivotTables.Tables.Count;

    public IPivotTable Add(IPivotCache PivotCache, IRange TableDestination, string TableName = null)
    {
      // The cache argument is cast to PivotCache3 to reach its inner Cache, and the destination's
      // Row and Column give the new table's start.
      PivotTable2 table = this.pivotTables.CreatePivotTable(((PivotCache3) PivotCache).Cache, TableName, TableDestination.Row, TableDestination.Column);
      PivotTable3 pivotTable = new PivotTable3(this.worksheet, PivotCache, table);
      table.Tag = (Object) pivotTable;
      return (IPivotTable) pivotTable;
    }

    public IEnumerator<IPivotTable> GetEnumerator()
    {
      for (int i = 0; i < this.Count; ++i)
        yield return this[i];
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this.GetEnumerator();

    public IPivotTable this[int index]
    {
      get
      {
        PivotTable2 table = this.pivotTables.Tables[index];
        // When no cache matches, Tag stays null and the indexer returns null; each later read
        // searches again.
        if (table.Tag == null)
        {
          PivotCacheCollection pivotCaches = (PivotCacheCollection) this.worksheet.Book.PivotCaches;
          for (int index1 = 0; index1 < pivotCaches.Count; ++index1)
          {
            PivotCache3 pivotCache = (PivotCache3) pivotCaches[index1];
            if (pivotCache.Cache == table.CacheDefinition)
            {
              PivotTable3 pivotTable = new PivotTable3(this.worksheet, (IPivotCache) pivotCache, table);
              table.Tag = (Object) pivotTable;
              break;
            }
          }
        }
        return table.Tag as IPivotTable;
      }
    }

    public IPivotTable this[string name]
    {
      get
      {
        for (int index = 0; index < this.Count; ++index)
        {
          // Tables without a wrapper are skipped. Names are compared with case-sensitive ordinal
          // Equals, the first match wins, and null is returned when nothing matches.
          if (this[index] != null && this[index].Name.Equals(name))
            return this[index];
        }
        return (IPivotTable) null;
      }
    }
  }
}
