/*
 * Public legend marker kinds whose values, None through Area at zero to three, match the internal
 * StdLegendMarkers.
 */
namespace GrapeCity.QuaveRen.Chart
{
    public enum StdLegendMarker
    {
        None = 0,
        Line = 1,
        Bar = 2,
        Area = 3
    }
}
