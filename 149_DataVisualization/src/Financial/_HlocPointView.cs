/*
 * Renders one high-low-open-close data point as up to three line segments: the stem, the open tick
 * and the close tick. It also supports hit testing and selection adorners for the point. The six
 * write-only endpoint properties must be set first. refresh then stores the bounding rectangle,
 * and _createPoints uses that rectangle to build the hit boxes and anchors. _renderContent layers
 * styles from general to specific before drawing, and onHitted maps a pointer position to the part
 * of the glyph it falls on. Both the Shape getter and _renderContent keep the model's Shape in
 * step with the current endpoints.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DataVisualization.core;
using DataVisualization.models;
using DataVisualization.options;

namespace DataVisualization.Financial
{
    internal class _HlocPointView : _CartesianPointView
    {
        /// <summary>
        /// Offset that centres the 20-pixel hit boxes on their anchors in _createPoints. The 20 is
        /// written separately, so both values must change together to keep the boxes centred.
        /// </summary>
        public const double PADDING = 10;

        /// <summary>
        /// Keeps the model so that each render can refresh its Shape. The first Shape is computed
        /// here, before any endpoint has been set.
        /// </summary>
        public _HlocPointView(_CartesianPoint model, _PlotView plotview) : base(model, plotview)
        {
            if (model != null)
            {
                this._model = model;
                model.Shape = this.Shape;
            }
        }

        /// <summary>
        /// Bounding box of the endpoints that have been set. An endpoint equal to PointF.Empty,
        /// that is (0,0), counts as unset and is skipped. Width and height are at least 1, so a
        /// vertical stem from (5,10) to (5,30) alone gives a 1×20 rectangle.
        /// </summary>
        public override IShape Shape
        {
            get
            {
                List<PointF> points = new List<PointF>();
                if (_hlStartPt != PointF.Empty)
                    points.Add(this._hlStartPt);
                if (_hlEndPt != PointF.Empty)
                    points.Add(this._hlEndPt);
                if (_openStartPt != PointF.Empty)
                    points.Add(this._openStartPt);
                if (_openEndPt != PointF.Empty)
                    points.Add(this._openEndPt);
                if (_closeStartPt != PointF.Empty)
                    points.Add(this._closeStartPt);
                if (_closeEndPt != PointF.Empty)
                    points.Add(this._closeEndPt);
                // NaN means no point has been seen yet, so the first point seeds both the minimum
                // and the maximum.
                double minX = double.NaN, maxX = double.NaN;
                double minY = double.NaN, maxY = double.NaN;
                foreach (PointF p in points)
                {
                    minX = double.IsNaN(minX) ? p.X : Math.Min(minX, p.X);
                    maxX = double.IsNaN(maxX) ? p.X : Math.Max(maxX, p.X);
                    minY = double.IsNaN(minY) ? p.Y : Math.Min(minY, p.Y);
                    maxY = double.IsNaN(maxY) ? p.Y : Math.Max(maxY, p.Y);
                }

                return new RectangleShape(new RectangleF((float)minX, (float)minY, (float)Math.Max(1, maxX - minX), (float)Math.Max(1, maxY - minY)));
            }
        }

        /// <summary>
        /// Ends of the vertical high-low stem. onHitted reports the box at the start as "high" and
        /// the box at the end as "low".
        /// </summary>
        PointF _hlStartPt;

        public PointF hlLineStart
        {
            set { this._hlStartPt = value; }
        }

        PointF _hlEndPt;

        public PointF hlLineEnd
        {
            set { this._hlEndPt = value; }
        }

        /// <summary>
        /// Ends of the open tick. Its hit box starts at the start point and reaches half the
        /// point's width to the right.
        /// </summary>
        PointF _openStartPt;

        public PointF openLineStart
        {
            set { this._openStartPt = value; }
        }

        PointF _openEndPt;

        public PointF openLineEnd
        {
            set { this._openEndPt = value; }
        }

        /// <summary>
        /// Ends of the close tick. Its hit box ends at the end point and reaches half the point's
        /// width to the left.
        /// </summary>
        PointF _closeStartPt;

        public PointF closeLineStart
        {
            set { this._closeStartPt = value; }
        }

        PointF _closeEndPt;

        public PointF closeLineEnd
        {
            set { this._closeEndPt = value; }
        }

        public override MultiType _data()
        {
            return base._data();
        }

        /// <summary>
        /// Returns the point's data as a stock point, or null when the value holds another type.
        /// _renderContent dereferences the result without a check, so it expects stock-point data.
        /// </summary>
        public Financial.models._StockPoint Data()
        {
            MultiType data = this._data();
            if (data.IsType<Financial.models._StockPoint>()) return data.GetValue<Financial.models._StockPoint>();
            return null;
        }

        /// <summary>
        /// Bottom layer of the style stack in _renderContent: a 1-pixel stroke in the HLOC default
        /// colour, with every other entry left NaN or null.
        /// </summary>
        protected IDataPointStyleOption _defaultStyle()
        {
            return new _DataPointStyleOption
            {
                opacity = double.NaN,
                fill = null,
                stroke = Utils.___Constant_Hloc_Style_Stroke,
                strokeWidth = 1,
                strokeDasharray = null,
                symbolShape = null,
                symbolOpacity = double.NaN,
                symbolFill = null,
                symbolStroke = null,
                symbolStrokeWidth = double.NaN,
                symbolStrokeDasharray = null
            };
        }

        protected override void _renderContent(_RenderContext context)
        {
            IRender engine = context._render();
            engine.beginTransform();
            // Layers are applied in this order: default style, parent colour, point colour, series
            // style, point style, then the selected or unselected style when the plot area has a
            // selection, then the hover style, and finally the view's own opacity.
            this._applyStyle(engine, this._defaultStyle());
            if (this.Data().parent.color != null)
            {
                engine.fill = this.Data().parent.color;
                engine.stroke = this.Data().parent.color;
            }

            if (this.Data().color != null)
            {
                engine.fill = this.Data().color;
                engine.stroke = this.Data().color;
            }

            this._applyStyle(engine, this.Data()._series().style);
            this._applyStyle(engine, this.Data().style);
            _ConfigOption option = this.Data()._series()._plot()._plotView()._plotAreaView()._dvView()._option();
            if (context._hasSelectionInPlotArea())
            {
                if (this.Data()._selected())
                    DataVisualization.Utils._applyStyle(engine, option.selectedStyle);
                else
                    DataVisualization.Utils._applyStyle(engine, option.unselectedStyle);
            }

            if (this._hover())
                DataVisualization.Utils._applyStyle(
                    engine, this.Data()._series()._plot()._option().config.hoverStyle);
            if (!double.IsNaN(this.opacity))
                engine.opacity = this.opacity;
            // A stem whose high and low coincide is drawn one pixel long so the point stays
            // visible. Zero-length open and close ticks are skipped instead.
            if (!this._hlStartPt.Equals(this._hlEndPt))
                engine.drawLine(this._hlStartPt.X, this._hlStartPt.Y, this._hlEndPt.X, this._hlEndPt.Y);
            else
                engine.drawLine(this._hlStartPt.X, this._hlStartPt.Y, this._hlEndPt.X, this._hlEndPt.Y + 1);
            if (!this._openStartPt.Equals(this._openEndPt))
                engine.drawLine(this._openStartPt.X, this._openStartPt.Y, this._openEndPt.X, this._openEndPt.Y);
            if (!this._closeStartPt.Equals(this._closeEndPt))
                engine.drawLine(this._closeStartPt.X, this._closeStartPt.Y, this._closeEndPt.X, this._closeEndPt.Y);
            engine.restoreTransform();
            // Updates the model's shape so it matches the endpoints just drawn.
            if (this._model != null)
                this._model.Shape = this.Shape;
        }

        private void _applyStyle(IRender engine, IDataPointStyleOption style)
        {
            DataVisualization.Utils._applyStyle(engine, style);
        }

        _CartesianPoint _model;

        /// <summary>
        /// Recomputes the bounding rectangle from all six endpoints, including any still at (0,0),
        /// unlike Shape. It then rebuilds the selection points. The rectangle must be stored first
        /// because _createPoints sizes the open and close boxes from its width.
        /// </summary>
        public override void refresh()
        {
            var xs = new List<double>
            {
                this._hlStartPt.X,
                this._hlEndPt.X,
                this._openEndPt.X,
                this._openStartPt.X,
                this._closeEndPt.X,
                this._closeStartPt.X
            };
            var ys = new List<double>
            {
                this._hlStartPt.Y,
                this._hlEndPt.Y,
                this._openEndPt.Y,
                this._openStartPt.Y,
                this._closeEndPt.Y,
                this._closeStartPt.Y
            };
            var x = _Util.min(xs);
            var y = _Util.min(ys);
            var w = _Util.max(xs) - x;
            var h = _Util.max(ys) - y;
            this._rectangle(new RectangleF((float) x, (float) y, (float) w, (float) h));
            this._selection.points = this._createPoints();
        }

        List<RectangleF> ___hittestRects;
        List<PointF> ___adorner;
        /// <summary>
        /// Tests the boxes in the order _createPoints built them and returns on the first one that
        /// contains the pointer. Where boxes overlap the earlier one wins, so a press on the high
        /// end reports "high" rather than the stem. Index 4, the whole stem, reports an empty
        /// position. Returns null when nothing is hit. It relies on _createPoints having built the
        /// box list.
        /// </summary>
        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            for (var i = 0; i < this.___hittestRects.Count; i++)
            {
                var rect = this.___hittestRects[i];
                if (mEvent.contains(rect))
                {
                    string pos = null;
                    switch (i)
                    {
                        case 0:
                            pos = "high";
                            break;
                        case 1:
                            pos = "open";
                            break;
                        case 2:
                            pos = "close";
                            break;
                        case 3:
                            pos = "low";
                            break;
                        case 4:
                            pos = string.Empty;
                            break;
                    }

                    if (pos != null)
                    {
                        this._selection.points = this._createPoints();
                        return new HitTestEventArgs(new PointF((float) mEvent.x, (float) mEvent.y), this.Data(), null,
                            this, new[] {ElementType.Shape}.ToList(), this._selection, pos);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Builds five hit boxes. Boxes 0 and 3 are 20×20 squares centred on the stem's ends. Boxes
        /// 1 and 2 are 20 tall and half the rectangle wide. Box 4 covers the whole stem with 10
        /// pixels of padding, so a stem from (50,100) to (50,160) gives (40,90,20,80).
        /// </summary>
        internal override List<PointF> _createPoints()
        {
            this.___hittestRects = new List<RectangleF>();
            this.___adorner = new List<PointF>();
            this.___hittestRects.Add(new RectangleF((float) (this._hlStartPt.X - PADDING),
                (float) (this._hlStartPt.Y - PADDING), 20, 20));
            this.___adorner.Add(this._hlStartPt);
            this.___hittestRects.Add(new RectangleF((float) this._openStartPt.X, (float) (this._openStartPt.Y - PADDING),
                this._rectangle().Width / 2, 20));
            this.___adorner.Add(this._openStartPt);
            this.___hittestRects.Add(new RectangleF((float) (this._closeEndPt.X - this._rectangle().Width / 2),
                (float) (this._closeEndPt.Y - PADDING), this._rectangle().Width / 2, 20));
            this.___adorner.Add(this._closeEndPt);
            this.___hittestRects.Add(new RectangleF((float) (this._hlEndPt.X - PADDING), (float) (this._hlEndPt.Y - PADDING),
                20, 20));
            this.___adorner.Add(this._hlEndPt);
            this.___hittestRects.Add(new RectangleF((float) (this._hlStartPt.X - PADDING),
                (float) (this._hlStartPt.Y - PADDING), 20, (float) (this._hlEndPt.Y - this._hlStartPt.Y + 20)));
            // The four anchors follow hit-box order 0 to 3: high end, open, close, low end.
            return new List<PointF> {this._hlStartPt, this._openStartPt, this._closeEndPt, this._hlEndPt};
        }
    }
}
