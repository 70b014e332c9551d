/*
 * Draws parallel-coordinate series as filled polygons. _LineParallelAreaPlotView creates a
 * _ParallelAreaSeriesView for each series and offers an area legend symbol. Each series view
 * collects its point locations during _layout and closes the outline. It keeps the vertices both
 * in its own coordinate lists for drawing and in a PolygonShape shared with the series model.
 * _renderContent layers palette, series, selection and hover styles onto the engine before drawing
 * the polygon.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DataVisualization.models;
using DataVisualization.options;

namespace DataVisualization
{
    class _LineParallelAreaPlotView : _LineParallelPlotView
    {
        public _LineParallelAreaPlotView(_LayoutView layoutView, _PlotOption option) : base(layoutView, option)
        {
        }
        public override _LegendSymbol _legendSymbol()
        {
            return new _AreaLegendSymbol();
        }
        protected override List<_ParallelSeriesView> _seriesViews()
        {
            return base._seriesViews();
        }

        /// <summary>
        /// The cast uses as, so an entry that is not a _ParallelAreaSeriesView becomes null in the
        /// returned list.
        /// </summary>
        protected List<_ParallelAreaSeriesView> SeriesViews()
        {
            return _seriesViews().Select(i => i as _ParallelAreaSeriesView).ToList();
        }

        protected override _ParallelSeriesView _createSeriesView(_ParallelSeries series)
        {
            return new _ParallelAreaSeriesView(this, series);
        }

        protected _ParallelAreaSeriesView CreateSeriesView(_ParallelSeries series)
        {
            return _createSeriesView(series) as _ParallelAreaSeriesView;
        }
    }
    class _ParallelAreaSeriesView : _ParallelSeriesView
    {
        /// <summary>
        /// Vertex coordinates filled by _layout and read by _renderContent; the lists are created
        /// only in _layout, so it has to run before rendering.
        /// </summary>
        private List<double> ___xs;
        private List<double> ___ys;
        public PolygonShape _shape = new PolygonShape();
        public _ParallelAreaSeriesView(_ParallelPlotView plotView, _ParallelSeries series) : base(plotView, series)
        {
            // The series and this view then hold the same PolygonShape object, so vertices written
            // in _layout are visible through the series; a null series just skips the link.
            if (series != null) series.Shape = this.Shape;
        }
        public override IShape Shape
        {
            get
            {
                return _shape;
            }
        }

        public override void _layout(IRender engine, System.Drawing.RectangleF rectangle)
        {
            base._layout(engine, rectangle);
            this.___xs = new List<double>();
            this.___ys = new List<double>();
            // With no point views the lists stay empty, nothing is drawn, and _shape keeps
            // whatever Points it held before.
            if (this._pointViews().Count>0)
            {
                foreach (var pt in _pointViews())
                {
                    var location = pt._location();
                    // A point with a NaN coordinate is dropped as a whole, so the two lists keep
                    // the same length.
                    if (!double.IsNaN(location.X) && !double.IsNaN(location.Y)) { ___xs.Add(location.X); ___ys.Add(location.Y); }
                }
                // The first vertex is appended again to close the outline when any vertex was
                // collected.
                if (___xs.Count > 0) { ___xs.Add(___xs[0]); ___ys.Add(___ys[0]); }
                // Example: locations (10,20), (30,40), (NaN,5) give xs [10,30,10] and ys
                // [20,40,20], so the shape gets three points, the last equal to the first.
                var list = new List <System.Drawing.PointF>();
                // Pairs are formed up to the shorter list; X and Y at each index come from the
                // same point.
                for (int i = 0; i < System.Math.Min(___xs.Count, ___ys.Count); i++)
                {
                    list.Add(
                        new System.Drawing.PointF((float)___xs[i], (float)___ys[i])
                        );
                }
                _shape.Points = list;
            }
           
        }
        /// <summary>
        /// 重写渲染。
        /// </summary>
        /// <param name="context"></param>
        protected override void _renderContent(_RenderContext context)
        {
            IRender engine = context._render();

            engine.beginTransform();
            // Styles go onto the engine in layers: palette color 0 as the fill, then the series
            // color, the view style, the selected or unselected style when the plot area has any
            // selection, and the hover style last, each written after the one before it.
            Utils._applyStyle(engine, new _DataPointStyleOption() { fill = _plotView()._plotAreaView()._dvView()._colorProvider().getColor(0) });
            string linecolor = _data().color;
            if (linecolor != null) engine.fill = linecolor;
            _applyStyle(engine, _style());
            if (context._hasSelectionInPlotArea())
            {
                if (_data()._selected())
                {
                    _applyStyle(engine, _plotView()._plotAreaView()._dvView()._option().selectedStyle);
                }
                else
                {
                    _applyStyle(engine, _plotView()._plotAreaView()._dvView()._option().unselectedStyle);
                }
            }
            if (_hover())
            {
                _applyStyle(engine, _plotView()._option().config.hoverStyle);
            }
            if (___xs.Count > 0 && ___ys.Count > 0)
            {
                engine.drawPolygon(___xs, ___ys, "", null, "");
            }
            engine.restoreTransform();
        }
        private void _applyStyle(IRender engine, IDataPointStyleOption style)
        {
            Utils._applyStyle(engine, style);
        }
        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            // A hit inside the view rectangle reports the plot area element with no data model and
            // no selection adorner; any other position returns null.
            if (mEvent.contains(_rectangle()))
            {
                return new HitTestEventArgs(new PointF((float)mEvent.x, (float)mEvent.y),null, null, this, 
                    (new ElementType[] { ElementType.PlotArea }).ToList(), null, null);
            }
            return null;
        }
    }
}
