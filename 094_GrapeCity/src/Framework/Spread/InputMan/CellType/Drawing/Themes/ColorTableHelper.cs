using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes
{
    /// <summary>
    /// Provides access to the internal FromKnownColor method of the ProfessionalColorTable class.
    /// </summary>
    internal static class ColorTableHelper
    {
        #region Fields
        private static MethodInfo _FromKnownColor;
        #endregion

        #region Constructors
        static ColorTableHelper()
        {
            // Resolved once for the whole process. Invoke needs the non-public flags because the
            // method is internal to ProfessionalColorTable.
            _FromKnownColor = typeof(ProfessionalColorTable).GetMethod("FromKnownColor", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.IgnoreCase);
            return;
        }
        #endregion

        #region Interface
        /// <summary>
        /// Converts the given KnownColor to an actual ProfessionalColorTable color.
        /// </summary>
        /// <param name="colorTable">The target color table.</param>
        /// <param name="color">The value to convert.</param>
        public static Color FromKnownColor(ProfessionalColorTable colorTable, KnownColors color)
        {
            // The value is boxed and passed as the single argument. The result is unboxed as a
            // Color.
            return (Color)_FromKnownColor.Invoke(colorTable, new object[] { color });
        }
        #endregion
    }
}
