/*
 * Draws one candlestick and handles its hit testing, and also supplies the legend symbol for a
 * candlestick series. The plot view sets the four wick endpoints and the body rectangle. Rendering
 * layers styles from the default through series, point, selection and hover, then draws both wicks
 * and the body. _createPoints splits the body into hit bands and gathers selection and adorner
 * points. onHitted reads those bands to tag a hit, so it finds nothing until _createPoints has
 * run. The legend symbol is a horizontal line.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DataVisualization.models;
using DataVisualization.Financial.models;
using DataVisualization.core;
using System.Linq;
using DataVisualization.options;
using Newtonsoft.Json.Linq;

namespace DataVisualization.Financial
{
    internal class _CandleStickLegendSymbol : _LegendSymbol
    {
        /// <summary>
        /// draw symbol
        /// </summary>
        public override void render(IRender render, RectangleF rectangle, object style = null)
        {
            // The series color wins; the symbol's own color is used only when the series color is
            // null or empty.
            var stroke = _seriesColor();
            if (string.IsNullOrEmpty(stroke))
            {
                stroke = color;
            }
            render.beginTransform();
            // A one-pixel stroke in that color is merged with the symbol's _style, inside a
            // transform that is restored after drawing.
            DataVisualization.Utils._applyStyle(render, core.Utils.merge(new _DataPointStyleOption()
            {
                stroke = stroke,
                strokeWidth = 1
            }, _style));
            // The line spans the full width at the vertical middle; a rectangle with top 10 and
            // height 8 gives y 14.
            render.drawLine(rectangle.Left, rectangle.Top + (rectangle.Height / 2)
               , rectangle.Right, rectangle.Top + (rectangle.Height / 2)
               , "", null);
            render.restoreTransform();
        }
    }
    internal class _CandleStickPointView : _CartesianPointView
    {
        /// <summary>
        /// Four bands stacked over the body, rebuilt by _createPoints; onHitted turns a band's
        /// index into a price tag.
        /// </summary>
        private List<RectangleF> ___hittestRects;
        private List<PointF> ___adorner;
        private PointF ___topLineStartLocation;
        private PointF ___topLineEndLocation;
        private PointF ___bottomLineStartLocation;
        private PointF ___bottomLineEndLocation;

        public _CandleStickPointView(_StockPoint model, _PlotView plotview) : base(model, plotview)
        {
            ___hittestRects = new List<RectangleF>();
        }
        /// <summary>
        /// required
        /// </summary>
        public override IShape Shape { get { var rect = _rectangle(); rect.Y = ___topLineStartLocation.Y; rect.Height = ___bottomLineStartLocation.Y - ___topLineStartLocation.Y; return new RectangleShape(rect); } }
        public PointF topLineStart { get { return ___topLineStartLocation; } set { ___topLineStartLocation = value; } }
        public PointF topLineEnd { get { return ___topLineEndLocation; } set { ___topLineEndLocation = value; } }
        public PointF bottomLineStart { get { return ___bottomLineStartLocation; } set { ___bottomLineStartLocation = value; } }
        public PointF bottomLineEnd { get { return ___bottomLineEndLocation; } set { ___bottomLineEndLocation = value; } }
        public override MultiType _data()
        {
            return base._data();
        }
        /// <summary>
        /// override
        /// </summary>
        /// <returns></returns>
        public _StockPoint Data()
        {
            // Returns null when the stored value is not a _StockPoint.
            var values = _data();
            return values.IsType<_StockPoint>() ?
                values.GetValue<_StockPoint>() : null;
        }
        /// <summary>
        /// new property
        /// </summary>
        protected IDataPointStyleOption _defaultStyle()
        {
            // Base style layer: no fill and a one-pixel stroke in the shared candlestick color,
            // with NaN or null for the other members so later layers may set them.
            return new _DataPointStyleOption()
            {
                opacity = System.Double.NaN,
                        fill = "none",
                        stroke = Utils.___Constant_Candle_Stick_Style_Stroke,
                        strokeWidth = 1,
                        strokeDasharray = null,
                        symbolShape = null,
                        symbolOpacity = System.Double.NaN,
                        symbolFill = null,
                        symbolStroke = null,
                        symbolStrokeWidth = System.Double.NaN,
                        symbolStrokeDasharray = null
                    };
        }
        protected override void _renderContent(_RenderContext context)
        {
            var engine = context._render();
            engine.beginTransform();
            _applyStyle(engine, _defaultStyle());
            // A parent color, and then a point color, each replace both fill and stroke, so the
            // point's color beats the parent's; the series and point styles are applied after
            // these.
            if (Data().parent.color != null) { engine.fill = Data().parent.color; engine.stroke = Data().parent.color; }
            if (Data().color != null) { engine.fill = Data().color; engine.stroke = Data().color; }
            _applyStyle(engine, Data()._series().style);
            _applyStyle(engine, Data().style);
            var config = Data()._series()._plot()._plotView()._plotAreaView()._dvView()._option();
            // Selection styling applies only while something in the plot area is selected; the
            // point then gets the selected or the unselected style from the top-level view option.
            if (context._hasSelectionInPlotArea())
            {
                if (Data()._selected())
                {
                    DataVisualization.Utils._applyStyle(engine, config.selectedStyle);
                }
                else
                {
                    DataVisualization.Utils._applyStyle(engine, config.unselectedStyle);
                }
            }
            // The hover style is applied last, on top of any selection style.
            if (_hover())
            {
                DataVisualization.Utils._applyStyle(engine, Data()._series()._plot()._option().config.hoverStyle);
            }
            // A wick whose two ends coincide, as when the high equals the upper body end, is drawn
            // one pixel long so it still shows.
            if (!___topLineStartLocation.Equals(___topLineEndLocation))
            {
                engine.drawLine(___topLineStartLocation.X, ___topLineStartLocation.Y, ___topLineEndLocation.X, ___topLineEndLocation.Y,
                    "", null);
            }
            else
            {
                engine.drawLine(___topLineStartLocation.X, ___topLineStartLocation.Y, ___topLineEndLocation.X, ___topLineEndLocation.Y + 1
                    , "", null);
            }
            if (!___bottomLineStartLocation.Equals(___bottomLineEndLocation))
            {
                engine.drawLine(___bottomLineStartLocation.X, ___bottomLineStartLocation.Y, ___bottomLineEndLocation.X, ___bottomLineEndLocation.Y
                    , "", null);
            }
            else
            {
                engine.drawLine(___bottomLineStartLocation.X, ___bottomLineStartLocation.Y, ___bottomLineEndLocation.X, ___bottomLineEndLocation.Y + 1
                    , "", null);
            }
            // Opacity is set after both wicks are drawn and before the body.
            if (!double.IsNaN(opacity))
            {
                engine.opacity = opacity;
            }
            // A zero-height body, from equal open and close or a single known price, is drawn as a
            // horizontal line across its width.
            if (_rectangle().Height != 0)
            {
                engine.drawRect(_rectangle().Left, _rectangle().Top, _rectangle().Width, _rectangle().Height, "", null);
            }
            else
            {
                engine.drawLine(_rectangle().Left, _rectangle().Top, _rectangle().Left + _rectangle().Width, _rectangle().Top
                    , "", null);
            }
            engine.restoreTransform();
        }
        private void _applyStyle(IRender engine, IDataPointStyleOption style)
        {
            DataVisualization.Utils._applyStyle(engine, style);
        }
        public override void refresh()
        {
            base.refresh();
        }
        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            // Bands are tested in order and the first one containing the event wins; an event
            // outside every band returns null.
            for (int i = 0; i < ___hittestRects.Count; i++)
            {
                RectangleF element = ___hittestRects[i];
                if (mEvent.contains(element))
                {
                    // When open exceeds close, band 1 is tagged open and band 2 close; otherwise
                    // it is the reverse. Band 0 is high and band 3 is low.
                    bool flag = Data().item.open > Data().item.close;
                    string tag = null;
                    switch (i)
                    {
                        case 0:
                            {
                                tag = "high";
                                break;
                            }
                        case 1:
                            {
                                if (flag)
                                {
                                    tag = "open";
                                }
                                else
                                {
                                    tag = "close";
                                }
                                break;
                            }
                        case 2:
                            {
                                if (flag)
                                {
                                    tag = "close";
                                }
                                else
                                {
                                    tag = "open";
                                }
                                break;
                            }
                        case 3:
                            {
                                tag = "low";
                                break;
                            }
                    }
                    if (tag != null)
                    {
                        // Rebuilding the selection points also replaces ___hittestRects; the loop
                        // does not continue, because the method returns next.
                        _selection.points = _createPoints();
                        HitTestEventArgs hitTestEventArgs = new HitTestEventArgs(new PointF((float)mEvent.x, (float)mEvent.y), Data(),
                            null, this, new List<ElementType>(new ElementType[] { ElementType.Shape }), _selection, tag);
                        return hitTestEventArgs;
                    }
                }
            }
            return null;
        }

        internal override List<PointF> _createPoints()
        {
            ___hittestRects = new List<RectangleF>();
            ___adorner = new List<PointF>();
            float top = _rectangle().Top;
            float bottom = _rectangle().Bottom;
            // local_top equals top and local_bottom equals bottom, so bands 0 and 3 have zero
            // height and bands 1 and 2 are the body's upper and lower halves; a body at Y 80 with
            // height 40 gives 80 to 100 and 100 to 120.
            float local_top = top;
            float local_middle = _rectangle().Top + (_rectangle().Height / 2);
            float local_bottom = _rectangle().Bottom;
            ___hittestRects.Add(new RectangleF(_rectangle().Left, top, _rectangle().Width, local_top - top));
            ___hittestRects.Add(new RectangleF(_rectangle().Left, local_top, _rectangle().Width, local_middle - local_top));
            ___hittestRects.Add(new RectangleF(_rectangle().Left, local_middle, _rectangle().Width, local_bottom - local_middle));
            ___hittestRects.Add(new RectangleF(_rectangle().Left, local_bottom, _rectangle().Width, bottom - local_bottom));
            // Adorner points trace the candle from the high end through both body ends to the low
            // end.
            ___adorner.Add(___topLineStartLocation);
            ___adorner.Add(___topLineEndLocation);
            ___adorner.Add(___bottomLineEndLocation);
            ___adorner.Add(___bottomLineStartLocation);

            List<PointF> pointsList = new List<PointF>();
            string[] fields = null;
            string field = null;
            if (_data().IsType<_StockPoint>())
            {
                var data = _data().GetValue<_StockPoint>();
                field = data.field;
                if (field != null)
                {
                    // A field such as "[item].[open]" becomes "item.open" and splits into item and
                    // open; a null field leaves fields null, which selects every price.
                    field = field.Replace("[", "").Replace("]", "");
                    fields = field.Split(".");
                }
                RectangleF rectangle = _rectangle();
                if (fields == null || fields.Contains("open"))
                {
                    // The open edge is the rectangle's Top when open exceeds close and its Bottom
                    // otherwise; each edge adds its two corners.
                    if (data.open > data.close)
                    {
                        pointsList.Add(new PointF(rectangle.Left, rectangle.Top));
                        pointsList.Add(new PointF(rectangle.Right, rectangle.Top));
                    }
                    else
                    {
                        pointsList.Add(new PointF(rectangle.Right, rectangle.Bottom));
                        pointsList.Add(new PointF(rectangle.Left, rectangle.Bottom));
                    }
                }
                // Close always uses the edge opposite to open, so without a filter each edge
                // appears once.
                if (fields == null || fields.Contains("close"))
                {
                    if (data.open > data.close)
                    {
                        pointsList.Add(new PointF(rectangle.Right, rectangle.Bottom));
                        pointsList.Add(new PointF(rectangle.Left, rectangle.Bottom));
                    }
                    else
                    {
                        pointsList.Add(new PointF(rectangle.Left, rectangle.Top));
                        pointsList.Add(new PointF(rectangle.Right, rectangle.Top));
                    }
                }
            }
            // High and low are the wick starts; they are still added when the data is not a
            // _StockPoint, because fields then stays null.
            var highPoint = topLineStart;
            if (fields == null || fields.Contains("high"))
            {
                pointsList.Add(highPoint);
            }
            var lowPoint = bottomLineStart;
            if (fields == null || fields.Contains("low"))
            {
                pointsList.Add(lowPoint);
            }
            // Adorner points come last, so with no filter the list holds ten points: four body
            // corners, high, low, then four wick ends.
            pointsList.AddRange(___adorner);
            return pointsList;
        }
    }
}
