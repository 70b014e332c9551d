/*
 * Declares the handler signature for events that carry an ElementMessageEventArgs.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Diagnostics
{
    internal delegate void ElementMessageEventHandler(object sender, ElementMessageEventArgs e);
}
