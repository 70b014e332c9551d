/*
 * Turns an ordinal scale's data ticks into category value views, one for each tick whose scale
 * value is a number, each owning a donut-sector boundary centred on that value and the point views
 * plotted at that tick. _createCategoryValueViews builds the views and their first boundaries, and
 * _layoutCategoryValueView later recomputes the boundaries for the views stored in
 * ___categoryValueViews. Both use _cx, _cy, _radius and _innerRadius, where _innerRadius is a
 * fraction of _radius.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.TypeScript;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    public class _VerticalPolygonalAxisView : _PolygonalAxisView
    {
        public _VerticalPolygonalAxisView(ICoordinateSystemView coordinateSystemView, IAxisDefinition definition) : base(coordinateSystemView, definition)
        {
        }

        /// <summary>
        /// Inside a cartesian owner the identity is the type name plus this view's position in the
        /// owner's vertical axis list, so each vertical axis there gets a distinct identity; other
        /// owners use the base identity.
        /// </summary>
        protected override string _createIdentityContent()
        {
            if (this._ownerView is ICartesianCoordinateSystemView)
            {
                string n = ((_ownerView as ICartesianCoordinateSystemView)._getVerticalAxisViews().indexOf(this)).toString();
                return "VerticalPolygonalAxisView" + n;
            }
            return base._createIdentityContent();
        }

        protected override List<ICategoryValueView> _createCategoryValueViews(IOrdinalAxisScale scale)
        {
            List<ICategoryValueView> views = new List<ICategoryValueView>();
            // The nice range sets how many slots share the sweep; when it is zero or negative the
            // tick count is used instead, and with no ticks the list is returned empty.
            double niceValueCount = scale.niceMax() - scale.niceMin();
            if (niceValueCount <= 0)
            {
                if (scale._dataTicks().Count > 0)
                {
                    niceValueCount = scale._dataTicks().Count;
                }
                else
                {
                    return views;
                }
            }
            // For example, a sweep of 360 over a nice range of 4 gives 90 per tick, so a tick
            // whose scale value is 90 gets a sector starting at 45.
            double tick_sweep = this._sweep / niceValueCount;
            foreach (double tick in scale._dataTicks())
            {
                double? _value = scale.value(tick);
                if(_value == null)
                {
                    continue;
                }
                if (double.IsNaN(_value.Value))
                {
                    continue;
                }
                double startAngle = _value.Value - tick_sweep / 2;
                var tickPoints = new List<IPointView>();
                var plots = this._getCoordinateSystemView()._getPlotViews();
                if (plots != null && plots.Length > 0)
                {
                    foreach (var view in plots)
                    {
                        view._traversePointView<ITraverseContext>((v, ctx) =>
                        {
                            var cartView = v as ICartesianPointView;
                            if (cartView == null)
                            {
                                return;
                            }
                            double? x = cartView._getCartesianSeriesView()._getCartesianGroupView()._getXScaleValue(cartView);
                            // Only point views whose group x scale value equals this tick are
                            // attached; point views that are not cartesian are skipped.
                            if (x == tick)
                            {
                                tickPoints.Add(v);
                            }
                        }, null);
                    }
                }
                var boundary = new _DonutShape(new _Point(this._cx, this._cy), this._radius, this._innerRadius * this._radius, startAngle, tick_sweep);
                var view_2 = new _VerticalRadialCategoryValueView(this._itemValue(tick), this, tickPoints, boundary, _value.Value);
                view_2._setTick(tick);
                views.push(view_2);
            }
            return views;
        }

        protected override void _layoutCategoryValueView()
        {
            if (this.___categoryValueViews == null
                || this.___categoryValueViews.Count <= 0)
            {
                return;
            }
            var scaleModel = this._scaleModel;
            double radius = this._radius;
            // Here the sweep is split by the number of stored views rather than by the nice range,
            // so a tick's sector width can differ from the one built at creation.
            double sweep = this._sweep / this.___categoryValueViews.Count;
            double innerRaudius = this._innerRadius * this._radius;
            foreach (var view in this.___categoryValueViews)
            {
                double? _value = scaleModel._value(view._getTick());
                if (_value == null)
                {
                    continue;
                }
                if (double.IsNaN(_value.Value))
                {
                    continue;
                }
                double startAngle = _value.Value - sweep / 2;
                _DonutShape boundary = new _DonutShape(new _Point(this._cx, this._cy), radius, innerRaudius, startAngle, sweep);
                view._layout(boundary);
            }
        }
    }
}
