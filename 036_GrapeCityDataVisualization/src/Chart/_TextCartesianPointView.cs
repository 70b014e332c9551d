/*
 * Lays out, measures and draws one point of a text Cartesian plot as an optional symbol followed
 * by the point's formatted value. _layoutContent builds the text content that _drawView later
 * reads, so layout must run before drawing. The symbol definition is created lazily from the
 * plot's shape encoding and style, and is null when the plot hides symbols. _measure and _drawView
 * both reserve the symbol's width plus a fixed gap of 29 (5.8 * 5). The background is a vertical
 * band around the point's x position, clamped to the axis range and cached after its first
 * computation.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Represents a Cartesian ViewModel, that is displayed as text
    /// </summary>
    public class _TextCartesianPointView :
        _BaseCartesianPointView<ICartesianSeriesView, ICartesianPointDataModel>,
        ITextCartesianPointView
    {
        /// <summary>
        /// Set by _render each time the symbol is drawn, so _symbol returns null before the first
        /// draw with a symbol.
        /// </summary>
        private ISymbol _symbolInstance;
        /// <summary>
        /// Null doubles as the "not created yet" marker, so when the plot hides symbols the
        /// definition is recomputed on every call.
        /// </summary>
        private ISymbolDefinition __symbolDefinition;
        /// <summary>
        /// Filled by _layoutContent and read by _drawView; it stays null until layout has run.
        /// </summary>
        private ITextNumberContent _textNumberContent;
        private readonly string _defaultShape;

        /// <summary>
        /// A point of a text plot at the given index. Its default shape name is hidden and has no
        /// key, so it is empty.
        /// </summary>
        public _TextCartesianPointView(ICartesianSeriesView ownerView, ICartesianPointDataModel data, int index, IPointStyleBuilder pointStyleBuilder = null)
            : base(ownerView, data, index, pointStyleBuilder)
        {
            _defaultShape = "";
        }

        public string _getDefaultShape()
        {
            return _defaultShape;
        }

        public ITextNumberContent _getTextNumberContent()
        {
            return _textNumberContent;
        }

        private void setTextNumberContent(ITextNumberContent value)
        {
            _textNumberContent = value;
        }

        public override IViewModel parent
        {
            get
            {
                // The parent of this point in the view tree is its owning series view.
                return _getCartesianSeriesView();
            }
        }

        private double? _xOffset;

        public double? xOffset
        {
            get
            {
                return _xOffset;
            }
            set
            {
                _xOffset = value;
            }
        }

        private double? _yOffset;

        public double? yOffset
        {
            get
            {
                return _yOffset;
            }
            set
            {
                _yOffset = value;
            }
        }

        public override AttachmentAgentManager _getAttachmentAgentManager()
        {
            // A new manager is built on every call, holding a single agent created from this point
            // and its overlay item views.
            return new AttachmentAgentManager(new AttachmentAgent[] { new _TextPointViewRectangleOverlayItemViewAttachmentAgent(this, _overlayItemViews()) });
        }

        public ISymbolDefinition _symbolDefinition()
        {
            if (__symbolDefinition == null)
            {
                __symbolDefinition = _createSymbolDefinition();
            }

            return __symbolDefinition;
        }

        public ISymbol _symbol()
        {
            return _symbolInstance;
        }

        /// <summary>
        /// When the plot shows symbols, this passes five inputs to the default policy, which picks
        /// the definition: the provider list, the aggregate shape value, the style symbol shape,
        /// the legend shape and the default shape. The aggregate shape value is set only when the
        /// shape encoding is a single-data-field legend encoding and is null otherwise.
        /// </summary>
        private ISymbolDefinition _createSymbolDefinition()
        {

            // The result is used without a null check, so the plot view must implement
            // ITextCartesianPlotView.
            var plotView = _getPlotView() as ITextCartesianPlotView;
            if (plotView.showSymbol())
            {
                var plotDefinition = plotView._getCartesianPlotDefinition();
                DataValueType dataValueType = null;
                var encodingDefinition = plotDefinition._encodingsDefinition._getShapeEncodingDefinition();

                if (encodingDefinition is _SingleDataFieldLegendEncodingDefinition)
                {
                    dataValueType = _getAggregateValue((encodingDefinition as _SingleDataFieldLegendEncodingDefinition)._fieldDefinition()._dataField, (encodingDefinition as _SingleDataFieldLegendEncodingDefinition)._aggregate());
                }

                var defaultShape = _getStyleSymbolShape();
                var legendShape = _getLegendShape();
                var shape = _getDefaultShape();
                return SymbolDefinitionGetPolicy.defaultSymbolDefinitionGetPolicy().getSymbolDefinition(plotDefinition._getSymbolDefinitionProviderList(), dataValueType, defaultShape, legendShape, shape);
            }

            return null;
        }

        public IDimensionValue _getXDimensionValue()
        {
            return _data._xValue();
        }

        /// <summary>
        /// Returns the data field's format string when the group's y value definition is an
        /// aggregate or an xy encoding. It returns null when there is no definition, the encoding
        /// is another kind, or the field has no format.
        /// </summary>
        protected string _format()
        {
            var valueDefinition = _getCartesianGroupView()._getCartesianGroupDataModel()._yValueDefinition();

            if (valueDefinition != null)
            {
                IDataFieldDefinition dataFieldDefinition = null;

                if (valueDefinition as IAggregateValueEncodingDefinition != null)
                {
                    dataFieldDefinition = (valueDefinition as IAggregateValueEncodingDefinition)._getDataFieldDefinition();
                }
                else if (valueDefinition as IXyValueEncodingDefinition != null)
                {
                    dataFieldDefinition = (valueDefinition as IXyValueEncodingDefinition)._getDataFieldDefinition();
                }

                if (dataFieldDefinition != null)
                {
                    if (dataFieldDefinition._format != null)
                    {
                        return dataFieldDefinition._format;
                    }
                }
            }

            return null;
        }

        protected string _title()
        {
            // Builds fresh content on each call, so measuring works even before _layoutContent has
            // stored the content.
            return _createTextContent().text;
        }

        protected ITextNumberContent _createTextContent()
        {
            var value = _data._value();
            // Built-in string formatting is combined with the plot definition's plugin collection
            // and paired with the field format from _format.
            var stringFormat = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, _getCartesianPlotView()._getDefinition()._pluginCollection);

            return new _TextNumbericContent(value, _format(), stringFormat);
        }

        /// <summary>
        /// The band extends _RectangleSymbol._getConstantSize() scale units on each side of the
        /// point's x scale value, which counts as 0 when null. Both edges are clamped to the axis
        /// minimum and maximum before conversion to pixels. Its height is the plot's background
        /// rectangle.
        /// </summary>
        public override IShape _backgroundShape()
        {
            if (___backgroundShape == null)
            {
                var groupView = _getCartesianGroupView();
                var plotView = _getPlotView() as ITextCartesianPlotView;
                var xAxisView = groupView._xAxisView();
                var paddingBackgroundRectangle = plotView._getBackgroundRectangle();
                var xScale = groupView._getXScaleValue(this);

                var left = Math.max((xScale ?? 0) - _RectangleSymbol._getConstantSize(), xAxisView._scaleModel._minimum);
                var startX = xAxisView._scaleModel._value(left);

                var right = Math.min((xScale ?? 0) + _RectangleSymbol._getConstantSize(), xAxisView._scaleModel._maximum);
                var endX = xAxisView._scaleModel._value(right);

                var startY = paddingBackgroundRectangle.top;
                var endY = paddingBackgroundRectangle.bottom;

                // Center and size are built from the edges: with startX 40, endX 60, top 10 and
                // bottom 110, the center is (50, 60) and the size is 20 by 100.
                ___backgroundShape = new _RectangleShape(((startX ?? 0) + (endX ?? 0)) / 2, (startY + endY) / 2, Math.abs((endX ?? 0) - (startX ?? 0)), Math.abs(endY - startY), 0);
            }

            return ___backgroundShape;
        }

        public IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize)
        {
            // Measuring happens inside a transform with the computed and external styles applied,
            // so the text is measured with the same font settings used for drawing; the transform
            // is restored afterwards.
            render.beginTransform();

            IStyle style = _calculateStyle(new _RenderContext());

            _StyleUtility._applyAllStyle(render, style);

            _applyDataPointExternalStyle(render);

            var titleSize = render.measureSingleLineString(_title());

            ISize symbolSize = new _Size(0, 0);

            if (_symbolDefinition() != null)
            {
                symbolSize = _getSymbolSize(titleSize);
            }

            render.restoreTransform();

            // With a 50 by 14 title and a style symbol size of 100, the symbol is 6.02 square,
            // giving a width of 6.02 + 50 + 29 = 85.02 and a height of 14.
            return new _RectangleViewMetricsResult(new _Size(symbolSize.width + titleSize.width + (symbolSize.width > 0 ? 5.8 * 5 : 0), Math.max(symbolSize.height, titleSize.height)));
        }

        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            // Base layout runs first; then the text content is stored for _drawView.
            base._layoutContent(render, context);

            setTextNumberContent(_createTextContent());
        }

        public override void _renderBackground(IRender render, IRenderContext context)
        {
            // Filtered points draw no background, and nothing is drawn without a background color.
            if (_isFiltered())
            {
                return;
            }

            var backgroundColor = _backgroundColor(context);

            if (backgroundColor != null)
            {
                var backgroundShape = _backgroundShape();
                if(backgroundShape != null)
                {
                    render.beginTransform();

                    // Clears any fill opacity left on the render before the background fill option
                    // is applied.
                    render.fillOpacity = null;

                    _OptionUtility._applyFillOption(render, backgroundColor);

                    if (backgroundShape as _RectangleShape != null)
                    {
                        // Only rectangle shapes are drawn; the stored center is converted to a
                        // top-left corner by subtracting half the size.
                        render.drawRect((backgroundShape as _RectangleShape).center.x - (backgroundShape as _RectangleShape).size.width / 2, (backgroundShape as _RectangleShape).center.y - (backgroundShape as _RectangleShape).size.height / 2, (backgroundShape as _RectangleShape).size.width, (backgroundShape as _RectangleShape).size.height);
                    }

                    render.restoreTransform();
                }

            }

        }

        /// <summary>
        /// Called only from _drawView after a non-null symbol definition is confirmed. The point
        /// color serves as both fill and stroke, the calculated style is layered on top, and any
        /// external fill or stroke wins last.
        /// </summary>
        private void _render(IRender render, IRectangle rectangle, IRenderContext context)
        {
            render.beginTransform();

            IStyle style = default(IStyle);
            IColor color = null;
            double? opacity = null;
            style = _StyleUtility._buildStyle(opacity, null, null, null, opacity, null, null);
            _StyleUtility._clearStyle(render);
            color = _pointStyleBuilder._pointColorBuilder._buildColor(this);

            _StyleUtility._applyFill(style, color);
            _StyleUtility._applyStroke(style, color);
            _StyleUtility._applyStyle(style, _calculateStyle(context));

            if(_externalStyle != null)
            {
                if (_externalStyle.fill != null)
                {
                    _StyleUtility._applyFill(style, _externalStyle.fill);
                }
                if (_externalStyle.stroke != null)
                {
                    _StyleUtility._applyStroke(style, _externalStyle.stroke);
                }
            }

            var shapeRectangle = _convertToShapeRectangle(rectangle);

            _symbolInstance = _symbolDefinition().createSymbol(shapeRectangle, style, null, null);
            _symbolInstance.render(render, context);

            render.restoreTransform();
        }

        /// <summary>
        /// Fits a square whose side is the shorter side, centered along the longer one: a 30 by 10
        /// rectangle at left 0 becomes a 10 by 10 square at left 10.
        /// </summary>
        private IRectangle _convertToShapeRectangle(IRectangle rectangle)
        {
            var rect = rectangle.clone();

            var length = rectangle.width < rectangle.height ? rectangle.width : rectangle.height;
            if (rectangle.width > rectangle.height)
            {
                rect.left = (rectangle.left + (rectangle.width - rectangle.height) / 2);
            }
            else if (rectangle.height > rectangle.width)
            {
                rect.top = (rectangle.top + (rectangle.height - rectangle.width) / 2);
            }

            rect.height = length;
            rect.width = length;

            return rect;
        }

        /// <summary>
        /// rect stays null when there is no symbol, so the text is then drawn with a null
        /// rectangle. When a symbol is present, the text starts after the symbol plus the 29 gap,
        /// while its width shrinks only by the symbol width.
        /// </summary>
        protected override void _drawView(IRender render, IRenderContext context)
        {
            IStyle style = default(IStyle);
            ISize symbolSize = default(ISize);

            render.beginTransform();

            IRectangle rect = null;

            style = _calculateStyle(context);

            _StyleUtility._applyAllStyle(render, style);

            if (_symbolDefinition() != null)
            {
                rect = _getRectangle().clone();

                _applyDataPointExternalStyle(render);

                var titleSize = render.measureSingleLineString(_getTextNumberContent().text);

                symbolSize = _getSymbolSize(titleSize);

                // The symbol is centered vertically on the text line: with a title height of 14
                // and a symbol of 6.02, it starts 3.99 below the top.
                _render(render, new _Rectangle(rect.left, rect.top + (titleSize.height - symbolSize.height) / 2, rect.width - titleSize.width, symbolSize.height), context);

                rect.left += symbolSize.width + 5.8 * 5;

                rect.width -= symbolSize.width;
            }

            if (_isHover())
            {
                // Hovered points have their text rectangle scaled by _scale.
                rect = _RectangleUtility._scaleRectangle(rect, _scale);
            }

            render.drawMultiLineString(_getTextNumberContent().text, rect, TextOverflow.visible, HAlign.left);

            render.restoreTransform();
        }

        /// <summary>
        /// The size is 43% of the title height, or 34 when the height is 0, then scaled as a
        /// percentage by the style symbol size. A title 20 high with a style size of 150 gives 8.6
        /// * 1.5 = 12.9.
        /// </summary>
        private ISize _getSymbolSize(ISize titleSize)
        {
            var size = 34.0;

            if (titleSize.height > 0)
            {
                size = titleSize.height * 0.43;
            }

            var styleSymbolSize = _getStyleSymbolSize();

            size = size * styleSymbolSize / 100;

            return new _Size(size, size);
        }

        /// <summary>
        /// Gives the text the same external color as the symbol: a CSS fill color is copied to the
        /// text fill, and the fill opacity is copied to the text opacity.
        /// </summary>
        protected override void _applyDataPointExternalStyle(IStyle style)
        {
            base._applyDataPointExternalStyle(style);

            if (_externalStyle != null)
            {
                if (_externalStyle.fill != null)
                {
                    if (style.fill as ICssColor != null)
                    {
                        style.textFill = (style.fill as _CssColor).color;
                    }
                }

                if (_externalStyle.fillOpacity != null)
                {
                    style.textOpacity = style.fillOpacity;
                }
            }
        }

        public override bool _isVisible()
        {
            // A value outside the axes' range hides the point whatever the base class decides.
            if (valueIsOutOfAxesRange)
            {
                return false;
            }

            return base._isVisible();
        }

        /// <summary>
        /// Hits only at the point's own z-level and inside its layout rectangle. A given prediction
        /// that rejects the result turns the hit into null.
        /// </summary>
        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction = null)
        {
            if (_zLevel != currentZLevel)
            {
                return null;
            }

            IRectangle rectangle = _getRectangle();

            if (rectangle != null)
            {
                if (rectangle.contains(point))
                {
                    HitTestResult hitResult = new HitTestResult(point, this, this, ElementType.bounding);

                    if (prediction != null)
                    {
                        if (prediction == null || !prediction.predicate(hitResult))
                        {
                            return null;
                        }
                    }

                    return hitResult;
                }
            }
            return null;
        }
    }
}
