/*
 * Immutable leaf of the grid that holds content together with its size, spans, item, arrangement
 * and repeatable flag. Each Update method returns a new element that copies every field except the
 * ones it replaces.
 */
namespace GrapeCity.QuaveRen.Layout.GridStructs
{
  internal sealed class GridCellElement<T> : IGridElement<T>
  {
    public readonly T Content;
    public int Size { get; private set; }
    public int RowSpan { get; private set; }
    public int ColSpan { get; private set; }
    public object Item { get; private set; }
    public Arrangement Arrangement { get; private set; }
    public bool Repeatable { get; private set; }
    public GridCellElement(T content, int size, int rowSpan, int colSpan, object item, Arrangement arrangement, bool repeatable)
    {
      Content = content;
      Size = size;
      RowSpan = rowSpan;
      ColSpan = colSpan;
      Item = item;
      Arrangement = arrangement;
      Repeatable = repeatable;
    }

    public IGridElement<T> UpdateRowSpan(int rowSpan)
    {
      // Returns this same instance when the span is unchanged, avoiding an allocation; the other
      // Update methods always build a new element.
      return RowSpan == rowSpan ? this : new GridCellElement<T>(Content, Size, rowSpan, ColSpan, Item, Arrangement, Repeatable);
    }

    public GridCellElement<T> UpdateArrangement(Arrangement arrangement)
    {
      return new GridCellElement<T>(Content, Size, RowSpan, ColSpan, Item, arrangement, Repeatable);
    }

    public GridCellElement<T> UpdateArrangementAndRepeatable(Arrangement arrangement, bool repeatable)
    {
      return new GridCellElement<T>(Content, Size, RowSpan, ColSpan, Item, arrangement, repeatable);
    }

    public GridCellElement<T> UpdateContentAndSize(T content, int size)
    {
      return new GridCellElement<T>(content, size, RowSpan, ColSpan, Item, Arrangement, Repeatable);
    }

    public GridCellElement<T> UpdateSize(int size)
    {
      return new GridCellElement<T>(Content, size, RowSpan, ColSpan, Item, Arrangement, Repeatable);
    }
    public override string ToString()
    {
      // Content with no ToString override prints its full type name, and text starting with this
      // namespace prefix is shortened to "<obj>".
      var str = string.Format("{0}", Content);
      if (str.StartsWith("GrapeCity.QuaveRen."))
        str = "<obj>";
      return string.Format("Cell {0} len={1} item={2}", str, Size, Item);
    }
  }

}
