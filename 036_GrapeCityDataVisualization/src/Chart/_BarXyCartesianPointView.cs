/*
 * Lays out and draws one bar in a cartesian chart as an axis-aligned rectangle. _layoutContent
 * maps the point's x and y domain ends through the axis scale models to bounds, builds the
 * rectangle (swapped when the axes are swapped), applies the x and y offsets and registers the
 * view with the plot's visual views. If any bound fails to map, the point is hidden instead. The
 * outline returned by _getXs and _getYs is built lazily from that rectangle, with rounded corners
 * when the bar option yields a border radius shape. Drawing is passed on to the plot view's bar
 * point renderer, and the stroke width is chosen from the style, selection and hover options.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using static GrapeCity.DataVisualization.TypeScript.Functions;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BarXyCartesianPointView :
        _BaseBarCartesianPointView<ICartesianPointDataModel>,
        IBarXyCartesianPointView
    {
        /// <summary>
        /// Used only when a bar's y extent collapses to one value; it is null when the layouter
        /// passed in does not implement IBarRectangleDataPointViewLayout.
        /// </summary>
        private readonly IBarRectangleDataPointViewLayout _barRectangleDataPointViewLayout;

        /// <summary>
        /// Per-point offsets that take priority over the group's offsets when non-null; the x
        /// offset is scaled by the bar's x length, the y offset is used as an absolute amount.
        /// </summary>
        private double? _xOffset;
        private double? _yOffset;

        public double? xOffset { get { return _xOffset; } set { _xOffset = value; } }

        public double? yOffset { get { return _yOffset; } set { _yOffset = value; } }

        public _BarXyCartesianPointView(
            ICartesianSeriesView ownerView,
            ICartesianPointDataModel data,
            int index,
            IQueryInterface pointViewLayout,
            IPointStyleBuilder pointStyleBuilder) : base(ownerView, data, index, pointStyleBuilder)
        {
            _barRectangleDataPointViewLayout = pointViewLayout as IBarRectangleDataPointViewLayout;
        }

        public override bool _contains(IPoint point)
        {
            // The hit test uses the plain rectangle even when corners are drawn rounded; no
            // rectangle means no hit.
            var rect = _getRectangle();
            if (rect != null)
                return rect.contains(point);
            return false;
        }

        public override void _draw(IRender render, IRenderContext context)
        {
            base._draw(render, context);
            // The actual rendering comes from the plot view's bar renderer and runs after the base
            // draw.
            var barPointRender = ((_getPlotView() as IBarCartesianPlotView)._getBarPointViewRender());
            barPointRender._render(this, render, context);
        }

        public override List<double> _getXs()
        {
            // Xs and Ys are built together, so whichever getter runs first fills both lists.
            if (_xs == null)
                this._buildXsYs();
            return _xs;
        }

        public override List<double> _getYs()
        {
            if (_ys == null)
                this._buildXsYs();
            return _ys;
        }

        public IStrokeWidthOption _getStrokeWidth(IRenderContext context)
        {
            // Priority from lowest to highest: the style width; then, when the plot area has a
            // selection, the selected or unselected style width, with the API selected style on
            // top for selected points; finally the plot's hover style width. Each later non-null
            // value replaces the earlier one.
            IStrokeWidthOption strokeWidth = _getStyleStrokeWidth();
            if (context.hasSelectionInPlotArea)
            {
                if (_isSelected())
                {
                    var pointStrokeWidth = _getSelectedStyleStrokeWidth();
                    if (pointStrokeWidth != null)
                        strokeWidth = pointStrokeWidth;
                    var apiSelectedStyle = context.apiSelectedStyle;
                    if (apiSelectedStyle != null)
                    {
                        if (apiSelectedStyle.strokeWidth != null)
                        {
                            strokeWidth = apiSelectedStyle.strokeWidth;
                        }
                    }
                }
                else
                {
                    var pointStrokeWidth = _getUnselectedStyleStrokeWidth();
                    if (pointStrokeWidth != null)
                        strokeWidth = pointStrokeWidth;
                }
            }
            if (_isHover())
            {
                if (_getDefinition()._plotConfigOption.hoverStyle.strokeWidth != null)
                {
                    strokeWidth = _getDefinition()._plotConfigOption.hoverStyle.strokeWidth;
                }
            }
            return strokeWidth;
        }

        private void _buildXsYs()
        {
            // The helper result is only tested for null. When it returns a shape, the outline is
            // sampled from the rounded rectangle; otherwise the rectangle's straight edges are
            // turned into a polyline. Both calls pass 15.
            var borderRadius = _getDefinition()._dvConfigOption.bar.borderRadius;
            IPolyline xsYs = null;
            if (_PathUtility._buildRectangleWithBorderRadius(_getRectangle().left, _getRectangle().top, _getRectangle().width,
                _getRectangle().height, borderRadius) != null)
            {
                xsYs = _BorderRadiusExtension._createPtsFromBorderRadiusRect(
                    _getRectangle().left,
                    _getRectangle().top,
                    _getRectangle().width,
                    _getRectangle().height,
                    borderRadius,
                    15);

                _setXs(xsYs._xs);
                _setYs(xsYs._ys);
                return;
            }
            else
            {
                xsYs = _Shared.EdgeToPolyline(_getRectangle(), 15);
                _setXs(xsYs._xs);
                _setYs(xsYs._ys);
                return;
            }
        }

        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            base._layoutContent(render, context);
            var cartesianGroupView = _getCartesianGroupView();
            // Domain ends are data values; the scale models turn them into coordinates, which can
            // come back null or NaN.
            var xDataDomain = this._getXDomainValues(null);
            var yDataDomain = this._getYDomainValues();
            var xAxis = cartesianGroupView._xAxisView();
            var yAxis = cartesianGroupView._yAxisView();
            var xMin = xAxis._scaleModel._value(xDataDomain._min);
            var xMax = xAxis._scaleModel._value(xDataDomain._max);
            var yMin = yAxis._scaleModel._value(yDataDomain._min);
            var yMax = yAxis._scaleModel._value(yDataDomain._max);

            // If any of the four mapped ends is missing or NaN, the bar is hidden, not added to
            // the plot's visual views, and its rectangle is left as it was.
            if (xMin == null
                || xMax == null
                || yMin == null
                || yMax == null
                || isNaN(xMin)
                || isNaN(xMax)
                || isNaN(yMin)
                || isNaN(yMax)
                )
            {
                this._visible = false;
                return;
            }
            // The x position is the midpoint of the x domain, so min 2 and max 3 give 2.5; the
            // locals named width and height hold those two ends.
            if (
            xDataDomain._min != null &&
                xDataDomain._max != null)
            {
                var width = _NativeExtension._toNonNullNumber(xDataDomain._min, 0);
                var height = _NativeExtension._toNonNullNumber(xDataDomain._max, 0);
                _setXPos(width + (height - width) / 2);
            }
            // Ordering by min and max keeps the rectangle's size positive when an axis maps its
            // minimum to the larger coordinate.
            var xStart = Math.min(xMin, xMax);
            var xEnd = Math.max(xMin, xMax);

            var yStart = Math.min(yMin, yMax);
            var yEnd = Math.max(yMin, yMax);

            var xLength = xEnd - xStart;
            // Bars are kept at least 1 unit long along x; the y length is not clamped.
            if (xLength < 1) xLength = 1;

            var yLength = yEnd - yStart;
            // With swapped axes the mapped y values give left and width, and the mapped x values
            // give top and height.
            IRectangle rectangle = this._isSwapedAxes() ? new _Rectangle(yStart, xStart, yLength, xLength) : new _Rectangle(xStart, yStart, xLength, yLength);

            // When the y domain is a single non-null value and the mapped y length is under 1,
            // such as a zero-height bar, the layout object replaces the rectangle.
            if (yDataDomain._min == yDataDomain._max
                && yDataDomain._min != null
                && yLength < 1)
            {
                rectangle = _barRectangleDataPointViewLayout.layout(rectangle, _isSwapedAxes());
            }


            // For example, an x offset of 0.25 with an xLength of 40 shifts the bar by 10, while a
            // y offset of 3 shifts it by 3; both are swapped along with the axes.
            var xOffsetRatio = this._getXOffsetValue(cartesianGroupView, xLength);
            var yOffsetRatio = this._getYOffsetValue(cartesianGroupView);


            rectangle.offset(
                this._isSwapedAxes() ? yOffsetRatio : xOffsetRatio,
                this._isSwapedAxes() ? xOffsetRatio : yOffsetRatio);


            cartesianGroupView._getCartesianPlotView()._visualViews.push(this);
            _setRectangle(rectangle);
            this._visible = true;
        }

        public override AttachmentAgentManager _getAttachmentAgentManager()
        {
            // A single agent that attaches to this bar's rectangle.
            var agents = new AttachmentAgent[]
            {
                new _BarPointViewRectangleAttachmentAgent(this)
            };

            return new AttachmentAgentManager(agents);
        }

        public override IDataLabelView _createDataLabelView(IPlotConfigTextOption option)
        {
            // No data label view is made when _dataLabel returns null.
            var dataLabel = _dataLabel();
            if (dataLabel != null)
                return new _BarXyCartesianPointDataLabelView(this, dataLabel, option);
            return null;
        }

        public override bool _isVisible()
        {
            // Only points flagged as out of axes range get the intersection test. The clip
            // rectangle is the y axis plot rect if that axis is a line axis, else the x axis one,
            // else the plot view's rectangle. A bar lying wholly outside it is invisible, and
            // otherwise the base decides.
            if (this.valueIsOutOfAxesRange)
            {
                var rect = _getRectangle();
                IRectangle axesRect = null;

                var cartesianGroupView = _getCartesianGroupView();
                var xAxisView = cartesianGroupView._xAxisView();
                var yAxisView = cartesianGroupView._yAxisView();

                if (yAxisView is ILineAxisView)
                {
                    axesRect = (yAxisView as ILineAxisView)._plotRect();
                }
                else if (xAxisView is ILineAxisView)
                {
                    axesRect = (xAxisView as ILineAxisView)._plotRect();
                }
                else
                {
                    axesRect = _getCartesianPlotView()._rectangle();
                }

                if (rect.intersectsWith(axesRect) == false)
                    return false;
            }
            return base._isVisible();
        }

        private double _getXOffsetValue(ICartesianGroupView cartesianGroupView, double length)
        {
            // A per-point offset wins over the group offset; null or NaN becomes 0.
            var offset = this._xOffset ?? cartesianGroupView._getXOffset();
            if (offset == null || isNaN(offset))
                offset = 0;
            return (double)offset * length;
        }

        private double _getYOffsetValue(ICartesianGroupView cartesianGroupView)
        {
            var offset = this._yOffset ?? cartesianGroupView._getYOffset();
            if (offset == null || isNaN(offset))
                offset = 0;
            return (double)offset;
        }

        public override IShape _backgroundShape()
        {
            // Built on first request and then reused from the field.
            if (this.___backgroundShape == null) this.___backgroundShape = _buildCartesianBackgroundShape();
            return this.___backgroundShape;
        }
    }
}
