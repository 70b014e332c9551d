using System;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Tells the spreadsheet about the input controls: a control raises GcControlCreated when it
    /// is made (GcListBox's constructor), so a listener can set it up for its cells.
    /// </summary>
    internal static class ImEvent
    {
        internal static event EventHandler GcControlCreated;

        internal static void RaiseGcControlCreated(Control control)
        {
            GcControlCreated?.Invoke(control, EventArgs.Empty);
        }
    }
}
