/*
 * Four axis orientations, implicitly 0 for Horizontal through 3 for Radial.
 */
namespace GrapeCity.QuaveRen.Chart.Core.Objects {
    internal enum AxisDirection {
        Horizontal,
        Vertical,
        Depth,
        Radial
    }
}
