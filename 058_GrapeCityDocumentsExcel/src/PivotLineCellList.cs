/*
 * Presents the cells of one pivot line as an indexed, enumerable list. It creates a cell wrapper
 * for each index on demand and works out the count from the line's field settings.
 */
using GrapeCity.Documents.Excel.Resources;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  internal class PivotLineCellList : IPivotLineCells, IEnumerable<IPivotCell>, IEnumerable
  {
    private readonly PivotLine line;
    private readonly bool isCompact;

    public IPivotCell this[int index] => (IPivotCell) new LinePivotCell(this.line, index);

    public int Count
    {
      get
      {
        PivotFieldSettings settings = this.line.GetLineData();
        // Row lines count from the settings Position itself. Column lines look Position up in the
        // table's RowItemIndexes and use that entry instead. Both then add the number of item
        // indexes; for example, on a row line Position 2 with three item indexes gives 5.
        return !this.line.IsColumnAxis ? settings.Position + settings.ItemIndexes.Count : this.line.Owner.Data.RowItemIndexes[settings.Position] + settings.ItemIndexes.Count;
      }
    }

    public bool IsCompact => this.isCompact;

    public IEnumerator<IPivotCell> GetEnumerator()
    {
      // Count is evaluated again on each step, so enumeration follows the line settings as they
      // are at that moment.
      for (int i = 0; i < this.Count; ++i)
        yield return this[i];
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      for (int i = 0; i < this.Count; ++i)
        yield return (object) this[i];
    }

    public PivotLineCellList(PivotLine line, bool isCompact)
    {
      this.line = line;
      this.isCompact = isCompact;
    }
  }
}
