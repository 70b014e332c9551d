/*
 * Five bar shapes, from Flat (0) through Box (4).
 */
namespace GrapeCity.QuaveRen.Chart.Core.Objects {
    internal enum BarStyle {
        Flat,
        Cylinder,
        Pyramid,
        Cone,
        Box
    }
}
