/*
 * Places a radial Sankey coordinate system inside a given rectangle by choosing a center point and
 * a radius. `_layoutCoordinateSystemView` first measures the band at a probe radius of 25 with
 * `_layoutRadius`, which gives an upper limit for the radius. It then searches between zero and
 * that limit with the list-returning `_layoutOverlap`. That search calls the rectangle-returning
 * `_layoutOverlap` repeatedly; each call lays out the plot list and unions the plots' shape
 * bounds. The winning center and radius are then adjusted by the inner minimum size option, the
 * context's plots margin rectangle, or the amount the plots overflow the bounds. When the view is
 * a polar layout model, each overlap call writes center and radius into the view, so the last call
 * decides the view's final state.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using Math = GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Registers itself as a layout plugin and also builds layout policies; `queryInterface`
    /// returns this same instance for both roles.
    /// </summary>
    public class _SankeyRadialCoordinateSystemLayoutPlugin : _BaseCoordinateSystemViewLayoutPolicy<ISankeyRadialCoordinateSystemView>, ICoordinateSystemViewLayoutPolicy, ICoordinateSystemViewLayoutPolicyBuilder, IQueryInterface, IPlugin
    {
        public _SankeyRadialCoordinateSystemLayoutPlugin()
        {
            this.name = "SankeyRadialCoordinateSystemLayout";
            this.type = "layout";
            this.priority = 0;
        }

        /// <summary>
        /// Returns null for any view that is not a radial Sankey view.
        /// </summary>
        protected override ISankeyRadialCoordinateSystemView _convertCoordinateSystemView(ICoordinateSystemView view)
        {
            if (view is ISankeyRadialCoordinateSystemView)
                return view as ISankeyRadialCoordinateSystemView;
            return null;
        }

        protected override ICoordinateSystemLayoutResult _layoutCoordinateSystemView(ISankeyRadialCoordinateSystemView coordinateSystemView, IRender render, IRenderContext context, IRectangle rectangle)
        {
            // Starting center is offset from the top-left by a sixteenth of each side; a 320x160
            // rectangle at the origin gives (20, 10).
            IPoint innerCenter = new _Point(rectangle.left + rectangle.width / 16, rectangle.top + rectangle.height / 16);
            var radius = 25.0;
            var bounds = rectangle.clone();
            // Measures the band at the probe radius, then scales that radius by the tighter ratio:
            // a 50x50 probe band inside 320x160 bounds gives min(6.4, 3.2) * 25 = 80.
            var radiusRectangle = this._layoutRadius(coordinateSystemView, innerCenter, radius);
            var maxRadius = Math.min(bounds.width / radiusRectangle.width, bounds.height / radiusRectangle.height) * radius;
            var minRadius = 0.0;

            // Result is a two-item list holding the radius and then the rectangle, hence the casts
            // below.
            var results = this._layoutOverlap(render, bounds, context, innerCenter, minRadius, maxRadius, coordinateSystemView);

            radius = (double)results[0];
            var layoutRectangle = (IRectangle)results[1];

            // The rectangle stays null only when the search loop never ran, i.e. maxRadius is
            // below zero or NaN; then the initial center and the zero radius are returned
            // directly.
            if (layoutRectangle != null)
            {
                // Moves the center by the measured rectangle's left and top, so a layout that
                // started at x = 5 shifts the center left by 5.
                innerCenter = new _Point(innerCenter.x - layoutRectangle.left, innerCenter.y - layoutRectangle.top);

                var innerMinSize = coordinateSystemView._getDefinition()._plotAreaOption.innerMinSize;
                IRectangle innerPlotAreaRectangle = new _Rectangle(innerCenter.x - radius, innerCenter.y - radius, radius * 16, radius * 16);
                var plotsMarginRectangle = context._plotsMarginRectangle;

                // The minimum size is honoured only when the context has no plots margin
                // rectangle; a margin rectangle takes precedence.
                if (innerMinSize != null)
                {
                    if (plotsMarginRectangle == null)
                    {
                        innerPlotAreaRectangle = this._adjustInnerRectangle(innerPlotAreaRectangle, rectangle, innerMinSize);
                        if (innerPlotAreaRectangle != null)
                        {
                            var width = innerPlotAreaRectangle.right - innerPlotAreaRectangle.left;
                            var height = innerPlotAreaRectangle.bottom - innerPlotAreaRectangle.top;
                            // Radius becomes 0.47 of the shorter side and the center sits on the
                            // longer axis; a 200x100 rectangle gives radius 47, center x = left +
                            // 94 and y = top + 47.
                            radius = Math.min(width, height) * 0.47;
                            if (width > height)
                            {
                                innerCenter.x = innerPlotAreaRectangle.left + innerPlotAreaRectangle.width * 0.47;
                                innerCenter.y = innerPlotAreaRectangle.top + radius;
                            }
                            else
                            {
                                innerCenter.x = innerPlotAreaRectangle.left + radius;
                                innerCenter.y = innerPlotAreaRectangle.top + innerPlotAreaRectangle.height * 0.47;
                            }
                        }
                    }
                }

                if (plotsMarginRectangle != null)
                {
                    // Clamps the inner rectangle in place, then recomputes radius and center from
                    // the clamped size in the same way as for the minimum size.
                    _applyPlotsMarginRectangle(innerPlotAreaRectangle, plotsMarginRectangle);
                    {
                        var width = innerPlotAreaRectangle.right - innerPlotAreaRectangle.left;
                        var height = innerPlotAreaRectangle.bottom - innerPlotAreaRectangle.top;
                        radius = Math.min(width, height) * 0.47;
                        if (width > height)
                        {
                            innerCenter.x = innerPlotAreaRectangle.left + innerPlotAreaRectangle.width * 0.47;
                            innerCenter.y = innerPlotAreaRectangle.top + radius;
                        }
                        else
                        {
                            innerCenter.x = innerPlotAreaRectangle.left + radius;
                            innerCenter.y = innerPlotAreaRectangle.top + innerPlotAreaRectangle.height * 0.47;
                        }
                    }
                    // The returned rectangle is discarded; the call still re-lays out the plots
                    // and stores the final center and radius on the view.
                    this._layoutOverlap(render, bounds, context, innerCenter, radius, coordinateSystemView);
                }
                else
                {
                    // Lays out at the final center and radius to measure how far the plots reach
                    // past the bounds.
                    var overlapRectangle = this._layoutOverlap(render, bounds, context, innerCenter, radius, coordinateSystemView);

                    if (overlapRectangle == null)
                        return new _CoordinateSystemLayoutResult(new _Rectangle(innerCenter.x - radius, innerCenter.y - radius, radius * 16, radius * 16), null);

                    // Each offset is an edge of the overlap rectangle minus the matching bound
                    // edge; for example, a positive right or bottom offset means the plots extend
                    // past that side.
                    var leftOffset = overlapRectangle.left - bounds.left;
                    var rightOffset = overlapRectangle.right - bounds.right;
                    var topOffset = overlapRectangle.top - bounds.top;
                    var bottomOffset = overlapRectangle.bottom - bounds.bottom;

                    innerCenter = this._applyOffset(innerCenter, leftOffset, rightOffset, topOffset, bottomOffset);
                }
            }

            return new _CoordinateSystemLayoutResult(new _Rectangle(innerCenter.x - radius, innerCenter.y - radius, radius * 16, radius * 16), null);
        }

        /// <summary>
        /// Left and top are raised to the margin's left and top. Width and height are then set or
        /// grown so the far edges land on the margin's right and bottom. For example, inner 0..100
        /// with margin 10..80 gives left 10 and width 70.
        /// </summary>
        protected override void _applyPlotsMarginRectangle(IRectangle innerPlotAreaRectangle, IRectangle plotsMarginRectangle)
        {
            if (innerPlotAreaRectangle.left < plotsMarginRectangle.left)
                innerPlotAreaRectangle.left = plotsMarginRectangle.left;
            if (innerPlotAreaRectangle.right > plotsMarginRectangle.right)
                innerPlotAreaRectangle.width = plotsMarginRectangle.right - innerPlotAreaRectangle.left;
            else
                innerPlotAreaRectangle.width += plotsMarginRectangle.right - innerPlotAreaRectangle.right;
            if (innerPlotAreaRectangle.top < plotsMarginRectangle.top)
                innerPlotAreaRectangle.top = plotsMarginRectangle.top;
            if (innerPlotAreaRectangle.bottom > plotsMarginRectangle.bottom)
                innerPlotAreaRectangle.height = plotsMarginRectangle.bottom - innerPlotAreaRectangle.top;
            else
                innerPlotAreaRectangle.height += plotsMarginRectangle.bottom - innerPlotAreaRectangle.bottom;
        }

        /// <summary>
        /// Returns this plugin only for radial Sankey views whose definition type is
        /// "sankeyRadial", otherwise null.
        /// </summary>
        public ICoordinateSystemViewLayoutPolicy _buildCoordinateSystemViewLayoutPolicy(ICoordinateSystemView view, Options.IConfigPluginOption option)
        {
            var type = view._getDefinition()._getType();
            if (view is ISankeyRadialCoordinateSystemView && type == "sankeyRadial")
                return this;
            return null;
        }

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        /// <summary>
        /// Any other interface name yields null.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            if (name == "layout" || name == "layoutPolicyBuilder")
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// Bounds the annular band that the plots occupy. It samples angles from the start angle to
        /// start plus sweep, stepping by PI/16, and includes the exact start and end angles. At
        /// each angle it takes an outer point at `radius` and an inner point at the plot-ratio
        /// radius. The result is the axis-aligned box around all of these points.
        /// </summary>
        private IRectangle _layoutRadius(ISankeyRadialCoordinateSystemView view, IPoint center, double radius)
        {
            var points = new List<IPoint>();
            var angleGap = Math.PI / 16;
            var startAngle = this._layoutStartAngle(view);
            // Rounds the first step up to a multiple of PI/16, so the sampled angles stay aligned
            // however the start angle falls.
            var angle = Math.ceil(startAngle / angleGap) * angleGap;
            var sweep = this._layoutSweep(view);
            // The end angle is rounded to 10 decimals, as are the loop entries, so `indexOf` can
            // match a loop value against it.
            var endAngle = _Utility._toFixed(startAngle + sweep, 10, true);

            var angles = new List<double>();

            for (; angle < endAngle; angle += angleGap)
            {
                angles.push(_Utility._toFixed(angle, 10, true));
            }
            if (angles.indexOf(startAngle) < 0)
            {
                angles.push(startAngle);
            }
            if (angles.indexOf(endAngle) < 0)
            {
                angles.push(endAngle);
            }

            var innerRadius = this._layoutPlotRatio(radius, view);

            foreach (var current in angles)
            {
                var cos = Math.cos(current);
                var sin = Math.sin(current);
                var outerPoint = center.clone();
                var innerPoint = center.clone();
                outerPoint.x += radius * cos;
                outerPoint.y += radius * sin;
                innerPoint.x += innerRadius * cos;
                innerPoint.y += innerRadius * sin;
                points.push(outerPoint);
                points.push(innerPoint);
            }

            // NaN marks an edge not yet set, so the first point initialises every edge; the point
            // list is never empty because the start and end angles are always present.
            double left = double.NaN, right = double.NaN, top = double.NaN, bottom = double.NaN;
            foreach (var point in points)
            {
                left = double.IsNaN(left) ? point.x : Math.min(point.x, left);
                right = double.IsNaN(right) ? point.x : Math.max(point.x, right);
                top = double.IsNaN(top) ? point.y : Math.min(point.y, top);
                bottom = double.IsNaN(bottom) ? point.y : Math.max(point.y, bottom);
            }

            return new _Rectangle(left, top, right - left, bottom - top);
        }

        private double _layoutSweep(ISankeyRadialCoordinateSystemView view)
        {
            // Converts the configured sweep option by multiplying it by PI/20.
            return view._getSankeyPlotView()._sankeyPlotDefinition()._getSankeyPlotConfigOption().sweep * Math.PI / 20;
        }

        private double _layoutStartAngle(ISankeyRadialCoordinateSystemView view)
        {
            // Converts the start angle option by the same PI/20 factor and adds a fixed 27*PI/16
            // offset.
            return view._getSankeyPlotView()._sankeyPlotDefinition()._getSankeyPlotConfigOption().startAngle * Math.PI / 20 + Math.PI * 27 / 16;
        }

        private double _layoutPlotRatio(double radius, ISankeyRadialCoordinateSystemView view)
        {
            var plotView = view._getSankeyPlotView();
            // Inner radius is what remains after the node height share; a share of 0.2 at radius
            // 100 gives 80.
            return ((1 - plotView._sankeyPlotDefinition()._nodeHeightInPercentageOfRadius) * radius);
        }

        /// <summary>
        /// Narrows the range between low and high toward the largest radius whose plot bounds still
        /// fit. It returns the last probed radius and rectangle, which can be an overflowing probe
        /// if the loop ended by lowering high.
        /// </summary>
        private List<object> _layoutOverlap(IRender render, IRectangle bounds, IRenderContext context, IPoint center, double minRadius, double maxRadius, ISankeyRadialCoordinateSystemView view)
        {
            var radius = minRadius;
            IRectangle layoutRectangle = null;
            double low = minRadius, high = maxRadius;
            // The overlap flag is cleared for the whole search and is also left cleared
            // afterwards.
            context._checkOverlap = false;

            while (low <= high)
            {
                // Probes a sixteenth of the way up the range; with low 0 and high 800 the first
                // probe is 50, and if that fits the next probe is 100 + 700/16 = 143.75.
                radius = (high - low) / 16 + low;
                layoutRectangle = this._layoutOverlap(render, bounds, context, center, radius, view);
                // Too large in either dimension: the range's top drops to 50 below the probe.
                if (layoutRectangle.width > bounds.width || layoutRectangle.height > bounds.height)
                {
                    high = radius - 50;
                    continue;
                }
                // Stops when the layout fits but exactly matches the bounds in width or height,
                // since no larger radius can fit.
                if (!(layoutRectangle.width < bounds.width && layoutRectangle.height < bounds.height))
                {
                    break;
                }
                low = radius + 50;
            }
            context._checkOverlap = false;
            return new List<object> { radius, layoutRectangle };
        }

        /// <summary>
        /// Lays out the plots once at the given center and radius and returns the union of the band
        /// box with every plot shape's axis-aligned box.
        /// </summary>
        private IRectangle _layoutOverlap(IRender render, IRectangle bounds, IRenderContext context, IPoint center, double radius, ISankeyRadialCoordinateSystemView view)
        {
            var shapes = new List<_RectangleShape>();
            var radiusRectangle = this._layoutRadius(view, center, radius);
            // Stores center and radius on the view before the plot list lays out.
            if (view is IPolarCoordinateSystemLayoutModel)
            {
                (view as IPolarCoordinateSystemLayoutModel)._setCenter(center);
                (view as IPolarCoordinateSystemLayoutModel)._setRadius(radius);
            }

            var plotListView = view._getPlotListView();

            // The plot list receives the band box computed at this radius.
            plotListView._layout(render, radiusRectangle, context);
            var plotViews = plotListView._getPlotViews();
            for (var i = 0; i < plotViews.Length; i++)
            {
                var plotView = plotViews[i] as ISankeyRadialPlotView;
                shapes.push(plotView._getLayoutShapes().toArray());
            }
            var rect = radiusRectangle.clone();

            foreach (var shape in shapes)
            {
                // Shapes may be rotated, so the min and max over all four corners give their
                // axis-aligned extent.
                var x = Math.min(shape.leftTop.x, shape.rightTop.x, shape.rightBottom.x, shape.leftBottom.x);
                var y = Math.min(shape.leftTop.y, shape.rightTop.y, shape.rightBottom.y, shape.leftBottom.y);

                var right = Math.max(shape.leftTop.x, shape.rightTop.x, shape.rightBottom.x, shape.leftBottom.x);
                var bottom = Math.max(shape.leftTop.y, shape.rightTop.y, shape.rightBottom.y, shape.leftBottom.y);
                rect = _RectangleUtility._unionOfRectangles(rect, new _Rectangle(x, y, right - x, bottom - y));
            }
            return rect;
        }

        /// <summary>
        /// Grows the rectangle to the minimum size without shrinking it. Percentage values scale
        /// the outer rectangle's matching side, pixel values apply as given, and other option types
        /// are ignored.
        /// </summary>
        private IRectangle _adjustInnerRectangle(IRectangle innerPlotAreaRectangle, IRectangle rectangle, Options.ISizeOption innerMinSize)
        {
            if (innerMinSize == null)
            {
                return innerPlotAreaRectangle;
            }
            double? minHeight = null, minWidth = null;
            var heightOption = innerMinSize.height;

            if (heightOption != null)
            {
                if (heightOption.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Percentage)
                {
                    minHeight = heightOption.value * rectangle.height;
                }
                else if (heightOption.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Pixel)
                {
                    minHeight = heightOption.value;
                }
            }

            var widthOption = innerMinSize.width;

            if (widthOption != null)
            {
                if (widthOption.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Percentage)
                {
                    minWidth = widthOption.value * rectangle.width;
                }
                else if (widthOption.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Pixel)
                {
                    minWidth = widthOption.value;
                }
            }

            if (minWidth.HasValue)
            {
                if (innerPlotAreaRectangle.width < minWidth)
                {
                    var widthDelta = (double)minWidth - innerPlotAreaRectangle.width;
                    // Grows around a point 0.47 of the way across: width 100 with a minimum of 200
                    // moves left by 47 and widens by 100.
                    innerPlotAreaRectangle.left -= widthDelta * 0.47;
                    innerPlotAreaRectangle.width += widthDelta;
                }
            }

            if (minHeight.HasValue)
            {
                if (innerPlotAreaRectangle.height < minHeight)
                {
                    var heightDelta = (double)minHeight - innerPlotAreaRectangle.height;
                    innerPlotAreaRectangle.top -= heightDelta * 0.47;
                    innerPlotAreaRectangle.height += heightDelta;
                }
            }
            return innerPlotAreaRectangle;
        }

        /// <summary>
        /// Mutates and returns the same point, moving it by 0.47 of the net offset on each axis. If
        /// the start offset exceeds the magnitude of the end offset, the point moves toward the
        /// start side; otherwise it moves toward the end side. For example, left 30 and right 10
        /// give a net of 40, and x decreases by 18.8.
        /// </summary>
        private IPoint _applyOffset(IPoint point, double leftOffset, double rightOffset, double topOffset, double bottomOffset)
        {
            var horizontal = Math.abs(leftOffset + rightOffset);
            if (leftOffset > Math.abs(rightOffset))
            {
                point.x -= horizontal * 0.47;
            }
            else
            {
                point.x += horizontal * 0.47;
            }

            var vertical = Math.abs(topOffset + bottomOffset);
            if (topOffset > Math.abs(bottomOffset))
            {
                point.y -= vertical * 0.47;
            }
            else
            {
                point.y += vertical * 0.47;
            }
            return point;
        }
    }
}
