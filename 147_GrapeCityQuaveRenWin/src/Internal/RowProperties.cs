/*
 * Table row layout state: height, offsets, preferred and before/after widths with their unit
 * bytes, column gap, justification, flags, default cell padding and spacing, positions and text
 * bounds.
 */
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Win.Internal
{
    internal sealed class RowProperties : System.ICloneable
    {
        internal enum RowJustify
        {
            Left,
            Center,
            Right
        }

        /// <summary>
        /// A new row starts at height 288 and realWidth -1, and every other field starts at zero or
        /// false.
        /// </summary>
        internal int m_height = 288;
        internal int m_leftOffset;
        internal int m_preferredWidth;
        internal byte m_preferredWidthUnit;
        internal int m_preRowWidth;
        internal byte m_preRowWidthUnits;
        internal int m_postRowWidth;
        internal byte m_postRowWidthUnits;
        internal int m_columnGap;
        internal byte m_justify;

        internal bool m_bIsHeader;
        internal bool m_bKeepTogether;
        internal bool m_bKeepFollow;
        internal bool m_bAutoFit;
        internal bool m_bRightToLeft;

        internal System.Drawing.Rectangle m_defaultCellPadding = new System.Drawing.Rectangle(0, 0, 0, 0);
        internal System.Drawing.Rectangle m_defaultCellSpacing = new System.Drawing.Rectangle(0, 0, 0, 0);
        internal int m_trowY;
        internal int m_trowX;

        internal int m_trowTextTop;
        internal int m_trowTextLeft;
        internal int m_trowTextRight;
        internal int m_trowTextBottom;

        internal float realWidth = -1;

        /// <summary>
        /// Introduces Clone method
        /// </summary>
        public object Clone()
        {
            // Rectangle is a struct, so the copy gets its own padding and spacing values and
            // shares no state with the source.
            return MemberwiseClone();
        }

    }
}
