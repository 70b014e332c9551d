/*
 * Combinable numeric font variant bits, one power of two per member; Normal sets none, so values
 * can be ORed.
 */
using System;
namespace GrapeCity.Documents.Svg
{
    [Flags]
    internal enum SvgFontVariantNumeric
    {
        Normal = 0,
        LiningNums = 1,
        OldStyleNums = 2,
        ProportionalNums = 4,
        TabularNums = 8,
        DiagonalFractions = 16,
        StackedFractions = 32,
        Ordinal = 64,
        SlashedZero = 128,
    }
}
