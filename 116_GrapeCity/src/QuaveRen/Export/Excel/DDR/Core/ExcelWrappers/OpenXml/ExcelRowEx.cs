/*
 * Presents a row together with its index. Height and outline state are forwarded to the underlying
 * row, and its cells are enumerated as extended cells that carry their row and column positions.
 */
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
  internal class ExcelRowEx : IExcelRowEx, ICollapsibleItem, IEnumerable<IExcelCellEx>, IEnumerable
  {
    private readonly ExcelRow _row;

    public ExcelRowEx(int index, ExcelRow row)
    {
      this._row = row;
      this.Index = index;
    }

    IEnumerator<IExcelCellEx> IEnumerable<IExcelCellEx>.GetEnumerator()
    {
      int columnIndex = 0;
      foreach (IStyledCell cellEx in this._row)
      {
        // Null slots are skipped but still counted, so slots [null, a, null, b] yield cells at
        // columns 1 and 3.
        if (cellEx != null)
          yield return (IExcelCellEx) new ExcelCellEx(this.Index, columnIndex, cellEx);
        ++columnIndex;
      }
    }

        public float Height => this._row.Height;

        public int OutLevel
    {
      get => this._row.OutLevel;
      set => this._row.OutLevel = value;
    }

        public bool Hidden
    {
      get => this._row.Hidden;
      set => this._row.Hidden = value;
    }

        public bool Collapsed
    {
      get => this._row.Collapsed;
      set => this._row.Collapsed = value;
    }

        public int Index { get; }

    /// <summary>
    /// This non-generic enumerator yields the same extended cells as the generic one, skipping
    /// null slots.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
      // Goes through the interface cast because the generic enumerator is implemented explicitly.
      return (IEnumerator) ((IEnumerable<IExcelCellEx>) this).GetEnumerator();
    }
  }
}
