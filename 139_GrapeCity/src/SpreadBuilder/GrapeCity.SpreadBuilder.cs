/*
 * Models one column of a sheet by its owner and index. The width is not kept in this object; it is
 * read from and written to the owner sheet's ColInfos, converting between the caller's value and a
 * stored ushort in 1/256 units.
 */
namespace GrapeCity.SpreadBuilder
{
    public class DDColumn
    {
        internal short m_column;
        internal DDSheet m_ownerSheet;
        internal int m_iWidth;

        internal DDColumn(DDSheet ownerSheet, short column)
        {
            m_ownerSheet = ownerSheet;
            m_column = column;
        }

        public short Column
        {
            get
            {
                return m_column;
            }
        }

        public DDSheet OwnerSheet
        {
            get
            {
                return m_ownerSheet;
            }
        }

        public int Width
        {
            get
            {
                // The stored value times the constant, divided by 256, is rounded to a whole
                // number.
                return (int)global::System.Math.Round((double)OwnerSheet.ColInfos.GetColumnWidth(m_column) * BiffColInfos.EXCELTWIPSPERCHARACTERWIDTH / 256, 0);
            }
            set
            {
                double units = value * 256.0 / BiffColInfos.EXCELTWIPSPERCHARACTERWIDTH;
                // 65535 is the largest ushort, so larger widths throw before the cast below can
                // overflow.
                if (units > 65535)
                {
                    throw new global::System.ArgumentOutOfRangeException(QuaveRen.SpreadBuilder.Compression.ResourceStrings.GetString(12406), (object)value, Resources.LocalizedText112);
                }
                // The cast drops the fraction, so reading Width back can differ slightly from the
                // value set.
                ushort width = (ushort)(units);
                OwnerSheet.ColInfos.SetColumnWidth(m_column, width);
            }
        }
    }
}
