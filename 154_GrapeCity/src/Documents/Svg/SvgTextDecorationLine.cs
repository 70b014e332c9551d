/*
 * Combinable text decoration lines, one bit each; None sets no bits.
 */
using System;
namespace GrapeCity.Documents.Svg
{
    [Flags]
    internal enum SvgTextDecorationLine
    {
        None = 0,
        Underline = 1,
        Overline = 2,
        LineThrough = 4,
        Blink = 8,
    }
}
