/*
 * Builds and lays out the category bands of a polygonal axis as concentric rings: each ordinal
 * tick becomes a _DonutShape centered at (_cx, _cy) whose radial extent is the tick's scaled value
 * plus or minus half a step. _createCategoryValueViews creates one
 * _HorizontalRadialCategoryValueView per tick with a usable value and attaches the point views
 * whose x-scale value equals that tick. _layoutCategoryValueView later rebuilds the ring shapes
 * for the views already created, using _scaleModel, and passes each shape to the view's _layout
 * without collecting point views again.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.DataVisualization.Chart
{
    public class _HorizontalPolygonalAxisView : _PolygonalAxisView
    {
        public _HorizontalPolygonalAxisView(ICoordinateSystemView coordinateSystemView, IAxisDefinition definition) : base(coordinateSystemView, definition) { }

        protected override string _createIdentityContent()
        {
            // Inside a Cartesian coordinate system the identity is the class prefix plus this
            // axis's position in the owner's horizontal axis list; any other owner uses the base
            // identity.
            if (_ownerView is ICartesianCoordinateSystemView)
            {
                string _index = ((_ownerView as ICartesianCoordinateSystemView)._getHorizontalAxisViews().indexOf(this)).toString();
                return "_HorizontalPolygonalAxisView_" + _index;
            }
            return base._createIdentityContent();
        }
        protected override List<ICategoryValueView> _createCategoryValueViews(IOrdinalAxisScale scale)
        {
            List<ICategoryValueView> _views = new List<ICategoryValueView>();

            // No data ticks means no views.
            if (scale._dataTicks().Count <= 0)
            {
                return _views;
            }


            double _startAngle = this._startAngle();


            double _step;
            if (scale._dataTicks().Count > 0)
            {
                // _innerRadius acts as a fraction of _radius here, and the remaining ring width is
                // split evenly among the ticks; with _radius 100, _innerRadius 0.2 and 4 ticks,
                // the step is 80 / 4 = 20.
                _step = (_radius - _innerRadius * _radius) / scale._dataTicks().Count;
            }
            else
            {
                double dis = scale.niceMax() - scale.niceMin();
                if (dis <= 0)
                {

                    return new List<ICategoryValueView>();
                }

                _step = (_radius - _innerRadius * _radius) / dis;
            }

            foreach (var tick in scale._dataTicks())
            {

                double? _value = scale.value( tick);
                if (_value != null && !Functions.isNaN(_value))
                {

                    // Band edges are the value ± half a step, clamped to [0, _radius]; with step
                    // 20, a value of 50 gives 40 to 60 and a value of 95 gives 85 to 100.
                    double _outerRadius = (double)_value + (_step) / 2 > _radius ? _radius : (double)_value + (_step) / 2;

                    double _innerRadius = (double)_value - (_step) / 2 > 0 ? (double)_value - (_step) / 2 : 0;

                    DataValueType _dataValue = _itemValue(tick);

                    List<IPointView> _pointviews = new List<IPointView>();
                    {
                        // Every plot view is traversed, and each Cartesian point view whose
                        // x-scale value equals the tick is gathered for this category; other point
                        // view types are ignored.
                        var plotviews = _getCoordinateSystemView()._getPlotViews();
                        if (
                            plotviews != null &&
                           plotviews.Length > 0
                            )
                        {
                            foreach (var plotview in plotviews)
                            {
                                plotview._traversePointView<ITraverseContext>(((pointView, traverseContext) =>
                                {
                                    if (pointView is ICartesianPointView)
                                    {
                                        var cpv = pointView as ICartesianPointView;

                                        double? pointvalue = cpv._getCartesianSeriesView()._getCartesianGroupView()._getXScaleValue(cpv);
                                        {
                                            if (pointvalue == tick)
                                            {
                                                _pointviews.push(pointView);
                                            }
                                        }
                                    }

                                }),null);
                            }
                        }
                    }

                    // The shape gets the axis start angle and sweep flag but no sweep angle, so
                    // its _angle starts at 0.
                    _DonutShape _shape = new _DonutShape(new _Point(_cx, _cy), (double)_outerRadius, (double)_innerRadius, _startAngle, this._sweep);

                    _HorizontalRadialCategoryValueView _view = new _HorizontalRadialCategoryValueView(_dataValue, this, _pointviews, _shape, (double)_value);

                    _view._setTick(tick);
                    _views.push(_view);


                }
            }

            return _views;

        }



        protected override void _layoutCategoryValueView()
        {
            if (___categoryValueViews == null ||___categoryValueViews.Count <= 0)
            {
                return;
            }


            IAxisScaleModel _scale = _scaleModel;


            // The step is divided by the number of existing views rather than by the tick count,
            // so ticks skipped at creation for lacking a value widen every band.
            double _step = (_radius - _innerRadius * _radius) / ___categoryValueViews.Count;



            double _startAngle = this._startAngle();

            foreach (var view in ___categoryValueViews)
            {
                // Views whose tick has no numeric value in _scaleModel are skipped, and _layout is
                // not called for them.
                double? _value = _scale._value(view._getTick());
                if (_value != null && !Functions.isNaN(_value))
                {

                    double _outerRadius = (double)_value + (_step) / 2 > _radius ? _radius : (double)_value + (_step) / 2;

                    double _innerRadius = (double)_value - (_step) / 2 > 0 ? (double)_value - (_step) / 2 : 0;

                    _DonutShape _shape = new _DonutShape(new _Point(_cx, _cy), (double)_outerRadius, (double)_innerRadius, _startAngle, this._sweep);


                    view._layout(_shape);



                }
            }

            return;


        }
    }


}
