/*
 * Reports layout margins and arranges an item within a given rectangle.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal interface IItemLayout
    {
        Margins GetLayoutInfo();
        void Arrange(RectangleF area, ChartRendererBase mouseState);
    }
}
