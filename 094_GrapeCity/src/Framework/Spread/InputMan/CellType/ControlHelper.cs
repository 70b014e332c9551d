using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType
{
    /// <summary>Focus moves the input controls make when a key leaves them (Tab, an exit key).</summary>
    internal static class ControlHelper
    {
        /// <summary>
        /// Selects the next (or previous) control in the tab order of the source's form, wrapping
        /// around; returns whether another control got the focus.
        /// </summary>
        public static bool MoveFocus(Control sourceControl, bool forward)
        {
            if (sourceControl == null)
                return false;
            Control container = sourceControl.TopLevelControl ?? sourceControl.Parent;
            if (container == null)
                return false;
            return container.SelectNextControl(sourceControl, forward, true, true, true);
        }
    }
}
