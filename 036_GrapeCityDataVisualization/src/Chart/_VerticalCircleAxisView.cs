/*
 * Builds the circular category axis of a polar chart and splits its sweep into one donut slice per
 * category. _shape gives the axis's donut-shaped area, widened or moved inward by the label size.
 * _createCategoryValueViews makes one slice view per data tick, holding the point views whose X
 * scale value equals that tick. _layoutCategoryValueView rebuilds those slices from the current
 * radius, centre and scale model.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The view of the vertical circle axis.
    /// </summary>
    public class _VerticalCircleAxisView : _RadialAxisView
    {
        /// <summary>
        /// Creates a _VerticalCircleAxisView object. 
        /// </summary>
        /// <param name="coordinateSystemView">The view of the coordinate system.</param>
        /// <param name="definition">The definition of the axis.</param>
        public _VerticalCircleAxisView(ICoordinateSystemView coordinateSystemView, IAxisDefinition definition)
            : base(coordinateSystemView, definition)
        {
        }

        protected override string _createIdentityContent()
        {
            // In a Cartesian owner, the identity is "v" plus this axis's index among the vertical
            // axis views, for example "v0". Other owners use the base identity.
            if (_ownerView is ICartesianCoordinateSystemView)
            {
                string _index = TypeScript.ArrayExtension.indexOf(((ICartesianCoordinateSystemView)_ownerView)._getVerticalAxisViews(), this).toString();
                return "v" + _index;
            }
            return base._createIdentityContent();
        }

        /// <summary>
        /// Gets the shape.
        /// </summary>
        /// <returns>Returns the shape.</returns>
        public override IShape _shape()
        {
            // The gap is 1 when labels are hidden, and otherwise the larger side of the label
            // size.
            double _annoGap = 1;
            if (_labels() != AxisPosition.none)
            {
                _annoGap = Math.max(_annoSize.width, _annoSize.height);
            }

            double shapeInnerRadius = this._radius;

            double shapeOuterRadius;
            // A Middle position with a non-negative radius grows the outer edge by the gap. Other
            // positions with a non-negative radius pull the inner edge in by the gap. Example:
            // radius 100, innerRadius 0.3, gap 12 gives 112/30 for Middle and 100/18 otherwise. A
            // negative radius gives outer radius minus gap and inner 0.
            if (this._position() == global::GrapeCity.DataVisualization.Options.AxisPosition.Middle && shapeInnerRadius >= 0)
            {
                shapeOuterRadius = this._radius + _annoGap;
                shapeInnerRadius = this._innerRadius * this._radius;
            }
            else if (shapeInnerRadius >= 0)
            {
                shapeOuterRadius = this._radius;
                shapeInnerRadius = this._innerRadius * this._radius - _annoGap;
            }
            else
            {
                shapeOuterRadius = this._radius - _annoGap;
                shapeInnerRadius = 0;
            }
            double shapeSweep = this._sweep;
            return new _DonutShape(new _Point(this._cx, this._cy), shapeOuterRadius, shapeInnerRadius, this._startAngle(), shapeSweep);
        }

        /// <summary>
        /// Creates the views of the category values.
        /// </summary>
        /// <param name="scale">The scale to use while calculating the values.</param>
        /// <returns>Returns the views.</returns>
        protected override List<ICategoryValueView> _createCategoryValueViews(IOrdinalAxisScale scale)
        {
            List<ICategoryValueView> valueViews = new List<ICategoryValueView>();
            // An empty or inverted nice range falls back to the tick count. With no ticks at all,
            // an empty list is returned.
            double range = scale.niceMax() - scale.niceMin();
            if (range <= 0)
            {
                if (scale._dataTicks().Count > 0)
                {
                    range = scale._dataTicks().Count;
                }
                else
                {
                    return valueViews;
                }
            }

            // Each slice spans sweep divided by range. Example: sweep 2π and nice range 0 to 4
            // give π/2 per slice.
            var width = this._sweep / range;

            foreach (var tick in scale._dataTicks())
            {
                // Ticks whose scale value is null or NaN get no view.
                double? value11 = scale.value(tick);
                if (value11 != null && (!Functions.isNaN(value11)))
                {
                    double value = (double)value11;


                    double oR = this._radius;
                    double iR = this._innerRadius * this._radius;
                    // The slice is centred on the tick's value, so it starts half a slice width
                    // before it.
                    double start = value - width / 2;

                    DataValueType itemValue = this._itemValue(tick);
                    var plots = this._getCoordinateSystemView()._getPlotViews();

                    List<IPointView> points = new List<IPointView>();

                    if (plots != null && plots.Length > 0)
                        foreach (var plot in plots)
                        {
                            // Only Cartesian point views are checked. Each one whose X scale value
                            // equals this tick is collected, across every plot, so the category
                            // view holds that category's points.
                            plot._traversePointView(new ITraverseViewCallBack<IPointView, ITraverseContext>(
                                (point, context) =>
                                {
                                    if (point is ICartesianPointView)
                                    {
                                        var pointView = point as ICartesianPointView;
                                        var v1 = pointView._getCartesianSeriesView()._getCartesianGroupView()._getXScaleValue(pointView);
                                        if (
                                            v1 != null && v1 == tick)
                                        {
                                            points.Add(point);
                                        }
                                    }
                                }),
                                null);
                        }

                    _DonutShape donut =
                        new _DonutShape(new _Point(this._cx, this._cy), oR,
                                        iR, start, width);
                    _VerticalRadialCategoryValueView radialValueView =
                        new _VerticalRadialCategoryValueView(itemValue, this,
                                                             points,
                                                             donut, value);
                    radialValueView._setTick(tick);
                    valueViews.push(radialValueView);
                }
            }
            return valueViews;
        }

        /// <summary>
        /// No views means nothing to lay out.
        /// </summary>
        protected override void _layoutCategoryValueView()
        {
            if (this.___categoryValueViews == null ||
                this.___categoryValueViews.Count <= 0)
            {
                return;
            }

            IAxisScaleModel _scale = this._scaleModel;
            // Width here divides the sweep by the number of views, not by the scale range used
            // when the views were created. Example: 4 views and a sweep of 2π give π/2 each.
            var width = this._sweep / this.___categoryValueViews.Count;
            double _iR = this._innerRadius * this._radius;
            double _oR = this._radius;
            foreach (var vv in this.___categoryValueViews)
            {
                // Each view is relaid with the current radii and centre, around its tick's value
                // from the scale model. A view whose value is null or NaN is not relaid.
                double? _startAngle = _scale._value(vv._getTick());
                if (_startAngle != null && (!Functions.isNaN(_startAngle)))
                {
                    double value = (double)_startAngle - width / 2;
                    _DonutShape donut =
                        new _DonutShape(new _Point(this._cx, this._cy), _oR,
                                        _iR, value, width);
                    vv._layout(donut);
                }

            }
        }
    }
}
