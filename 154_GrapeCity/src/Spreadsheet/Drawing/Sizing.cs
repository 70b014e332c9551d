using System;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// Which sides of a shape the user may resize (bits tested with &amp;); written as the byte "size"
    /// attribute when not HeightAndWidth, the default. Chart parts take None.
    /// </summary>
    [Flags]
    public enum Sizing : byte
    {
        None = 0,
        Width = 1,
        Height = 2,
        HeightAndWidth = Width | Height,
    }
}
