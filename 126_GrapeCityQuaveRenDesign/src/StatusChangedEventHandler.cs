using System;

namespace GrapeCity.QuaveRen.Design
{
    /// <summary>
    /// Handler signature for designer status changes, using plain EventArgs.
    /// </summary>
    public delegate void StatusChangedEventHandler(object sender, EventArgs e);
}
