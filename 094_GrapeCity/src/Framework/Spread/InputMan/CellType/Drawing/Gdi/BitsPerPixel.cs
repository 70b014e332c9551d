/*
 * Enumerates bitmap colour depths, each value equal to its bit count; zero leaves the depth to the
 * pixel format.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
    internal enum BitsPerPixel
    {
        SpecifiedByFormat = 0,
        Bits1Monochrome = 1,
        Bits4Colors16 = 4,
        Bits8Colors256 = 8,
        Bits16TrueColors = 16,
        Bits24TrueColors = 24,
        Bits32TrueColors = 32,
    }
}
