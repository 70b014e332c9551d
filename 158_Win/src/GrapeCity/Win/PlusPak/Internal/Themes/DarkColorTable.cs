/*
 * Supplies the dark theme's colors for tab strips, navigator buttons, tab pages and MDI button
 * symbols by overriding the ThemeColorTable properties with fixed gray shades. Callers reach it
 * through the shared Default instance. Each property builds a new Color from three equal RGB
 * components on every read, so the table holds no state beyond the single instance.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.Win.PlusPak.Internal.Themes
{
    internal class DarkColorTable : ThemeColorTable
    {
        #region Singleton
        static DarkColorTable instance = null;
        /// <summary>
        /// Lazily created: the first read of Default constructs the table and stores it in
        /// instance, and later reads return that stored object.
        /// </summary>
        public static DarkColorTable Default {
            get {
                if (instance == null)
                {
                    instance = new DarkColorTable();
                }
                return instance;
            }
        }
        #endregion

        /// <summary>
        /// Normal and disabled navigator backgrounds both use the strip's near-black (10,10,10), so
        /// a disabled navigator is set apart only by its border and text colors.
        /// </summary>
        public override Color TabStripBackColor => Color.FromArgb(10, 10, 10);
        public override Color NavigatorNormalBackColor => Color.FromArgb(10, 10, 10);
        public override Color NavigatorHoverBackColor => Color.FromArgb(47, 46, 46);
        public override Color NavigatorActiveBackColor => Color.FromArgb(64, 64, 64);
        public override Color NavigatorDisabledBackColor => Color.FromArgb(10, 10, 10);
        public override Color NavigatorBorderColor => Color.FromArgb(217, 217, 217);
        public override Color NavigatorDisabledBorderColor => Color.FromArgb(66, 66, 66);
        public override Color TabControlBorderColor => Color.FromArgb(121, 121, 121);
        public override Color TabPageBackColor => Color.FromArgb(10, 10, 10);
        public override Color TabStripLineHoverColor => Color.FromArgb(85, 85, 85);
        public override Color TabStripLineFocusColor => Color.FromArgb(217, 217, 217);
        public override Color TabStripLineDisabledColor => Color.FromArgb(66, 66, 66);
        /// <summary>
        /// Text is pure white on the near-black strip, while disabled text, lines and borders drop
        /// to (66,66,66), close to the background.
        /// </summary>
        public override Color TabStripForeColor => Color.FromArgb(255, 255, 255);
        public override Color TabStripDisabledForeColor => Color.FromArgb(66, 66, 66);
        public override Color MdiButtonSymbolColor => Color.FromArgb(195, 195, 195);
        public override Color MdiButtonSymbolDisabledColor => Color.FromArgb(65, 65, 65);
    }
}
