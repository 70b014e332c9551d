/*
 * An immutable grid cell holding content, size, spans, an item, an arrangement and a repeatable
 * flag. Each Update method returns a new cell with only the named values changed, and ToString
 * gives a short debug text.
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
            this.Repeatable = repeatable;
        }

        public IGridElement<T> UpdateRowSpan(int rowSpan)
        {
            // Returns the same instance when the span already matches, so no new cell is
            // allocated; any other value yields a copy that differs only in RowSpan.
            if (RowSpan != rowSpan) return new GridCellElement<T>(Content, Size, rowSpan, ColSpan, Item, Arrangement, Repeatable);
            return this;
        }

        /// <summary>
        /// Unlike UpdateRowSpan, these always build a new cell, even when the given values equal
        /// the current ones.
        /// </summary>
        public GridCellElement<T> UpdateArrangement(Arrangement arrangement) => new GridCellElement<T>(Content, Size, RowSpan, ColSpan, Item, arrangement, Repeatable);
        public GridCellElement<T> UpdateArrangementAndRepeatable(Arrangement arrangement, bool repeatable) => new GridCellElement<T>(Content, Size, RowSpan, ColSpan, Item, arrangement, repeatable);
        public GridCellElement<T> UpdateContentAndSize(T content, int size) => new GridCellElement<T>(content, size, RowSpan, ColSpan, Item, Arrangement, Repeatable);
        public GridCellElement<T> UpdateSize(int size) => new GridCellElement<T>(Content, size, RowSpan, ColSpan, Item, Arrangement, Repeatable);

        public override string ToString()
        {
            // Formatting a null Content gives an empty string, so s is never null.
            string s = string.Format("{0}", Content);
            // Content whose text starts with the library namespace is shown as "<obj>", such as an
            // object whose ToString returns its type's full name.
            if (s.StartsWith("GrapeCity.QuaveRen.")) s = "<obj>";
            return string.Format("Cell {0} len={1} item={2}", s, Size, Item);
        }
    }
}
