/*
 * Holds one table row's layout settings (offsets, preferred widths with their unit bytes, gap,
 * height, justification, flags) and its computed position and text edges. Every field is a value
 * type, including the Rectangle structs, so the memberwise Clone gives an independent copy.
 */
using System.Drawing;
using System;

namespace DataDynamics.EvviRio
{
    internal sealed class TableRowInfo : ICloneable
    {
        public object Clone()
        {
            return MemberwiseClone();
        }

        internal enum RowJustify : int
        {
            Left		= 0,	// Row text is left-justified
            Center	= 1,	// Row text is center-justified
            Right		= 2,	// Row text is right-justified
        }
        internal int m_leftOffset;
        internal int m_preferredWidth;
        internal byte m_preferredWidthUnit;
        internal int m_preRowWidth;
        internal byte m_preRowWidthUnits;
        internal int m_postRowWidth;
        internal byte m_postRowWidthUnits;
        internal int m_columnGap;
        internal int m_height = (288);
        internal byte m_justify;
        internal bool m_bIsHeader;
        internal bool m_bKeepTogether;
        internal bool m_bKeepFollow;
        internal bool m_bAutoFit;
        internal bool m_bRightToLeft;
        internal int m_trowY;
        internal int m_trowX;
        internal int m_trowTextTop;
        internal int m_trowTextLeft;
        internal int m_trowTextRight;
        internal int m_trowTextBottom;

        internal Rectangle m_defaultCellPadding = new Rectangle(0, 0, 0, 0);
        internal Rectangle m_defaultCellSpacing = new Rectangle(0, 0, 0, 0);

        /// <summary>
        /// Starts at -1, below any real width.
        /// </summary>
        internal float realWidth = -1;
    }
}
