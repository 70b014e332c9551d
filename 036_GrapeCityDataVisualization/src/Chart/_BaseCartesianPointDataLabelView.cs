/*
 * Provides data-label views for points on cartesian and radial plots. The base class picks a
 * default stroke color from the point. The radial class supplies the radius at which the label
 * sits and chooses between automatic and outside text placement. The polygonal class replaces the
 * circular radius with the distance to the straight edge between the two axis ticks around the
 * angle.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;
    using GrapeCity.DataVisualization.TypeScript;

    #region chart/main/component/point

    public abstract class _BaseCartesianPointDataLabelView<TPointView> : _BasePointDataLabelView<TPointView>
        where TPointView : ICartesianPointView
    {
        public _BaseCartesianPointDataLabelView(TPointView pointView, IDataLabelContent content, IPlotConfigTextOption option) :
            base(pointView, content, option)
        {
        }

        protected override IColor _defaultStrokeColor()
        {
            // The legend color takes precedence; the series color is used only when the point
            // reports no legend color.
            var color = this._pointView._getLegendColor();
            if (color == null)
            {
                color = this._pointView._getCartesianSeriesView().color;
            }
            return color;
        }
    }

    public abstract class _RadialCartesianPointDataLabelView<TPointView> : _BaseCartesianPointDataLabelView<TPointView>
        where TPointView : ICartesianPointView
    {
        public _RadialCartesianPointDataLabelView(TPointView pointView, IDataLabelContent content, IPlotConfigTextOption option) :
            base(pointView, content, option)
        {
        }

        /// <summary>
        /// Returns null when there is no radial axis, so callers must handle a missing radius;
        /// sweep is unused here and matters only to overrides.
        /// </summary>
        protected virtual double? _calculateRadius(IRadialAxisView axisY, double sweep)
        {
            if (axisY == null)
            {
                return null;
            }

            return axisY._radius;
        }

        /// <summary>
        /// Shifts the anchor (x, y) by the label size toward the side the angle points to, then
        /// compares its squared distance from the centre with the squared radius. Example: centre
        /// (0,0), radius 100 and sweep 0 give pt (100,0), and y is left unchanged because pt.y
        /// equals center.y; x = 90 with width 20 becomes 110, and since 110² &gt; 100² the result
        /// is Outside.
        /// </summary>
        protected TextPosition _calculateTextAutoPositionBy(double x, double y, IPoint center, double radius, double sweep, ISize labelSize)
        {
            var pt = new _Point(center.x + Math.cos(sweep) * radius, center.y + Math.sin(sweep) * radius);

            if (pt.x > center.x)
            {
                x += labelSize.width;
            }
            else if (pt.x < center.x)
            {
                x -= labelSize.width;
            }

            if (pt.y > center.y)
            {
                y += labelSize.height;
            }
            else if (pt.y < center.y)
            {
                y -= labelSize.height;
            }

            if ((x - center.x) * (x - center.x) + (y - center.y) * (y - center.y) > radius * radius)
            {
                return TextPosition.Outside;
            }

            return TextPosition.Auto;
        }
    }

    public class _SymbolPolygonalCartesianPointDataLabelView : _SymbolRadialCartesianPointDataLabelView
    {
        public _SymbolPolygonalCartesianPointDataLabelView(ISymbolCartesianPointView pointView, IDataLabelContent content, IPlotConfigTextOption option) :
            base(pointView, content, option)
        {
        }

        protected override double? _calculateRadius(IRadialAxisView axisY, double sweep)
        {
            if (axisY == null)
            {
                return null;
            }

            var startAngle = axisY._startAngle();
            var endAngle = startAngle + axisY._sweep;

            // Angles outside the axis span give no radius.
            if (sweep < startAngle || sweep > endAngle)
            {
                return null;
            }

            // Finds the ticks on either side of sweep: startIdx ends as the last tick at or below
            // it, and endIdx as the first tick above it, staying at the last tick if none is
            // above.
            var ticks = axisY._scaleModel._ticks();
            var startIdx = 0;
            var endIdx = ticks.Count - 1;
            for (var j = 0; j < ticks.Count; j++)
            {
                var tick = ticks.get<double>(j);
                var position = axisY._scaleModel._value(tick);
                if (position > sweep)
                {
                    endIdx = j;
                    break;
                }
                else
                {
                    startIdx = j;
                }
            }
            var startValue = (double)axisY._scaleModel._value(ticks.get<double>(startIdx));
            var endValue = (double)axisY._scaleModel._value(ticks.get<double>(endIdx));
            var lineLength = (endValue) - (startValue);
            var currentAngle = lineLength / 2;

            // The edge midpoint lies at radius × cos(half), and a ray offset from the midpoint by
            // angle θ meets the edge at that distance / cos(θ). Example: ticks at 0 and π/2 with
            // sweep π/4 give half = π/4 and θ = 0, so the result is about 0.707 × radius.
            return Math.cos(currentAngle) / Math.cos(Math.abs(endValue - sweep - currentAngle)) * axisY._radius;
        }
    }

    #endregion
}
