/*
 * A shape exposing its bounding rectangle and an IsVisible check that takes a single point.
 */
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IVisualShape
    {
        GrapeCity.QuaveRen.Extensibility.Drawing.RectangleFEx GetBounds();
        bool IsVisible(GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx point);
    }
}
