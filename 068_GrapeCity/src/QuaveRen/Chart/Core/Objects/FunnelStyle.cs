/*
 * Funnel rendering choice: Flat (0) by default, or Cylinder (1).
 */
namespace GrapeCity.QuaveRen.Chart.Core.Objects {
    internal enum FunnelStyle {
        Flat,
        Cylinder
    }
}
