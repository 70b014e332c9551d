using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A cell type that takes any input as the general type does (the ribbon lets the formula
    /// parser judge its text) and cuts text too long for its cell as StringTrim says.
    /// </summary>
    public class UniversalCellType : GeneralCellType
    {
        public StringTrimming StringTrim { get; set; }

        protected override TextFormatFlags TrimFlags
        {
            get
            {
                switch (StringTrim)
                {
                    case StringTrimming.EllipsisCharacter: return TextFormatFlags.EndEllipsis;
                    case StringTrimming.EllipsisWord: return TextFormatFlags.WordEllipsis;
                    case StringTrimming.EllipsisPath: return TextFormatFlags.PathEllipsis;
                    default: return TextFormatFlags.Default;
                }
            }
        }
    }
}
