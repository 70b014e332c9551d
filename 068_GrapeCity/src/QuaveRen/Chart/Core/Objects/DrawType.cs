/*
 * Whether a shape is outlined, filled or both; Outline is default(DrawType).
 */
namespace GrapeCity.QuaveRen.Chart.Core.Objects {
    internal enum DrawType {
        Outline,
        Filled,
        Both
    }
}
