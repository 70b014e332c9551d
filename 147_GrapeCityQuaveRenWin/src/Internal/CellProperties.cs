/*
 * Per-cell table layout state: widths, fit and wrap flags, horizontal and vertical merge markers,
 * span counts and a preferred width, copied through Clone.
 */
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Win.Internal
{
    internal class CellProperties : System.ICloneable
    {
        internal int width;
        internal int xWidth;
        internal int borderSpace;

        internal bool bFitText;
        internal bool bNoWrap;

        internal bool bMergeStart;
        internal bool bMerge;
        internal bool bVMergeStart;
        internal bool bVMerge;

        internal int rowSpanCount;
        internal int colSpanCount;

        internal byte jc;

        /// <summary>
        /// Bit flags, one per side, that combine with OR; for example Left|Top is 0x5.
        /// </summary>
        internal enum OverrideMask
        {
            Left = 0x1,
            Right = 0x2,
            Top = 0x4,
            Bottom = 0x8,
        }

        internal NumericUnit prefWidth = new NumericUnit();

        public object Clone()
        {
            // MemberwiseClone copies the prefWidth reference, so it is replaced with
            // prefWidth.Clone() before the copy is returned.
            CellProperties data = (CellProperties)MemberwiseClone();
            data.prefWidth = prefWidth.Clone();
            return data;
        }
    }
}
