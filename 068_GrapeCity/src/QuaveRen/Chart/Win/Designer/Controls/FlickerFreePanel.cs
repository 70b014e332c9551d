/*
 * Sets panel styles so that all painting happens in the paint handler, drawn by the control itself
 * and double-buffered, which cuts redraw flicker.
 */
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
    #region Internal Class FlickerFreePanel
    internal class FlickerFreePanel : Panel
    {
        public FlickerFreePanel( )
        {
            SetStyle( ControlStyles.AllPaintingInWmPaint, true ); 
            SetStyle( ControlStyles.UserPaint, true ); 
            SetStyle( ControlStyles.DoubleBuffer, true ); 
        }
    }
    #endregion InternalClass FlickerFreePanel
}
