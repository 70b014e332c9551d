/*
 * How joined line segments meet at their corners; Miter is value 0.
 */
namespace GrapeCity.QuaveRen.Chart.Core.Objects {
    public enum LineJoin {
        Miter,
        Bevel,
        Round,
        MiterClipped
    }
}
