/*
 * Path fill rules; EvenOdd is an alias of Evenodd, and NonZero, WINDING and Winding are all
 * aliases of Nonzero.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum PathFillType
    {
        Nonzero,
        Evenodd,
        None,
        EvenOdd = Evenodd,
        NonZero = Nonzero,
        WINDING = Nonzero,
        Winding = Nonzero
    }
}
