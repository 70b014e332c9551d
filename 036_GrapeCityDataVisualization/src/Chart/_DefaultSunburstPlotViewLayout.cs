/*
 * Sizes and centers a sunburst so its visible sectors fit a target rectangle. The public layout
 * entry first measures the sector shape at a small probe radius to get an upper limit. It then
 * binary-searches a radius, and each trial runs a SunburstLayout over the point-view tree and
 * unions the boxes of all visible sectors. Finally it evens out the gaps on opposite sides by
 * moving the center and runs the layout once more; angles are radians and the inner radius is a
 * fraction of the outer one.
 */
using System;

using System.Collections.Generic;

using GrapeCity.DataVisualization.TypeScript;

using TSExtensions = GrapeCity.DataVisualization.TypeScript;

 

namespace GrapeCity.DataVisualization.Chart

{

 

    public class _DefaultSunburstPlotViewLayout : ISunburstPlotViewLayout

    {

        /// <summary>
        /// Boxes a ring sector by sampling the inner and outer arcs every PI/20 radians from the
        /// start angle, always adding the exact end angle, then taking min and max over the sampled
        /// points; here innerRadius is an absolute length.
        /// </summary>
        private IRectangle _getSectorBounds(IPoint center, double radius, double startAngle, double sweep, double innerRadius)

        {

            var points = new List<IPoint>();

 

            var angle = startAngle;

 

            var endAngle = _Utility._toFixed(startAngle + sweep);

 

            var angles = new List<double>();

 

            while (angle < endAngle)

            {

                angles.push(_Utility._toFixed(angle));

 

                angle += TSExtensions.Math.PI / 20;

            }

 

            angles.push(endAngle);

 

            foreach (var current in angles)

            {

                double cos = TSExtensions.Math.cos(current), sin = TSExtensions.Math.sin(current);

 

                var innerPoint = center.clone();

 

                innerPoint.x += innerRadius * cos;

 

                innerPoint.y += innerRadius * sin;

 

                points.push(innerPoint);

 

                var outerPoint = center.clone();

 

                outerPoint.x += radius * cos;

 

                outerPoint.y += radius * sin;

 

                points.push(outerPoint);

            }

 

            // NaN means no point seen yet, so the first point seeds all four edges.
            double left = double.NaN, right = double.NaN, top = double.NaN, bottom = double.NaN;

 

            foreach (var point in points)

            {

                left = Functions.isNaN(left) ? point.x : TSExtensions.Math.min(point.x, left);

 

                right = Functions.isNaN(right) ? point.x : TSExtensions.Math.max(point.x, right);

 

                top = Functions.isNaN(top) ? point.y : TSExtensions.Math.min(point.y, top);

 

                bottom = Functions.isNaN(bottom) ? point.y : TSExtensions.Math.max(point.y, bottom);

            }

 

            return new _Rectangle(left, top, right - left, bottom - top);

        }

 

        /// <summary>
        /// Depth-first walk adding each visible child's sector box before recursing into it; a
        /// hidden child's subtree is skipped, the parent's own sector is never added, and a null
        /// parent adds nothing.
        /// </summary>
        private void _collectBounds(IHierarchicalPointView parent, List<IRectangle> bounds)

        {

            if (parent != null)

            {

                foreach (var child in parent._children)

                {

                    if ((child as ISunburstPointView)._isVisible())

                    {

                        var pointView = (child as ISunburstPointView);

 

                        var sectorBounds = this._getSectorBounds(pointView._getCenter(), pointView._getRadius(), pointView._getStartAngle(), pointView._getSweep(), pointView._getInnerRadius());

 

                        bounds.push(sectorBounds);

 

                        this._collectBounds(child, bounds);

                    }

                }

            }

        }

 

        /// <summary>
        /// Runs the layout at one trial radius, then unions the boxes built from what each view
        /// reports afterwards, so covert must run first; with no visible sectors it returns a copy
        /// of the rectangle.
        /// </summary>
        private IRectangle _measure(IRender render, IRectangle rectangle, IRenderContext context, IPoint center, double radius, IHierarchicalPointView rootPointView, double startAngle, double sweep, double innerRadius, double? offset)

        {

            var layout = new SunburstLayout();

 

            // The inner radius is scaled here, so 0.5 at radius 100 gives 50.
            layout.covert(rootPointView, center.x, center.y, startAngle, sweep, innerRadius * radius, radius, offset, render);

 

            var boundsList = new List<IRectangle>();

 

            this._collectBounds(rootPointView, boundsList);

 

            IRectangle result = null;

 

            foreach (var bounds in boundsList)

            {

                result = (result == null) ? bounds.clone() : _RectangleUtility._unionOfRectangles(result, bounds.clone());

            }

 

            return result ?? rectangle.clone();

        }

 

        /// <summary>
        /// Binary search in 5-unit steps: bounds wider or taller than the rectangle lower the upper
        /// limit, bounds strictly smaller in both raise the lower limit, and an exact match on a
        /// side stops. Returns the last trial radius and bounds; if no trial runs, bounds stay
        /// null. Example: limits 0 and 150 try 75, and if too wide then 35.
        /// </summary>
        private List<object> _fitRadius(IRender render, IRectangle rectangle, IRenderContext context, IPoint center, double minRadius, double maxRadius, IHierarchicalPointView rootPointView, double startAngle, double sweep, double innerRadius,

            double? offset)

        {

            IRectangle bounds = null;

 

            double radius = minRadius;

 

            double lower = minRadius, upper = maxRadius;

 

            while (lower <= upper)

            {

                radius = ((upper - lower) / 2) + lower;

 

                bounds = this._measure(render, rectangle, context, center, radius, rootPointView, startAngle, sweep, innerRadius, offset);

 

                if (bounds.width > rectangle.width)

                {

                    upper = radius - 5;

 

                    continue;

                }

 

                if (bounds.height > rectangle.height)

                {

                    upper = radius - 5;

 

                    continue;

                }

 

                if (!(bounds.width < rectangle.width) || !(bounds.height < rectangle.height))

                {

                    break;

                }

 

                lower = radius + 5;

            }

 

            return new List<object> { radius, bounds };

        }

 

        /// <summary>
        /// Moves the center by half the net gap per axis, in place. Example: leftGap 10 and
        /// rightGap -30 give shift 20; 10 is not above 30, so x grows by 10, leaving gaps 20 and
        /// -20.
        /// </summary>
        private IPoint _adjustCenter(IPoint center, double leftGap, double rightGap, double topGap, double bottomGap)

        {

            var horizontalShift = TSExtensions.Math.abs(leftGap + rightGap);

 

            if (leftGap > TSExtensions.Math.abs(rightGap))

            {

                center.x -= horizontalShift * 0.5;

            }

            else

            {

                center.x += horizontalShift * 0.5;

            }

 

            var verticalShift = TSExtensions.Math.abs(topGap + bottomGap);

 

            if (topGap > TSExtensions.Math.abs(bottomGap))

            {

                center.y -= verticalShift * 0.5;

            }

            else

            {

                center.y += verticalShift * 0.5;

            }

 

            return center;

        }

 

        public void _layout(IRender render, IRectangle rectangle, IRenderContext context, IHierarchicalPointView rootPointView, double startAngle,

            double sweep, double innerRadius, double? offset)

        {

            IPoint center = new _Point(rectangle.left + (rectangle.width / 2), rectangle.top + (rectangle.height / 2));

 

            double radius = 25;

 

            var area = rectangle.clone();

 

            var sectorBounds = this._getSectorBounds(center, radius, startAngle, sweep, innerRadius * radius);

 

            // Scales the probe so the bare sector would just fill the area: a full circle probes
            // 50 by 50, so 400 by 300 gives min(8, 6) * 25 = 150.
            double maxRadius = TSExtensions.Math.min(area.width / sectorBounds.width, area.height / sectorBounds.height) * radius;

 

            double minRadius = 0;

 

            var fit = this._fitRadius(render, area, context, center, minRadius, maxRadius, rootPointView, startAngle, sweep, innerRadius, offset);

 

            radius = (double)fit[0];

 

            var fitBounds = (IRectangle)fit[1];

 

            // Null when the search ran no trial; the center then stays mid-rectangle.
            if (fitBounds != null)

            {

                center = new _Point(center.x - fitBounds.left, center.y - fitBounds.top);

 

                var bounds = this._measure(render, area, context, center, radius, rootPointView, startAngle, sweep, innerRadius, offset);

 

                if (bounds != null)

                {

                    double leftGap = bounds.left - area.left, rightGap = bounds.right - area.right, topGap = bounds.top - area.top, bottomGap = bounds.bottom - area.bottom;

 

                    center = this._adjustCenter(center, leftGap, rightGap, topGap, bottomGap);

                }

            }

 

            // Needed because the last measurement used the center before adjustment.
            var layout = new SunburstLayout();

 

            layout.covert(rootPointView, center.x, center.y, startAngle, sweep, innerRadius * radius, radius, offset, render);

        }

    }

 

}
