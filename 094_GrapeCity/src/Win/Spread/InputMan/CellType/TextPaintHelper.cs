/*
 * Makes a TextCellType whose Format ignores its argument and returns text that can only be set
 * through the IPaintHelper interface, because the backing property is private.
 */
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System.Drawing.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Paint helper
    /// </summary>
    class TextPaintHelper : TextCellType, IPaintHelper
    {
        private string FormatText { get; set; }
        /// <summary>
        /// Returns null until the interface property has been assigned.
        /// </summary>
        public override string Format(object obj)
        {
            return FormatText;
        }
        string IPaintHelper.FormatText
        {
            get
            {
                return FormatText;
            }
            set
            {
                FormatText = value;
            }
        }
    }
}
