/*
 * Draws a button's double-arrow symbol by handing the graphics, target rectangle, button state,
 * arrow direction and foreground colour to CalendarHelper.
 */
using System.Drawing;
using Spread = GrapeCity.Win.Spread;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using GrapeCity.Win.Spread.InputMan.CellType;
using CellType = GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;

namespace GrapeCity.Win.Views
{
    internal class ButtonHelper
    {
        #region Draw
       
        internal static void Draw(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics g32, Rectangle leftArrowRectangle, GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ButtonState buttonState, GrapeCity.Win.Spread.InputMan.CellType.SymbolDirection symbolDirection, Color forColor, Color backColor)
        {
            // The flat style is fixed to Standard, so callers of this helper cannot pick another
            // style. The rectangle is passed on exactly as given.
            CalendarHelper.DrawDoubleArrow(g32, System.Windows.Forms.FlatStyle.Standard, leftArrowRectangle, buttonState, symbolDirection, forColor);
        }
        #endregion

    }
}
