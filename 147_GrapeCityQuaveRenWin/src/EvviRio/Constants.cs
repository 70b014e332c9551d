/*
 * Holds 72, the points per inch, for converting inch measurements to points.
 */
namespace GrapeCity.QuaveRen.Win.EvviRio
{
    internal static class Constants
    {
        internal const float INCHTOPOINT = 72f;
    }
}
