/*
 * Supplies the light theme's colors for tab strips, navigator buttons, tab pages and MDI button
 * symbols by overriding the ThemeColorTable properties with fixed gray shades. Callers reach it
 * through the shared Default instance. Each property builds a new Color from three equal RGB
 * components on every read, so the table holds no state beyond the single instance.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.Win.PlusPak.Internal.Themes
{
    internal class LightColorTable : ThemeColorTable
    {
        #region Singleton
        static LightColorTable instance = null;
        /// <summary>
        /// Lazily created: the first read of Default constructs the table and stores it in
        /// instance, and later reads return that stored object.
        /// </summary>
        public static LightColorTable Default {
            get {
                if (instance == null)
                {
                    instance = new LightColorTable();
                }
                return instance;
            }
        }
        #endregion

        public override Color TabStripBackColor => Color.FromArgb(240, 240, 240);
        /// <summary>
        /// Normal and disabled navigator backgrounds match the strip's (240,240,240), while tab
        /// pages are pure white, so a page stands out slightly from its strip.
        /// </summary>
        public override Color NavigatorNormalBackColor => Color.FromArgb(240, 240, 240);
        public override Color NavigatorHoverBackColor => Color.FromArgb(217, 217, 217);
        public override Color NavigatorActiveBackColor => Color.FromArgb(200, 200, 200);
        public override Color NavigatorDisabledBackColor => Color.FromArgb(240, 240, 240);
        public override Color NavigatorBorderColor => Color.FromArgb(144, 144, 144);
        public override Color NavigatorDisabledBorderColor => Color.FromArgb(217, 217, 217);
        /// <summary>
        /// This border gray (121,121,121) is the one value identical in the dark table.
        /// </summary>
        public override Color TabControlBorderColor => Color.FromArgb(121, 121, 121);
        public override Color TabPageBackColor => Color.FromArgb(255, 255, 255);
        public override Color TabStripLineHoverColor => Color.FromArgb(217, 217, 217);
        public override Color TabStripLineFocusColor => Color.FromArgb(112, 112, 112);
        public override Color TabStripLineDisabledColor => Color.FromArgb(217, 217, 217);
        /// <summary>
        /// Dark gray text (51,51,51) sits on the light strip; disabled text shares (195,195,195)
        /// with the disabled MDI symbol.
        /// </summary>
        public override Color TabStripForeColor => Color.FromArgb(51, 51, 51);
        public override Color TabStripDisabledForeColor => Color.FromArgb(195, 195, 195);
        public override Color MdiButtonSymbolColor => Color.FromArgb(97, 97, 97);
        public override Color MdiButtonSymbolDisabledColor => Color.FromArgb(195, 195, 195);
    }
}
