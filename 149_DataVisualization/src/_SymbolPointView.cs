/*
 * Draws a single cartesian data point as a symbol plus an optional text label. The constructor
 * starts with an empty, hidden label, and refresh rebuilds the inherited coordinate lists from the
 * point's rectangle. _renderContent layers series and point colors and styles onto the engine,
 * falls back to palette color 0 when no fill remains, applies selection, opacity and hover
 * settings, and hands the result to the symbol's render method.
 */
using System.Drawing;
using DataVisualization.models;
using DataVisualization.options;

namespace DataVisualization
{
    class _SymbolPointView : _CartesianPointView
    #region properties
    {
        /// <summary>
        /// 数据点的形状。
        /// </summary>
        private ISymbol ___symbol;
        /// <summary>
        /// Text drawn at labelrect's top-left corner, only when non-empty and hidelabel is false.
        /// </summary>
        public string label;
        /// <summary>
        /// 数据点标签的矩形。
        /// </summary>
        public RectangleF labelrect;
        /// <summary>
        /// 指示数据点标签是否被隐藏的标志，值为 true 将隐藏标签，否则将显示标签。
        /// </summary>
        public bool hidelabel;
        public _StyleOption labelstyle;
        public ISymbol symbol;
        /// <summary>
        /// A new RectangleShape around the current rectangle is built on every read.
        /// </summary>
        public override IShape Shape => new RectangleShape(_rectangle());
        #endregion
        #region ctor
        /// <summary>
        /// 用点模型和视图的宿主对象初始化新的实例。
        /// </summary>
        /// <param name="model">点模型。</param>
        /// <param name="symbol">点的形状。</param>
        /// <param name="plotview">视图的宿主对象。</param>
        public _SymbolPointView(_CartesianPoint model, ISymbol symbol, _PlotView plotview) : base(model, plotview)
        {
            label = "";
            labelrect = new RectangleF();
            // The label starts hidden, so setting label alone does not show it.
            hidelabel = true;
            this.symbol = symbol;
        }
        #endregion
        #region imp
        public override void refresh()
        {
            base.refresh();
            var rect = _rectangle();
            // Replaces ___xs and ___ys with points generated from the current rectangle by
            // _Util.createPtsFromRect.
            var pts = _Util.createPtsFromRect(_rectangle(), 20);
            ___xs = pts.xs;
            ___ys = pts.ys;
        }
        /// <summary>
        /// 重写渲染。
        /// </summary>		
        protected override void _renderContent(_RenderContext context)
        {
            IRender engine = context._render();
            _CartesianPoint model = Data();
            engine.beginTransform();

            // The point's own color is set after the series color, so it wins when both exist; the
            // styles then follow, series before point.
            if (model._series().color != null)
            {
                engine.fill = model._series().color;
            }
            if (model.color != null)
            {
                engine.fill = model.color;
            }
            _applyStyle(engine, model._series().style);
            _applyStyle(engine, model._style());
            // A fill that is missing, or the string none, after those steps is replaced with
            // palette color 0.
            if (engine.fill == null || engine.fill.ToString() == "none")
            {
                Utils._applyStyle(engine, new
                {
                    fill = model._series()._plot()._plotView()._plotAreaView()._dvView()._colorProvider().getColor(0)
                });
            }
            if (context._hasSelectionInPlotArea())
            {
                if (model._selected())
                {
                    _applyStyle(engine, model._series()._plot()._plotView()._plotAreaView()._dvView()._option().selectedStyle);
                }
                else
                {
                    _applyStyle(engine, model._series()._plot()._plotView()._plotAreaView()._dvView()._option().unselectedStyle);
                }
            }
            if (!double.IsNaN(opacity))
            {
                engine.opacity = opacity;
            }

            // With _scale set to 1 here, the hovered rectangle is a clone scaled by 1 and keeps
            // its size; hover changes the styles.
            _scale = 1;
            var rc = _rectangle();
            if (_hover())
            {
                _applyStyle(engine, model._series()._plot()._option().config.hoverStyle);
                rc = _Util.scale(_rectangle().clone(), _scale);
            }
            // The symbol receives the engine's fill, stroke, stroke width and dash pattern as they
            // stand after all styles.
            symbol.render(engine, rc, new
            {
                engine.fill,
                engine.stroke,
                engine.strokeWidth,
                engine.strokeDasharray
            });

            if (!hidelabel && !string.IsNullOrEmpty(label))
            {
                engine.drawString(label, new PointF(labelrect.Left, labelrect.Top), Utils.___Constant_Core_Label_ClassName, labelstyle);
            }
            engine.restoreTransform();
        }
        #endregion

        /// <summary>
        /// Reads only the symbol-prefixed properties of a style; a null style is ignored, and NaN
        /// numbers or null or empty strings leave the engine value as it was.
        /// </summary>
        private void _applyStyle(IRender engine, IDataPointStyleOption style)
        {
            if (style == null) return;
            if (!double.IsNaN(style.symbolOpacity)) engine.opacity = style.symbolOpacity;
            if (!string.IsNullOrEmpty(style.symbolFill)) engine.fill = style.symbolFill;
            if (!string.IsNullOrEmpty(style.symbolStroke)) engine.stroke = style.symbolStroke;
            if (!double.IsNaN(style.symbolStrokeWidth)) engine.strokeWidth = style.symbolStrokeWidth;
            if (!string.IsNullOrEmpty(style.symbolStrokeDasharray)) engine.strokeDasharray = style.symbolStrokeDasharray;
        }
    }

}
