/*
 * Combinable East Asian font variant bits, each member its own power of two; Normal sets no bits.
 */
using System;
namespace GrapeCity.Documents.Svg
{
    [Flags]
    internal enum SvgFontVariantEastAsian
    {
        Normal = 0,
        Jis78 = 1,
        Jis83 = 2,
        Jis90 = 4,
        Jis04 = 8,
        Simplified = 16,
        Traditional = 32,
        FullWidth = 64,
        ProportionalWidth = 128,
        Ruby = 256,
    }
}
