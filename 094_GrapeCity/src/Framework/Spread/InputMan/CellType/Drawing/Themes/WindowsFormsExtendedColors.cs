using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes
{
    /// <summary>
    /// Represents an extended professional color table.
    /// </summary>
    internal class ExtendedProfessionalColorTable : ProfessionalColorTable
    {
        /// <summary>
        /// Gets the color of the drop down button that is being pressed.
        /// </summary>
        /// <returns>
        /// A <see cref="ColorTable.DropDownButtonForeColor"/> object. 
        /// </returns>
        public Color DropDownButtonMouseDownForeColor
        {
            // Looked up through the framework's internal color lookup by reflection, so it follows
            // the active professional palette.
            get
            {
                return ColorTableHelper.FromKnownColor(this, KnownColors.msocbvcrCBCtlTextMouseDown);
            }
        }

        /// <summary>
        /// Gets the color of the drop down button that not being pressed.
        /// </summary>
        /// <returns>
        /// A <see cref="ColorTable.DropDownButtonForeColor"/> object. 
        /// </returns>
        public Color DropDownButtonForeColor
        {
            get
            {
                // The non-pressed drop-down text uses the mouse-over text color.
                return ColorTableHelper.FromKnownColor(this, KnownColors.msocbvcrCBCtlTextMouseOver);
            }
        }
        /// <summary>
        /// Gets the color of the disabled fore color.
        /// </summary>
        /// <returns>
        /// A <see cref="ColorTable.ButtonDisabledForeColor"/> object. 
        /// </returns>
        public Color ButtonDisabledForeColor
        {
            get
            {
                // Disabled button colors come straight from system colors, not the professional
                // palette.
                return SystemColors.ControlDark;
            }
        }

        /// <summary>
        /// Gets the color of the disabled back color.
        /// </summary>
        /// <returns>
        /// A <see cref="ColorTable.ButtonDisabledBackColor"/> object. 
        /// </returns>
        public Color ButtonDisabledBackColor
        {
            get
            {
                return SystemColors.Control;
            }
        }

        /// <summary>
        /// Reuses the tool strip border so normal borders match tool strips.
        /// </summary>
        public Color NormalBorderColor
        {
            get
            {
                return ToolStripBorder;
            }
        }

        public Color NormalBorderDisabledColor
        {
            get
            {
                return SystemColors.ControlDark;
            }
        }
    }

    internal static class ExtendedProfessionalColors
    {
        /// <summary>
        /// Gets a ProfessionalColorTable that uses the KnownColors enum to
        /// determine the color of display elements.
        /// </summary>
        /// <returns>
        /// A ProfessionalColorTable object.
        /// </returns>
        [ThreadStaticAttribute()]
        private static ExtendedProfessionalColorTable _professionalColorTable;

        public static ExtendedProfessionalColorTable ColorTable
        {
            get
            {
                // The table is built on first use on each thread and reused afterwards.
                if (_professionalColorTable == null)
                    _professionalColorTable = new ExtendedProfessionalColorTable();
                return _professionalColorTable;

            }
        }
    }

}
