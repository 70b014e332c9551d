/*
 * Two spike orientations: Up (0, the default value) and Down (1).
 */
namespace GrapeCity.QuaveRen.Chart.Graphics.Shapes {
    internal enum SpikeDirections {
        Up,
        Down
    }
}
