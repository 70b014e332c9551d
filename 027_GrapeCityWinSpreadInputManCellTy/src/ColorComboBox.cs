using System.Windows.Forms;
using System.Drawing;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// Allows the selection of a color with a combo box.
    /// </summary>
    internal class ColorComboBox : TypeEditor
    {
        /// <summary>
        /// Initializes a new instance of the ColorComboBox class.
        /// </summary>
        public ColorComboBox() : base(typeof(Color))
        {
            // The editor starts at Color.Empty, the same value ColorEditor uses as its initial
            // restore point.
            this.Value = Color.Empty;
        }
    }
}
