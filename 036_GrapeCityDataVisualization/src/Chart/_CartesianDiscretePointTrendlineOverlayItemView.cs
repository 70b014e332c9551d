/*
 * Draws a trendline made of computed points, not a fitted function, over a Cartesian plot. On
 * initialize it extracts x/y values from its data slice, passes them to the trendline's _calc, and
 * stores the resulting polyline coordinates in the inherited ___xs/___ys fields. Layout recomputes
 * those coordinates and turns them into a polyline shape through _CartesianTrendlineVisualizer.
 * Drawing and hit testing act only once layout has set that shape, so initialize must run before
 * layout for anything to appear.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// _CartesianDiscretePointTrendlineOverlayItemView
    /// </summary>
    public class _CartesianDiscretePointTrendlineOverlayItemView : _CartesianTrendlineOverlayItemView
    {
        /// <summary>
        /// Polyline built in _layoutContent; it stays null until layout finds coordinates, and
        /// _hasShape guards every use of it.
        /// </summary>
        private IPolylineShape _shape;

        private readonly DiscretePointTrendline _trendline;

        public _CartesianDiscretePointTrendlineOverlayItemView(ITrendlineCartesianOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView, _CartesianOverlayDataSlice slice, DiscretePointTrendline trendLine)
    : base(overlayView, overlayGroupView, slice)
        {
            _trendline = trendLine;
        }

        public override void initialize()
        {
            base.initialize();
            _calculateTrendline();
        }

        /// <summary>
        /// A null slice yields null, which _calculateTrendline treats as "no data" and leaves the
        /// coordinates untouched.
        /// </summary>
        protected override IXyPoints _extractData(_CartesianOverlayDataSlice slice)
        {
            if (slice == null) { return null; }

            return _CartesianPointDataExtractor.extract(slice, false, true);
        }

        /// <summary>
        /// Each null check exits silently, so when there is no trendline, no points or an
        /// incomplete polyline, ___xs/___ys keep whatever values they held before.
        /// </summary>
        void _calculateTrendline()
        {
            DiscretePointTrendline trendline = _trendline;
            if ((trendline == null ? 1 : 0) == 0)
            {
                IXyPoints xyPoints = _extractData(_slice());
                if ((xyPoints == null ? 1 : 0) == 0)
                {
                    // The extracted point lists are converted to arrays because _calc takes
                    // separate x and y arrays.
                    IPolyline polyline = trendline._calc(ArrayExtension.asArray<double>(xyPoints.xs), ArrayExtension.asArray<double>(xyPoints.ys));
                    if (polyline._xs != null && polyline._ys != null)
                    {
                        this.___xs = polyline._xs;
                        this.___ys = polyline._ys;
                    }
                }
            }
        }



        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            // Layout does nothing unless initialize produced coordinates; it then recalculates
            // from the current slice so the shape reflects the latest data.
            if (___xs != null && ___ys != null)
            {
                this._calculateTrendline();
                this._shape = _CartesianTrendlineVisualizer._visualize(_overlayGroupView._getCartesianGroupView(), this.___xs, this.___ys, true);
            }
        }
        protected override void _drawView(IRender render, IRenderContext context)
        {
            if (this._hasShape())
            {
                // The shape's points are read twice and split into parallel x and y lists, the
                // form drawLines expects.
                List<double> xs = _ShapeUtil._getShapePoints(this._shape).map(point => point.x);
                List<double> ys = _ShapeUtil._getShapePoints(this._shape).map(point => point.y);
                render.drawLines(xs, ys, null, null);
            }
        }

        bool _hasShape()
        {
            return this._shape != null;
        }


        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            // Only the item on the z-level being tested can be hit.
            if (_zLevel != currentZLevel) { return null; }
            if (this._hasShape())
            {
                if (_ShapeUtil._shapeStrokeContainsPoint(this._shape, point))
                {
                    var result = new HitTestResult(point, this, this, ElementType.Area, null);
                    // A supplied prediction can veto the hit, in which case the caller sees a
                    // miss.
                    if ((prediction == null ? 1 : 0) == 0 && prediction != null && !prediction.predicate(result))
                    {
                        return null;
                    }
                    return result;
                }
            }
            return null;
        }
    }
}
