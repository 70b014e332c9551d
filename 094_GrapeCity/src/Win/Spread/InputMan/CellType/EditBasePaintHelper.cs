/*
 * Makes an EditBaseCellType whose Format ignores the value passed in and returns whatever text was
 * last assigned, either directly or through the IPaintHelper.FormatText interface property.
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
    class EditBasePaintHelper : EditBaseCellType, IPaintHelper
    {
        internal string FormatText { get; set; }

        /// <summary>
        /// Yields null until FormatText has been assigned.
        /// </summary>
        public override string Format(object obj)
        {
            return this.FormatText;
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
