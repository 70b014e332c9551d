/*
 * Places a sunburst at the middle of the rectangle with a radius that is a fixed fraction of half
 * the shorter side, with no fitting step.
 */
using GrapeCity.DataVisualization.TypeScript;

 

namespace GrapeCity.DataVisualization.Chart

{

    public class _SunburstPlotViewLayout : ISunburstPlotViewLayout

    {

        private readonly double _radius;

 

        public _SunburstPlotViewLayout(double radius)

        {

            this._radius = radius;

        }

 

        public void _layout(IRender render, IRectangle rectangle, IRenderContext context, IHierarchicalPointView rootPointView, double startAngle,

            double sweep, double innerRadius, double? offset)

        {

            var center = new _Point(rectangle.left + (rectangle.width / 2), rectangle.top + (rectangle.height / 2));

 

            // Example: 400 by 300 with fraction 0.8 gives 150 * 0.8 = 120, and an inner fraction
            // of 0.5 puts the inner edge at 60.
            double radius = Math.min(rectangle.width / 2, rectangle.height / 2) * this._radius;

 

            var layout = new SunburstLayout();

 

            layout.covert(rootPointView, center.x, center.y, startAngle, sweep, innerRadius * radius, radius, offset, render);

        }

    }

 

}
