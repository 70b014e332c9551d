/*
 * Lists the symbols a painter can draw, with None at -1 below the zero-based kinds, and the four
 * directions a symbol can point.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing
{
    internal enum Symbols
    {
        None =  -1,
        Arrow = 0,
        ArrowUnderline = 1,
        ArrowDoubleUnderline = 2,
        ArrowThickUnderline = 3,
        ArrowOverline = 4,
        ArrowDoubleOverline = 5,
        ArrowThickOverline = 6,
        DoubleArrow = 7,
        Dot = 8,
        ZoomIn = 9,
        ZoomOut = 10,
    }

    internal enum SymbolDirection
    {
        Left, 
        Up, 
        Right,
        Down
    }
}
