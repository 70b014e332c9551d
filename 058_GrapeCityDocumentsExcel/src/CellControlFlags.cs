/*
 * Bit flags that select cell control features; members combine with OR.
 */
namespace GrapeCity.Documents.Excel
{
    using System;

    [Flags]
    internal enum CellControlFlags
    {
        None = 0,
        ShowEllipsis = 1,
        ShowTip = 2,
        TabStop = 4,
        CellButtons = 8,
        DropDowns = 0x10,
        LableData = 0x20,
        WaterMark = 0x40,
        CellPadding = 0x80,
        Decoration = 0x100,
        BackgroundImage = 0x200,
        Mask = 0x400,
        ImageLayout = 0x800,
        /// <summary>
        /// All is 0xfff, the twelve single bits ShowEllipsis through ImageLayout.
        /// </summary>
        All = 0xfff
    }
}
