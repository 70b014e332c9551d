/*
 * Keeps one worksheet row as a sparse list of cells indexed by zero-based column, where a null
 * slot means no cell. The create methods pad the list with nulls up to the requested column, while
 * the indexer only reads and returns null past the end. A slot holds either a style-only cell or a
 * full cell, and GetOrCreateCell upgrades the former in place. Column edits shift, clear or drop
 * slots so that positions stay aligned with columns.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;
using IStyledCell = GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml.IStyledCell;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
  internal class ExcelRow : CollapsibleItem, IExcelRow, ICollapsibleItem
  {
    private List<IStyledCell> _cells;

        public ExcelRow(float height)
    {
      this.Height = height;
    }

        public float Height { get; set; }

    public IStyledCell GetOrCreateStyledCell(int colIndex)
    {
      // The initial capacity is only a hint; GetList does the actual padding.
      if (this._cells == null)
        this._cells = new List<IStyledCell>(colIndex);
      this.GetList(colIndex);
      return this._cells[colIndex] ?? (this._cells[colIndex] = new StyledCell());
    }

    private List<IStyledCell> GetList(int colIndex)
    {
      if (this._cells == null)
        return (List<IStyledCell>) null;
      if (this._cells.Count <= colIndex)
      {
        this._cells.Capacity = colIndex + 1;
        // Pads with nulls so colIndex becomes valid: with 2 slots and colIndex 5, four nulls are
        // added for a count of 6.
        this._cells.AddRange((IEnumerable<IStyledCell>) Enumerable.Repeat<IStyledCell>((IStyledCell) null, colIndex - this._cells.Count + 1));
      }
      return this._cells;
    }

    public IStyledCell this[int colIndex]
    {
      get
      {
        List<IStyledCell> cells = this._cells;
        // Null when there is no list or colIndex is past its end; reading never grows the list.
        return (cells != null ? (cells.Count <= colIndex ? 1 : 0) : 1) != 0 ? (IStyledCell) null : this._cells[colIndex];
      }
    }

    public IExcelCell GetOrCreateCell(int colIndex)
    {
      if (this._cells == null)
        this._cells = new List<IStyledCell>(colIndex);
      this.GetList(colIndex);
      // An empty slot gets a full cell directly.
      if (this._cells[colIndex] == null)
        this._cells[colIndex] = (IStyledCell) new ExcelCell();
      // A slot that holds a style-only cell is wrapped, and the wrapper is stored in that slot.
      return (this._cells[colIndex] as IExcelCell) ?? (IExcelCell) (this._cells[colIndex] = (IStyledCell) new ExcelCell(this._cells[colIndex]));
    }

    public void SplitColumn(int colIndex)
    {
      // Does nothing when colIndex is beyond the stored slots.
      if (this._cells == null || colIndex >= this._cells.Count)
        return;
      // Pads to at least colIndex + 2 slots, then inserts an empty slot right after colIndex,
      // which moves later cells one column right.
      this.GetList(colIndex + 1).Insert(colIndex + 1, (IStyledCell) null);
    }

    public void DeleteColumn(int colIndex)
    {
      List<IStyledCell> cells = this._cells;
      if (cells == null || cells.Count <= colIndex)
        return;
      // Later cells move one column left.
      this._cells.RemoveAt(colIndex);
    }

    public void ClearColumn(int colIndex)
    {
      List<IStyledCell> cells = this._cells;
      if (cells == null || colIndex >= cells.Count)
        return;
      // Only this slot is emptied, and other columns keep their positions.
      this._cells[colIndex] = (IStyledCell) null;
    }

    public void Clear()
    {
      this._cells = (List<IStyledCell>) null;
    }

    public IEnumerator<IStyledCell> GetEnumerator()
    {
      // Yields every slot including nulls, or nothing when the row has no list.
      return this._cells?.GetEnumerator() ?? Enumerable.Empty<IStyledCell>().GetEnumerator();
    }
  }
}
