/*
 * View of one point of a parallel series: it keeps the series view it belongs to and, on layout,
 * takes its location from the axis that shows the point's dimension.
 */
using System.Drawing;
using DataVisualization.models;

namespace DataVisualization
{
    internal class _ParallelPointView : _PointView
    {
        private _ParallelSeriesView __seriesView;
        public _ParallelSeriesView _seriesView()
        {
            return __seriesView;
        }
        public _ParallelPointView(_ParallelSeriesView seriesView, _ParallelPoint model) : base(model, seriesView._plotView())
        {
            __seriesView = seriesView;
        }

        private PointF __location;
        public PointF _location()
        {
            return __location;
        }

        /// <summary>
        /// The hit shape comes from the view's rectangle, not from the location set in _layout.
        /// </summary>
        public override IShape Shape
        {
            get
            {
                return new RectangleShape(this._rectangle());
            }
        }

        public override MultiType _data()
        {
            return base._data();
        }
        protected new _ParallelPoint Data()
        {
            return _data().GetValue<_ParallelPoint>();
        }
        public override void _layout(IRender engine, RectangleF rectangle)
        {
            var __data = Data();
            var dimension = __data._dimension();
            // The first axis whose dimension matches wins. If none matches, the location keeps its
            // earlier value, which is (0, 0) before any match. The parallel plot views lay out
            // their axes before their series, so the axis is already placed for this pass.
            foreach (var axisView in _seriesView()._plotView()._axisViews())
            {
                if (axisView._dimension() == dimension)
                {
                    __location = axisView._toLocation(__data._item());
                    return;
                }
            }
        }
    }
}
