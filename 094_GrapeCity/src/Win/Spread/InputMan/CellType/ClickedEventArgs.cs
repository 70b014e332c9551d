using System;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Handles a click on an item of a <see cref="PickerControl"/> (the picker's SelectedIndexChanged).
    /// </summary>
    internal delegate void ClickedEventHandler(object sender, ClickedEventArgs e);

    /// <summary>
    /// The data of a picker item click; its handlers read the picker's selection, not the args.
    /// </summary>
    internal class ClickedEventArgs : EventArgs
    {
    }
}
