/*
 * Paints the border of a drop-down control. When the system theme is supported on Windows XP or
 * later and the border is Fixed3D, it draws the ListView visual-style background over the whole
 * control. Otherwise it falls back to the standard control border.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;

namespace GrapeCity.Win.Views
{
    internal class DropDownBorder : ControlBorder
    {
        /// <summary>
        /// These are the part and state ids passed to VisualStyleRenderer for the ListView class.
        /// </summary>
        private const int LVP_LISTVIEW = 0;
        private const int LIS_NORMAL = 1;
        private const int LIS_DISABLED = 4;

        protected override void OnPaintControl(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
        {
            // When the control is user-painted, nothing is drawn here.
            if(this.UserPaint)
            {
                return;
            }
            Theme theme = this.UITheme.CreateTheme(this);
            OSInfo info = OSInfo.Current;

            if (theme is SystemTheme
                && theme.IsSupported
                && info.IsAvailable 
                    && info.Name >= OSName.WindowsXP
                        && BorderStyle == System.Windows.Forms.BorderStyle.Fixed3D)
            {
                // A disabled border state selects the disabled visual state. Every other state
                // draws as normal.
                VisualStyleRenderer renderer = new VisualStyleRenderer("ListView", LVP_LISTVIEW, GetBorderState() == ComponentState.Disabled ? LIS_DISABLED : LIS_NORMAL);

                // The rectangle starts at the origin and covers the full control size.
                Rectangle boundsRect = new Rectangle(Point.Empty, Size);                
                renderer.DrawBackground(e.Context.GdiplusGraphics, boundsRect);
            }
            else
            {
                base.OnPaintControl(e);
            }

        }

    }
}
