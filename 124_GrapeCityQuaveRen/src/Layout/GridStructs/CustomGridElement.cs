/*
 * Abstract base for grid elements whose size and spans are fixed at construction and whose Item is
 * always null. Subclasses supply the row-span update, the heights and the column filling.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Layout.GridStructs
{
  internal abstract class CustomGridElement<T> : IGridElement<T>
  {
    public abstract IGridElement<T> UpdateRowSpan(int rowSpan);
    public int Size { get; private set; }
    public int RowSpan { get; private set; }
    public int ColSpan { get; private set; }
    public object Item => null;
    protected CustomGridElement(int size, int rowSpan, int colSpan)
    {
      Size = size;
      RowSpan = rowSpan;
      ColSpan = colSpan;
    }

    public abstract int[] GetHeights();
    public abstract void FillColumns<TX>(List<L2.Cell<TX>>[] columns, Func<T, LFunc<TX>> mk, bool rtl);
  }
}
