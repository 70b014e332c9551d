/*
 * An axis line view whose drawing opens and then restores a render transform, drawing nothing in
 * between.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LineAxisLineView: _BaseAxisLineView
    {
        public _LineAxisLineView(IAxisView axisView):base(axisView)
        {

        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            render.beginTransform();
            render.restoreTransform();
        }
    }
}
