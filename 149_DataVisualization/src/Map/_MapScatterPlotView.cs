/*
 * Draws data points as symbols placed on geographic features. _layout runs the base layout, then,
 * for each scatter point, finds the first shape view whose feature name equals the point's
 * location identifier. It sizes a square around that shape's anchor, picks a symbol from the
 * plugin registry and records a circular hit area. _SymbolPointView renders the symbol after
 * layering colour, point style, a fallback palette colour, selection styles and hover style onto
 * the renderer.
 */
using DataVisualization.models;
using DataVisualization.options;
using DataVisualization.Map.models;
using DataVisualization.Map.options;
using System;
using System.Drawing;
namespace DataVisualization.Map
{
    class _MapScatterPlotView : _BaseMapPlotView
    {
        public _MapScatterPlotView(_LayoutView layoutView, IPlotOption option) : base(layoutView, option)
        {
        }

        public override _PlotData _data()
        {
            return Data();
        }
        public DataVisualization.Map.models._MapScatterPlot Data()
        {
            return base._data() as DataVisualization.Map.models._MapScatterPlot;
        }

        protected override _PlotData _createData(_DataSource dataSource)
        {
            return CreateData(dataSource);
        }
        protected models._MapScatterPlot CreateData(_DataSource dataSource)
        {
            return new models._MapScatterPlot(this, dataSource, _option());
        }
        public override void _layout(IRender engine, RectangleF rectangle)
        {
            // The shape views read below come from the Geography coordinate system's latest
            // layout.
            base._layout(engine, rectangle);
            _children.Clear();
            foreach (var point in Data().points)
            {
                _SymbolPointView view = null;
                // Points that are not _MapScatterPoint are skipped and get neither a view nor a
                // hit area.
                if (point is _MapScatterPoint _point)
                {
                    double radius = point.size;
                    // A missing size falls back to 10 px.
                    if (double.IsNaN(radius)) { radius = 10; }
                    // When no feature matches, the centre stays at (0,0).
                    PointF center = new PointF();
                    foreach (var shape in this._coordinateSystemView()._shapeViews())
                    {
                        if (_point.location != null && _point.location.identify == shape.feature.name)
                        {
                            center = shape._center();
                            break;
                        }
                    }
                    // The symbol lookup falls back from the point's own shape to the configured
                    // symbolShape, and then to Dot.
                    if (!String.IsNullOrEmpty(point.shape))
                    {
                        ISymbol symbol = DataVisualization.plugins._Plugins._symbol(point.shape);
                        if (symbol == null && !String.IsNullOrEmpty(_option().config.style.symbolShape)) { symbol = DataVisualization.plugins._Plugins._symbol(_option().config.style.symbolShape); }
                        if (symbol == null) { symbol = DataVisualization.plugins._Plugins._symbol("Dot"); }
                        view = new _SymbolPointView(_point, symbol, this);
                    }
                    else
                    {
                        ISymbol symbol = null;
                        if (!String.IsNullOrEmpty(_option().config.style.symbolShape))
                        {
                            symbol = DataVisualization.plugins._Plugins._symbol(_option().config.style.symbolShape);
                        }
                        if (symbol == null) { symbol = DataVisualization.plugins._Plugins._symbol("Dot"); }
                        view = new _SymbolPointView(_point, symbol, this);
                        // Only this branch marks the view visible and refreshes it.
                        view._visible(true);
                        view.refresh();
                    }
                    // size acts as the diameter. For example, size 20 at (100,50) gives the
                    // rectangle (90,40,20,20) and a hit circle of radius 10.
                    view._rectangle(new RectangleF((float)(center.X - radius / 2), (float)(center.Y - radius / 2), (float)radius, (float)radius));
                    _children.Add(view);
                    _hitTester.add(new _CircleArea(center, 0.5 * radius, point));
                }
            }
        }
        public override void _render(_RenderContext context)
        {
            // Children are reordered only when selection is enabled. This override does not call
            // the base, so only the children are drawn, in list order.
            if (this._plotAreaView()._dvView()._option().selectionMode != SelectionMode.None)
            {
                _Util.sort<_View>(_children, (_View a, _View b) =>
                {
                    if (a == b) { return false; }
                    else { return true; }
                });
            }
            for (int i = 0; i < _children.Count; i++)
            {
                _children[i]._render(context);
            }
        }

    }
    /// <summary>
    /// Renders one scatter point as a symbol, with an optional text label that is hidden by
    /// default.
    /// </summary>
    class _SymbolPointView : _PointView
    {
        private ISymbol ___symbol;
        public _SymbolPointView(_MapScatterPoint model, ISymbol symbol, _PlotView plotview) : base(model, plotview)
        {
            this.label = "";
            this.labelrect = new RectangleF(0, 0, 0, 0);
            this.hidelabel = true;
            this.symbol = symbol;
        }
        public string label;
        public RectangleF labelrect;
        public bool hidelabel;
        public _StyleOption labelstyle;
        public override IShape Shape
        {
            get
            {
                return new RectangleShape(this._rectangle());
            }
        }

        public ISymbol symbol;
        protected override void _renderContent(_RenderContext context)
        {
            var engine = context._render();
            var point = _data();
            if (point.IsType<_MapScatterPoint>())
            {
                var mdata = point.GetValue<_MapScatterPoint>();
                engine.beginTransform();
                // Fill precedence runs from the point's colour, to the point's symbolFill style,
                // to a palette colour when nothing has set a real fill.
                if (mdata.color != null) { engine.fill = mdata.color; }
                _applyStyle(engine, mdata._style());
                //default
                if (engine.fill == null || engine.fill == "none")
                {
                    DataVisualization.Utils._applyStyle(engine, new _DataPointStyleOption() { fill = mdata.parent._plotView()._plotAreaView()._dvView()._colorProvider().getColor() });
                }
                // selection
                if (context._hasSelectionInPlotArea())
                {
                    if (mdata._selected())
                    {
                        _applyStyle(engine, mdata.parent._plotView()._plotAreaView()._dvView()._option().selectedStyle);
                    }
                    else
                    {
                        _applyStyle(engine, mdata.parent._plotView()._plotAreaView()._dvView()._option().unselectedStyle);
                    }
                }
                // _scale is reset to 1 on every draw, so the hover branch scales by a factor of 1.
                _scale = 1;
                var rect = this._rectangle();
                if (this._hover())
                {
                    _applyStyle(engine, mdata.parent._option().config.hoverStyle);
                    rect = _Util.scale(this._rectangle(), _scale);
                }
                // The symbol receives the fill and stroke accumulated on the renderer as its
                // style.
                symbol.render(engine, rect, new _DataPointStyleOption() { fill=engine.fill.ToString(),stroke=engine.stroke,strokeWidth=engine.strokeWidth,strokeDasharray=engine.strokeDasharray});
                if (!hidelabel && !string.IsNullOrEmpty(label))
                {
                    engine.drawString(label, new PointF(labelrect.Left, labelrect.Top), DataVisualization.Utils.___Constant_Core_Label_ClassName, labelstyle);
                }
                engine.restoreTransform();
            }
        }
        /// <summary>
        /// Only symbol-prefixed properties are read, and each is applied only when present. Numeric
        /// properties also skip NaN, while symbolStrokeDasharray applies whenever it is not null,
        /// including when it is empty.
        /// </summary>
        private void _applyStyle(IRender engine, IDataPointStyleOption style)
        {
            if (style == null) { return; }
            if (style.GetProperty<double?>("symbolOpacity") != null && !double.IsNaN(style.GetProperty<double>("symbolOpacity")))
            {
                engine.opacity = style.GetProperty<double>("symbolOpacity");
            }
            if (!string.IsNullOrEmpty(style.GetProperty<string>("symbolFill")))
            {
                // symbolFill is passed through convertFill before it reaches the renderer.
                engine.fill = DataVisualization.Utils.convertFill(style.GetProperty<string>("symbolFill"));
            }
            if (!string.IsNullOrEmpty(style.GetProperty<string>("symbolStroke")))
            {
                engine.stroke = style.GetProperty<string>("symbolStroke");
            }
            if (style.GetProperty<double?>("symbolStrokeWidth") != null && !double.IsNaN(style.GetProperty<double>("symbolStrokeWidth")))
            {
                engine.strokeWidth = style.GetProperty<double>("symbolStrokeWidth");
            }
            if (style.GetProperty<string>("symbolStrokeDasharray") != null)
            {
                engine.strokeDasharray = style.GetProperty<string>("symbolStrokeDasharray");
            }
        }
    }
}
