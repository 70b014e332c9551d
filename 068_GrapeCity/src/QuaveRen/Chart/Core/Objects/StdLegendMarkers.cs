/*
 * Internal copy of the public StdLegendMarker members in the same order, valued 0 to 3.
 */
namespace GrapeCity.QuaveRen.Chart.Core.Objects {
    internal enum StdLegendMarkers {
        None,
        Line,
        Bar,
        Area
    }
}
