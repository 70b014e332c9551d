using System;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The outer edges a cell of a span keeps; the four bits index a 16-entry table
    /// (Left | Top | Right | Bottom).
    /// </summary>
    [Flags]
    internal enum Sides
    {
        None = 0,
        Left = 1,
        Top = 2,
        Right = 4,
        Bottom = 8
    }
}
