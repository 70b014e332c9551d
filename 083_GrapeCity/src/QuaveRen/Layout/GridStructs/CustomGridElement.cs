/*
 * Abstract base for grid elements that carry no item. The constructor sets size and spans once,
 * and subclasses supply row-span updates, height lists and column filling.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Layout.GridStructs
{
    internal abstract class CustomGridElement<T> : IGridElement<T>
    {
        public int Size { get; private set; }
        public int RowSpan { get; private set; }
        public int ColSpan { get; private set; }
        /// <summary>
        /// Always null for these elements, unlike cells that carry an item.
        /// </summary>
        public object Item => null;
        public abstract IGridElement<T> UpdateRowSpan(int rowSpan);
        public abstract int[] GetHeights();
        public abstract void FillColumns<TX>(List<L2.Cell<TX>>[] columns, Func<T, LFunc<TX>> mk, bool rtl);

        protected CustomGridElement(int size, int rowSpan, int colSpan)
        {
            Size = size;
            RowSpan = rowSpan;
            ColSpan = colSpan;
        }
    }
}
