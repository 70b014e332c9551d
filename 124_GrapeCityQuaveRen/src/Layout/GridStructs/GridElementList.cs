/*
 * Immutable grid node that groups child elements in a LazyList along one direction, with its own
 * size, spans and item. Its update methods return new nodes that share the unchanged fields.
 */
using System.Linq;
using GrapeCity.QuaveRen.Core.Collections;

namespace GrapeCity.QuaveRen.Layout.GridStructs
{
  internal class GridElementList<T> : IGridElement<T>
  {
    public readonly LazyList<IGridElement<T>> Cells;
    public readonly GridDirection Direction;
    public int Size { get; private set; }
    public int RowSpan { get; private set; }
    public int ColSpan { get; private set; }
    public object Item { get; private set; }

    public GridElementList(LazyList<IGridElement<T>> cells, GridDirection direction, int size, int rowSpan, int colSpan, object item)
    {
      Cells = cells;
      Direction = direction;
      Size = size;
      RowSpan = rowSpan;
      ColSpan = colSpan;
      Item = item;
    }

    public IGridElement<T> UpdateRowSpan(int rowSpan)
    {
      // Unlike the cell version, this always allocates, even when the span is the same. The new
      // node shares the same Cells list.
      return new GridElementList<T>(Cells, Direction, Size, rowSpan, ColSpan, Item);
    }

    public IGridElement<T> UpdateElements(LazyList<IGridElement<T>> elements)
    {
      return new GridElementList<T>(elements, Direction, Size, RowSpan, ColSpan, Item);
    }

    public override string ToString()
    {
      // Enumerates every child's ToString. The format puts the size (argument 2) before the joined
      // child list (argument 1).
      return string.Format("List({0}) len={2} ({1})", Direction, string.Join(",", Cells.Select(c => c.ToString()).ToArray()), Size);
    }
  }
}
