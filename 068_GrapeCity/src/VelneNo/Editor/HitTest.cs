/*
 * Bit flags naming the areas a hit-tested point falls in, each a separate power of two so one
 * result can carry several, such as Text | Selection, which is 0x30.
 */
namespace VelneNo.Editor
{
    using System;

    [Flags]
    internal enum HitTest
    {
        /// <summary>
        /// None (0) means no flag is set; Above, Below, Left and Right occupy the four lowest bits.
        /// </summary>
        None = 0x0,
        Above = 0x1,
        Below = 0x2,
        Left = 0x4,
        Right = 0x8,
        Text = 0x10,
        Selection = 0x20,
        BeyondEol = 0x40,
        BeyondEof = 0x80,
        Gutter = 0x100,
        Margin = 0x200,
        GutterImage = 0x400,
        BookMark = 0x800,
        OutlineArea = 0x1000,
        OutlineImage = 0x2000,
        OutlineButton = 0x4000,
        LineModificator = 0x8000,
        LineNumber = 0x10000,
        HyperText = 0x20000,
        Page = 0x40000,
        PageWhiteSpace = 0x80000
    }
}
