/*
 * Bit flags that select border edges, so members combine with OR.
 */
namespace GrapeCity.Documents.Excel
{
    using System;

    [Flags]
    internal enum BorderEdges
    {
        None = 0,
        Left = 1,
        Right = 2,
        Top = 4,
        Bottom = 8,
        Horizontal = 0x10,
        Vertical = 0x20,
        Diagonal = 0x40,
        DiagonalDown = 0x80,
        DiagonalUp = 0x100,
        Outline = 0x200,
        /// <summary>
        /// All is 0x3ff, which sets every defined bit from Left through Outline.
        /// </summary>
        All = 0x3ff
    }
}
