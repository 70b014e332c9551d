/*
 * Chooses whether tab sizes are counted in pixels or in characters.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
    internal enum TabUnit
    {
        Pixel = 0, 
        Character = 1
    }
}
