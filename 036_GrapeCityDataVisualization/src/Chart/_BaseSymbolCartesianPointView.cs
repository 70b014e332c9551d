/*
 * Represents one cartesian data point drawn as a symbol. It picks a symbol definition from the
 * plot's shape encoding, the point style, the legend shape and the default shape, then renders
 * that symbol inside a square fitted to the point's rectangle. It keeps the created symbol so
 * later hit tests use the symbol's own outline. Drawing and hit testing go through a
 * DisplayablePipeLine built over this view, which queryInterface also hands out. The X and Y
 * polyline values, the symbol definition and the base style are computed on first use and kept in
 * fields.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BaseSymbolCartesianPointView :
       _BaseCartesianPointView<ICartesianSeriesView, ICartesianPointDataModel>,
       ISymbolCartesianPointView,
       ISupportLegendShapeView, IDisplayable
    {
        /// <summary>
        /// Created over this view in the constructor; _drawView flushes it to draw, and _hitTest
        /// asks it whether a point is inside.
        /// </summary>
        private readonly DisplayablePipeLine _pipeLine;
        private readonly string _defaultShape;

        /// <summary>
        /// A point view drawn as a symbol; it draws and hit tests itself through its own pipeline.
        /// Its default shape name is hidden and has no key, so it is empty, as in the parallel
        /// symbol point view.
        /// </summary>
        public _BaseSymbolCartesianPointView(ICartesianSeriesView ownerView, ICartesianPointDataModel data, int index, IPointStyleBuilder pointStyleBuilder = null)
            : base(ownerView, data, index, pointStyleBuilder)
        {
            _pipeLine = new DisplayablePipeLine(this);
            _defaultShape = "";
        }

        private IPoint _coordinateValue;  //存储绝对坐标
        private IStyle _style;
        /// <summary>
        /// Cached symbol definition; _symbolDefinition decides when it is rebuilt.
        /// </summary>
        private ISymbolDefinition _dataSymbolDefinition;
        /// <summary>
        /// Symbol built by the latest _renderSymbol call; it is null until the point is first
        /// rendered, and while it is null _contains falls back to the rectangle.
        /// </summary>
        private ISymbol _currentSymbol;

        public string _getDefaultShape() {
            return _defaultShape;
        }
        /// <summary>
        /// Returns the pipeline when asked by the DisplayablePipeLine type name; every other name
        /// goes to the base class.
        /// </summary>
        public override IQueryInterface queryInterface(string name) {
            if (name == nameof(DisplayablePipeLine)) {
                return _pipeLine;
            }
            return base.queryInterface(name);
        }

        /// <summary>
        /// Gathers the inputs for the default symbol definition policy, together with the plot's
        /// symbol definition providers. These are an aggregated value when the shape encoding is
        /// bound to a single data field (otherwise null), the shape from the point style, the
        /// legend shape and the default shape.
        /// </summary>
        private ISymbolDefinition _getSymbolDefinition() {
            GrapeCity.DataVisualization.Options.DataValueType colorDataType = null;
            ILegendDefinition shapeEncodingDefinition = null;
            string shapeEncodingColor = null, shape = null, symbolShape = null;

            var plotDefinition = _getCartesianPlotView()._getCartesianPlotDefinition();

            shapeEncodingDefinition = plotDefinition._encodingsDefinition._getShapeEncodingDefinition();
            if (shapeEncodingDefinition is _SingleDataFieldLegendEncodingDefinition) {
                var aggregate = (shapeEncodingDefinition as _SingleDataFieldLegendEncodingDefinition)._aggregate();
                var aggregateDefinition = (shapeEncodingDefinition as _SingleDataFieldLegendEncodingDefinition)._fieldDefinition()._dataField;
                colorDataType = this._getAggregateValue(aggregateDefinition, aggregate);
            }

            symbolShape = this._getStyleSymbolShape();
            shapeEncodingColor = this._getLegendShape();
            shape = this._getDefaultShape();

            return (SymbolDefinitionGetPolicy.defaultSymbolDefinitionGetPolicy().getSymbolDefinition(
               plotDefinition._getSymbolDefinitionProviderList(),
               colorDataType,
               symbolShape,
               shapeEncodingColor,
               shape));
        }

        /// <summary>
        /// _updateXYValue fills the X and Y lists together, so the first call to either getter also
        /// fills the other.
        /// </summary>
        public  override List<double> _getXs() {
            if (_xs == null) {
                _updateXYValue();
            }
            return _xs;
        }
        public override List<double> _getYs() {
            if (_ys == null) {
                _updateXYValue();
            }
            return _ys;
        }

        private void _updateXYValue() {
            // Turns the edges of the point's rectangle into a polyline and stores its y and x
            // coordinates.
            var polyline = _Shared.EdgeToPolyline(_getRectangle(), 1);
            _setYs(polyline._ys);
            _setXs(polyline._xs);
        }

        public void _draw(IRender render, IRenderContext context) {
            if (showSymbol()) {
                // The rectangle is scaled by _scale before rendering; nothing is drawn when
                // showSymbol() is false.
                _renderSymbol(render, _RectangleUtility._scaleRectangle(_getRectangle(), _scale), context);
            }
        }

        public ISymbolDefinition _symbolDefinition() {
            // While the point has no internal style, the definition is rebuilt on every call; it
            // stays cached only once an internal style exists.
            if (_dataSymbolDefinition == null || _internalStyle() == null) {
                _dataSymbolDefinition = _getSymbolDefinition();
            }
            return _dataSymbolDefinition;
        }

        public ISymbol _symbol() {
            return _currentSymbol;
        }

        /// <summary>
        /// beginTransform and restoreTransform bracket the rendering, and the style is cleared from
        /// the render afterwards so later drawing does not inherit it. The new symbol is kept in
        /// _currentSymbol for _symbol() and _contains.
        /// </summary>
        public void _renderSymbol(IRender render, IRectangle rect, IRenderContext context) {
            render.beginTransform();
            var style = this._calculateStyle(context);
            this._applyDataPointExternalStyle(style);
            rect = this._buildSymbolBoundingRectangle(rect);
            _currentSymbol = _symbolDefinition().createSymbol(rect, style);
            _currentSymbol.render(render, context);
            render.restoreTransform();
            _StyleUtility._clearStyle(render);
        }

        /// <summary>
        /// Fits a square centred in the source whose side is the shorter edge. For example, left 0,
        /// top 0, width 10 and height 6 give side 6 and left 2, so the square spans x 2 to 8.
        /// </summary>
        private IRectangle _buildSymbolBoundingRectangle(IRectangle source) {
            var rect = source.clone();

            var min = (source.width < source.height) ? source.width : source.height;
            if (source.width > source.height) {
                rect.left = source.left + (source.width - source.height) / 2;
            } else if (source.height > source.width) {
                rect.top = source.top + (source.height - source.width) / 2;
            }
            rect.height = min;
            rect.width = min;
            return rect;
        }

        public bool _contains(IPoint point) {
            if (_currentSymbol != null) {
                return _currentSymbol.contains(point);
            } else {
                return _getRectangle().contains(point);
            }
        }

        public bool _cutOff() {
            return true;
        }

        /// <summary>
        /// For displayed values, XY points report their display value and range points their upper
        /// display value, each as a one-element list. Any other data, or isDisplayed false, uses
        /// the base result.
        /// </summary>
        public override List<double?> _getYValues(bool isDisplayed) {
            if (isDisplayed) {
                var data = _data;
                if (data is IXyValuePointDataModel) {
                    return new List<double?>() { _displayValue() };
                }
                if (data is IRangeValuePointDataModel) {
                    return new List<double?>() { _displayUpper() };
                }
            }
            return base._getYValues(isDisplayed);
        }

        /// <summary>
        /// Returns null for other z levels or for points outside the pipeline. A hit inside is
        /// first offered to the point layout list view. Only if that finds nothing is a Point
        /// result for this view built, and a prediction that rejects it makes the result null.
        /// </summary>
        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction) {
            if (_zLevel != currentZLevel) {
                return null;
            }
            if (_pipeLine.contains(point)) {
                var pointLayoutListView = _pointLayoutListView();
                var viewModel = (pointLayoutListView != null) ? pointLayoutListView._hitTest(point, currentZLevel, prediction) : null;
                if (viewModel != null) {
                    return viewModel;
                }

                var result = new HitTestResult(point, this, this, ElementType.Point);
                if (prediction != null && ((!prediction.predicate(result)))) {
                    return null;
                }
                return result;
            }
            return null;
        }


        protected override void _drawView(IRender render, IRenderContext context) {
            render.beginTransform();
            _pipeLine._flush(render, context);
            render.restoreTransform();
        }

        public override IStyle _calculateStyle(IRenderContext context) {
            var style = base._calculateStyle(context);
            _applyDataPointExternalStyle(style);
            return style;
        }

        /// <summary>
        /// When the symbol is hidden, the bounds collapse to a zero-size rectangle built from the
        /// original center, so the point keeps a position but has no extent.
        /// </summary>
        public override IRectangle _getBoundingRectangle() {
            var rect = base._getBoundingRectangle();
            if (rect != null && !showSymbol()) {
                rect = new _Rectangle(rect.center.x, rect.center.y, 0, 0);
            }
            return rect;
        }

        /// <summary>
        /// The legend shape wins; the default shape is used only when the legend shape is null.
        /// </summary>
        public string _getSymbolName() {
            if (_getLegendShape() != null) {
                return this._getLegendShape();
            }
            return this._defaultShape;
        }

        /// <summary>
        /// Points out of the axes range always report visible and skip the base checks.
        /// </summary>
        public override bool _isVisible() {
            if (valueIsOutOfAxesRange) {
                return true;
            }
            return base._isVisible();
        }

        public IPoint _getCoordinateValue() {
            return _coordinateValue;
        }

        public void _setCoordinateValue(IPoint value) {
            _coordinateValue = value;
        }
        /// <summary>
        /// Built on first use from an empty style plus the point's internal style options, and not
        /// rebuilt afterwards.
        /// </summary>
        public IStyle _getStyle() {
            if (_style == null) {
                _style = _StyleUtility._buildStyle(null, null, null, null, null);
                _OptionUtility._applyDataPointStyleOption(_style, _internalStyle());
            }
            return _style;
        }

        /// <summary>
        /// Both return null until _setCoordinateValue has stored a coordinate value.
        /// </summary>
        public double? _getX() {
            return _coordinateValue == null ? (double?)null : _coordinateValue.x;
        }
        public double? _getY() {
            return _coordinateValue == null ? (double?)null : _coordinateValue.y;
        }
    }
}
