/*
 * Adapts an ICustomBorderDrawer to IItemLayout. Arrange draws the border in the given bounds, and
 * GetLayoutInfo converts the MeasureBorder result into Margins with qp.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal class BorderDrawerAdapter : IItemLayout
    {
        private ICustomBorderDrawer borderDrawer;

        private BorderDrawerAdapter()
        {
        }

        public BorderDrawerAdapter(ICustomBorderDrawer drawer)
        {
            borderDrawer = drawer;
        }

        // Methods
        public void Arrange(RectangleF bounds, ChartRendererBase renderer)
        {
            borderDrawer.DrawBorder(bounds, renderer);
        }

        public Margins GetLayoutInfo()
        {
            return borderDrawer.MeasureBorder().qp();
        }
    }
}
