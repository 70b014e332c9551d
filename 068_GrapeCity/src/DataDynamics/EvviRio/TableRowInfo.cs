using System;
using System.Drawing;

namespace DataDynamics.EvviRio
{
    /// <summary>
    /// Per-row layout settings; integer measures are in twips unless marked otherwise.
    /// </summary>
    internal sealed class TableRowInfo : ICloneable
    {
        internal int m_leftOffset; // in TWIPS

        internal int m_height = 288; // approximately 1/5th of an inch.
        internal Rectangle m_defaultCellPadding = new Rectangle(0, 0, 0, 0);
        internal Rectangle m_defaultCellSpacing = new Rectangle(0, 0, 0, 0);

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

        internal int m_trowY;
        internal int m_trowX;
        internal int m_trowTextTop;
        internal int m_trowTextLeft;
        internal int m_trowTextRight;
        internal int m_trowTextBottom;

        internal enum RowJustify { Left, Center, Right }

        internal float realWidth = -1; // indicated width that comes from cell, to be used only for calculating row's minwidth(ONLY when the row is having only header cells with absolute width defined), by default its -1. When row is having single header cell with 100% width, this will get set to 100, without this min width calculation is performing wrong causing truncated content when parent controls are there(ex: list)

        /// <summary>
        /// MemberwiseClone copies fields directly; the Rectangle fields are structs, so they are
        /// copied by value.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
