/*
 * Builds radial data labels for cartesian plots and spreads them around the plot's circle. The
 * definition turns a point view into a radial label view. For a bar-radial point it uses the
 * middle of the slice and a point on the donut shape. For another cartesian point it maps the
 * scaled x value to a radius and the scaled y value to an angle. The overlay view, created only
 * for cartesian plots, rebuilds these labels from the plot's filtered points on each labelled
 * draw. It attaches each label to its point and lays it out. _SmartLabelManager.arountCircle then
 * places the labels around the center, and the field labelViews carries them from layout to
 * rendering.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _SmartDataLabelDefinition : _BaseDataLabelDefinition<IPlotConfigTextOption>
    {
        /// <summary>
        /// Passes OverlayDisplay.Above to the base, so these labels use the Above overlay display.
        /// </summary>
        public _SmartDataLabelDefinition(
            IPlotDefinition plotDefinition,
            IPlotConfigTextOption option) : base(plotDefinition, option, OverlayDisplay.Above)
        {
        }

        public override ICloneMaker<IDataLabelOption> dataLabelCloneMarker => _PlotConfigTextOptionCloneMarker._plotConfigTextOptionCloneMarker;

        public override IDataLabelView _getDataLabelView(IPointView pointView)
            => _getSmartDataLabelView(pointView);

        /// <summary>
        /// Returns null when the point has no label content, when its scaled x or y is null or NaN,
        /// or when it is neither point kind. The bar-radial test runs before the general cartesian
        /// test.
        /// </summary>
        protected IRadialSmartDataLabelView _getSmartDataLabelView(IPointView pointView)
        {
            IDataLabelContent dataLabelContent = pointView._dataLabel();
            if (dataLabelContent == null)
                return null;

            var option = pointView.text as IPlotConfigTextOption;
            if (pointView is IBarRadialCartesianPointView)
            {
                var barRadialCartesianPointView = pointView as IBarRadialCartesianPointView;

                var rect = barRadialCartesianPointView._getPlotView()._getLayoutView()._rectangle();

                // The label sits at the slice's mid-angle; for example, start 0.5 and sweep 1.0
                // give angle 1.0.
                var angle = barRadialCartesianPointView._getStartAngle() + (barRadialCartesianPointView._getSweep() / 2);
                var radius = barRadialCartesianPointView._getRadius();

                var point = barRadialCartesianPointView._getPointCoordOnDonutShape(angle, radius);

                // The offset is half the shorter side of the layout rectangle plus the option
                // offset, and a NaN option offset counts as 0. For example, a 400x300 rectangle
                // with offset 10 gives 150 + 10 = 160.
                var offset = (rect.width < rect.height ? rect.width / 2 : rect.height / 2) + (Functions.isNaN(option.offset) ? 0 : option.offset);

                // If the point has no legend color, the series color is used.
                var color = barRadialCartesianPointView._getLegendColor();
                if (color == null)
                    color = barRadialCartesianPointView._getCartesianSeriesView().color;

                // The label is anchored at the bar plot's own center rather than at the slice
                // point.
                var plotview = barRadialCartesianPointView._getPlotView() as IBarCartesianPlotView;

                return new _RadialSmartDataLabelView(
                    option,
                    barRadialCartesianPointView,
                    plotview._getCenter().x, plotview._getCenter().y,
                    angle,
                    offset,
                    point.x, point.y,
                    dataLabelContent,
                    plotview,
                    color);
            }

            if (pointView is ICartesianPointView)
            {
                var cartesianPointView = pointView as ICartesianPointView;
                var cartesianChartView = cartesianPointView._getCartesianSeriesView()._getCartesianGroupView();

                var xAxisView = cartesianChartView._xAxisView();
                var yAxisView = cartesianChartView._yAxisView();

                // Here the scaled x value becomes the radius and the scaled y value becomes the
                // angle theta.
                var xValue = cartesianChartView._getXScaleValue(cartesianPointView);
                _YValueRange yRange = cartesianChartView._getYScaleValue(cartesianPointView);

                var radiusValue = xAxisView._scaleModel._value(xValue);

                double? theta;
                // A range point uses the larger of its lower and upper y, so its label follows the
                // upper end.
                if (cartesianPointView._isRangePointView())
                {
                    theta = yAxisView._scaleModel._value(Math.max(new double?[] { yRange.lowerY, yRange.upperY }));
                }
                else
                {
                    theta = yAxisView._scaleModel._value(yRange.upperY);
                }

                if (radiusValue == null || Functions.isNaN(radiusValue) || theta == null || Functions.isNaN(theta))
                    return null;

                // A missing x offset counts as 0, which puts x and y exactly at the center.
                var xOffset = cartesianChartView._getXOffset();
                xOffset = xOffset == null ? 0 : xOffset;

                // The start point lies along the ray at angle theta, at xOffset times the radius
                // from the center.
                var x = cartesianChartView._cx() + (double)xOffset * Math.cos((double)theta) * (double)radiusValue;
                var y = cartesianChartView._cy() + (double)xOffset * Math.sin((double)theta) * (double)radiusValue;

                var angle = (double)theta;
                var rect = cartesianChartView._getCartesianPlotView()._getLayoutView()._rectangle();

                var offset = (rect.width < rect.height ? rect.width : rect.height) / 2 + (Functions.isNaN(option.offset) ? 0 : option.offset);
                // The end point lies a further radiusValue along the same ray. For example, cx
                // 100, xOffset 0, radius 50 and theta 0 give x = 100 and endPointX = 150.
                var endPointX = x + Math.cos(angle) * (double)radiusValue;
                var endPointY = y + Math.sin(angle) * (double)radiusValue;


                var color = pointView._getLegendColor();
                if (color == null)
                    color = cartesianPointView._getCartesianSeriesView().color;

                return new _RadialSmartDataLabelView(
                    option,
                    pointView,
                    cartesianChartView._cx(),
                    cartesianChartView._cy(),
                    angle,
                    offset,
                    endPointX,
                    endPointY,
                    dataLabelContent,
                    pointView._getPlotView(),
                    color);
            }
            return null;
        }

        /// <summary>
        /// Only cartesian plots get a smart label overlay; for any other plot this returns null.
        /// </summary>
        public override IOverlayView _buildOverlayView(IPlotView plotView)
        {
            if (plotView is ICartesianPlotView)
                return new _SmartDataLabelOverlayView(plotView as ICartesianPlotView, this);
            return null;
        }
    }

    public class _SmartDataLabelOverlayView : _BaseOverlayView<ICartesianPlotView, IDataLabelDefinition>
    {
        public _SmartDataLabelOverlayView(ICartesianPlotView ownerView, IDataLabelDefinition definition) : base(ownerView, definition)
        {
        }

        /// <summary>
        /// Left empty because the label views are rebuilt in _layoutContent instead.
        /// </summary>
        public override void _buildOverlayItemViews()
        {
        }

        public override void useData()
        {
        }

        /// <summary>
        /// Skips points whose view is null and stores each kept view on its point, so the point
        /// refers to the current label.
        /// </summary>
        List<IRadialSmartDataLabelView> _getLabelViews()
        {
            var result = new List<IRadialSmartDataLabelView>();

            foreach (var item in this._ownerView._filterPointViews())
            {
                var currentView = _getDataLabelView(item);
                if (currentView != null)
                {
                    result.push(currentView);
                    item._dataLabelView(currentView);
                }
            }

            return result;
        }

        /// <summary>
        /// A label view that is not an IRadialSmartDataLabelView casts to null and is dropped by
        /// the caller.
        /// </summary>
        IRadialSmartDataLabelView _getDataLabelView(IPointView pointView)
            => this._definition._getDataLabelView(pointView) as IRadialSmartDataLabelView;

        /// <summary>
        /// Holds the labels from the latest layout so that _drawView renders the same instances.
        /// </summary>
        List<IRadialSmartDataLabelView> labelViews;
        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            labelViews = _getLabelViews();

            foreach (var currentLabel in labelViews)
                currentLabel._layoutLabel(render, context);

            var plotView = _ownerView;
            var rect = plotView._rectangle();
            // The circle radius is half the shorter side of the plot rectangle.
            var radius = rect.width < rect.height ? rect.width / 2 : rect.height / 2;

            _SmartLabelManager.arountCircle(labelViews, radius, plotView._cx(), plotView._cy());

            // For bar plots the labels are laid out and arranged around the circle a second time.
            if (plotView is IBarCartesianPlotView)
            {
                foreach (var currentLabel in labelViews)
                    currentLabel._layoutLabel(render, context);
                _SmartLabelManager.arountCircle(labelViews, radius, plotView._cx(), plotView._cy());
            }
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            // Layout happens only when labels are rendered, and it runs again on every such draw.
            if (context._renderLabel)
            {
                _layoutContent(render, context);

                foreach (var currentView in labelViews)
                    currentView._render(render, context);
            }
        }

        /// <summary>
        /// Answers only the Render interface, by returning this overlay itself.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (name == IQueryInterfaceNames.Render)
                return this;
            return null;
        }
    }
}
