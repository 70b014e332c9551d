/*
 * Describes a run of columns from firstCol to lastCol that share a width and XF index, with the
 * option bits packed into a 16-bit grbit word and exposed through properties.
 */
using GrapeCity.QuaveRen.Export.Excel.AR;

namespace GrapeCity.SpreadBuilder
{
    /// <summary>
    /// Holds information for a group of adjacent columns. 
    /// These columns have the same size and formatting information. As soon as a 
    /// column has different formatting or size information a new @ColInfo is necessary.
    /// </summary>
    internal class BiffColInfo
    {
        internal short firstCol;
        internal short lastCol;
        internal ushort width;
        internal ushort xfIndex;

        /// <summary>
        /// Bit layout used by the accessors: bit 0 is hidden, bits 1-7 are reserved1, bits 8-10 are
        /// the outline level, bit 11 is reserved2 and bit 12 is collapsed; reserved3 reads grbit
        /// shifted right by 12.
        /// </summary>
        private ushort grbit;
        internal ushort Grbit { get { return grbit; } }
        internal bool bHidden
        {
            get { return (grbit & 0x1) != 0; }
            set
            {
                if (value)
                    grbit |= 0x1;
                else
                    grbit &= 0xFFF0;
            }
        }

        /// reserved bit for now.
        internal byte reserved1
        {
            get { return (byte)((grbit & 0xfe) >> 1); }
            set
            {
                // Seven bits are available at positions 1-7, hence the limit of 127.
                if (value > 127)
                    throw new System.ArgumentOutOfRangeException("reserved1", value, Resources.VALUEMUSTFIT7);
                grbit |= (ushort)(value << 1);
            }
        }
        /// <summary>
        /// Three bits hold the level, so only 0 to 7 are accepted.
        /// </summary>
        internal byte outlineLevel
        {
            get { return (byte)((grbit & 0x0700) >> 8); }
            set
            {
                if ((value) > 7)
                    throw new System.ArgumentOutOfRangeException("outlineLevel", value, Resources.VALUEMUSTFIT3);
                // The old level bits are cleared before the new value is shifted in; for example,
                // level 3 sets bits 8 and 9, giving 0x0300.
                grbit = (ushort)((grbit & ~0x0700) | (value << 8));
            }
        }
        internal bool reserved2
        {
            get { return (grbit & (0x1 << 11)) != 0; }
            set
            {
                if (value)
                    grbit |= 0x0800;
                else
                    grbit &= unchecked((ushort)~(0x1 << 11));
            }
        }
        internal bool bCollapsed
        {
            get { return (grbit & (0x1 << 12)) != 0; }
            set
            {
                if (value)
                    grbit |= 0x1000;
                else
                    grbit &= unchecked((ushort)~(0x1 << 12));
            }
        }
        internal byte reserved3
        {
            get { return (byte)(grbit >> 12); }
            set
            {
                if (value > 7)
                    throw new System.ArgumentOutOfRangeException("reserved3", value, Resources.VALUEMUSTFIT3);
                grbit |= (ushort)(value << 12);
            }
        }
    }
}
