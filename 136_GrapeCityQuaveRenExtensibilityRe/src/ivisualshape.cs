/*
 * Shape used for point tests: its bounds, and whether a given point is visible within it.
 */
using GrapeCity.QuaveRen.Extensibility.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IVisualShape
    {
        RectangleFEx GetBounds();
        bool IsVisible(PointFEx point);
    }
}
