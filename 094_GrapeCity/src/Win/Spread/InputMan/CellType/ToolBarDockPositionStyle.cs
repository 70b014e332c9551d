/*
 * Four dock edges, with Left as the default zero value.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal enum ToolBarDockPositionStyle
    {
        Left,
        Right,
        Top,
        Bottom,
    }
}
