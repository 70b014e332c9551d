/*
 * Draws parallel-coordinate series as lines that close back on their first point.
 * _LineParallelLinePlotView creates a _ParallelLineSeriesView for each series and a line legend
 * symbol. Each series view gathers point locations in _layout into coordinate lists and into a
 * PolygonShape shared with the series model. _renderContent strokes those lists after layering
 * default, series, selection and hover styles onto the engine.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DataVisualization.models;
using DataVisualization.options;

namespace DataVisualization
{
    class _LineParallelLinePlotView : _LineParallelPlotView
    {
        public _LineParallelLinePlotView(_LayoutView layoutView, _PlotOption option) : base(layoutView, option)
        {
        }
        public override _LegendSymbol _legendSymbol()
        {
            return new _LineLegendSymbol(false);
        }
        protected override List<_ParallelSeriesView> _seriesViews()
        {
            return base._seriesViews();
        }

        protected List<_ParallelLineSeriesView> SeriesViews()
        {
            // Entries that are not _ParallelLineSeriesView come back as null, since the cast uses
            // as.
            return _seriesViews().Select(s => s as _ParallelLineSeriesView).ToList();
        }

        protected override _ParallelSeriesView _createSeriesView(_ParallelSeries series)
        {
            return new _ParallelLineSeriesView(this, series);
        }

        protected _ParallelLineSeriesView CreateSeriesView(_ParallelSeries series)
        {
            return _createSeriesView(series) as _ParallelLineSeriesView;
        }
    }

    class _ParallelLineSeriesView : _ParallelSeriesView
    {
        private List<double> ___xs;
        private List<double> ___ys;
        public PolygonShape _shape = new PolygonShape();
        public _ParallelLineSeriesView(_ParallelPlotView plotView, _ParallelSeries series) : base(plotView, series)
        {
            // Gives the series the same PolygonShape this view fills in _layout; a null series
            // skips the link.
            if (series != null) series.Shape = this.Shape;
        }
        public override IShape Shape
        {
            get
            {
                return _shape;
            }
        }
        /// <summary>
        /// Base line look before any configured style: palette color 0 as stroke, width 1, NaN
        /// opacity and a null dash pattern.
        /// </summary>
        protected _LineStyleOption _defaultStyle()
        {
            return new _LineStyleOption()
            {
                opacity = double.NaN,
                stroke = _plotView()._plotAreaView()._dvView()._colorProvider().getColor(0),
                strokeWidth = 1,
                strokeDasharray = null
            };
        }
        public override void _layout(IRender engine, RectangleF rectangle)
        {
            base._layout(engine, rectangle);
            // New lists on every layout keep vertices from an earlier layout out; _renderContent
            // reads these lists, so _layout must run first.
            this.___xs = new List<double>();
            this.___ys = new List<double>();
            // With no point views nothing is collected and _shape keeps its previous Points.
            if (this._pointViews().Count > 0)
            {
                foreach (var pt in _pointViews())
                {
                    var location = pt._location();
                    // A point with a NaN X or Y coordinate is dropped whole, so the pairs stay
                    // in line.
                    if (!double.IsNaN(location.X) && !double.IsNaN(location.Y))
                    {
                        ___xs.Add(location.X);
                        ___ys.Add(location.Y);
                    }
                }
                // The first vertex is repeated so the line returns to its start, when there is
                // one.
                if (___xs.Count > 0)
                {
                    ___xs.Add(___xs[0]);
                    ___ys.Add(___ys[0]);
                }
                var list = new List<System.Drawing.PointF>();
                // Example: locations (0,0), (5,NaN), (8,3) give xs [0,8,0] and ys [0,3,0], a path
                // of three points ending where it began.
                for (int i = 0; i < Math.Min(___xs.Count, ___ys.Count); i++)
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
            // Unlike the area view, the series color goes to the stroke; the selected or
            // unselected style follows only when the plot area has a selection, and the hover
            // style comes last.
            Utils._applyStyle(engine, _defaultStyle());
            string linecolor = _data().color;
            if (linecolor != null) engine.stroke = linecolor;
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
            // Nothing is drawn when there were no points or every location had a NaN coordinate.
            if (___xs.Count > 0 && ___ys.Count > 0)
            {
                engine.drawLines(___xs, ___ys, "", null, "");
            }
            engine.restoreTransform();
        }
        private void _applyStyle(IRender engine, IDataPointStyleOption style)
        {
            Utils._applyStyle(engine, style);
        }
    }
}
