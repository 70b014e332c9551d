using System;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Same signature as EventHandler, so any EventHandler-compatible method can be attached.
    /// </summary>
    public delegate void ChangedEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Handles the cell's BeforeCellSetBounds event.
    /// </summary>
    internal delegate void BeforeCellSetBoundsEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Handles the cell's BeforeCalculateWidth event.
    /// </summary>
    internal delegate void BeforeCellCalculateWidthEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Handles the cell's BeforeCalculateHeight event.
    /// </summary>
    internal delegate void BeforeCellCalculateHeightEventHandler(object sender, EventArgs e);
}
