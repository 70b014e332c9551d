/*
 * Mutable pair of integer grid coordinates; the default value is (0, 0).
 */
namespace GrapeCity.QuaveRen.Chart.Rendering {
    internal struct GridPosition {
        public int X;
        public int Y;
    }
}
