/*
 * Gives its LayoutMetrics through GetContent and draws itself into the given bounds with a
 * renderer.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Rendering {
    internal interface IRenderable {
        LayoutMetrics GetContent();
        void Render(RectangleF bounds, ChartRendererBase renderer);
    }
}
