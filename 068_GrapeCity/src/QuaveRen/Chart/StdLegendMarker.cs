/*
 * Legend marker kinds, valued from None (0) through Area (3).
 */
namespace GrapeCity.QuaveRen.Chart {
    public enum StdLegendMarker {
        None,
        Line,
        Bar,
        Area
    }
}
