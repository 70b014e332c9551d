/*
 * Represents one legend entry, a symbol plus a text label, and measures, lays out, draws and
 * hit-tests it for its owning legend view. The owner calls _measure first, which stores itemSize
 * and symbolSize. _layoutContent later reads symbolSize back, so layout needs a prior measure.
 * Label text is styled in layers: a cached default style, a hover style only while hovered, and a
 * filtered-out style only while the data model is flagged filtered. Each layer is applied to the
 * render inside beginTransform/restoreTransform pairs so it does not leak into sibling drawing.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LegendItemView : _BaseView<ILegendView>, ILegendItemView
    {
        /// <summary>
        /// Built once in the constructor by the data model's label-view builder; hover changes are
        /// pushed into it through _onHoverChanged.
        /// </summary>
        private readonly ILegendItemLabelView _labelView;

        readonly _LegendItemSymbolView _symbolView;

        /// <summary>
        /// Starts as the shared read-only rectangle and is replaced only by _setRect during layout,
        /// so hit tests and shapes before layout use that placeholder.
        /// </summary>
        private IRectangle _rect;

        private bool _selected;

        private bool _hovered;

        /// <summary>
        /// Set by _layoutContent and handed to the data model's symbol when drawing; it stays null
        /// until the first layout.
        /// </summary>
        private IRectangle _symbolRect;

        /// <summary>
        /// Lazily built and cached by _getLabelDefaultStyle, so option changes made after the first
        /// call do not reach it.
        /// </summary>
        private IStyle _labelDefaultStyle;

        private IStyle _labelHoverStyle;

        /// <summary>
        /// Filled either from an explicit option in _setFilteredOutLabelStyleByOption or derived in
        /// _initLabelFilteredOutStyle. It is only applied while _data._filtered is true.
        /// </summary>
        private IStyle _labelFilteredOutStyle;

        /// <summary>
        /// Only stored and exposed through _filteredOutSymbolStyle; nothing in this class reads it.
        /// </summary>
        private IStyle _symbolFilteredOutStyle;

        private IItemizedLegendItemDataModel _dataModel;

        /// <summary>
        /// Both sizes are written at the end of _measure. symbolSize is what _layoutContent uses to
        /// place the symbol.
        /// </summary>
        private ISize _itemSize;

        private ISize _symbolSize;
        #region Constructor

        /// <summary>
        /// The data model is stored before the label view is built because the builder receives
        /// this item as its owner.
        /// </summary>
        public _LegendItemView(ILegendView ownerView, IItemizedLegendItemDataModel data) :
            base(ownerView)
        {
            _rect = _Rectangle.ReadOnlyRect;
            _data = data;
            _labelView = data._getLegendItemLabelViewBuilder()._buildLegendItemLabelView(this);
            _symbolView = new _LegendItemSymbolView(this);
        }

        /// <summary>
        /// Called only when the hover flag actually changes, so the label view is not refreshed for
        /// repeated identical hover values.
        /// </summary>
        protected void _onHoverChanged()
        {
            _labelView._updateHover(_isHover());
        }
        #endregion

        public ElementType type => ElementType.LegendItem;

        public IViewModel parent => _getLegendView();

        public string title => _data._title();

        public System.Nullable<double> size => _data._size;

        public IColor color => _data._color();
        public string shape => _data._shape;

        public ILegendItemLabelModel label => _getLabelView();

        public ILegendItemSymbolModel symbol => _getSymbolView();

        public bool visible { get { return _visible; } set { _visible = value; } }

        public bool selected { get { return _isSelected(); } set { _updateSelected(value); } }

        public bool hover { get { return _isHover(); } set { _updateHover(value); } }

        /// <summary>
        /// Only point-based legend items have related views, namely the point views they stand for.
        /// Every other data model yields a new empty list.
        /// </summary>
        public List<IViewModel> relatedModels()
        {
            var data = _data;

            if (data is _ItemizedPointLegendItemDataModel)
            {
                return ArrayExtension.asArray<IViewModel>(((_ItemizedPointLegendItemDataModel)data)._getRelatedPointViews());
            }

            return new List<IViewModel>();
        }

        public bool _isSelected()
        {
            return _selected;
        }

        /// <summary>
        /// Selection is only recorded; unlike hover it triggers no callback and no label update.
        /// </summary>
        public void _updateSelected(bool value)
        {
            if (_selected != value)
            {
                _selected = value;
            }
        }

        public bool _isHover()
        {
            return _hovered;
        }

        public void _updateHover(bool value)
        {
            if (_hovered != value)
            {
                _hovered = value;
                _onHoverChanged();
            }
        }

        /// <summary>
        /// A new single-element list is built on each read, holding a rectangle centred on the
        /// current _rect.
        /// </summary>
        public List<IShape> shapes
        {
            get
            {
                return new List<IShape> { _getShape() };
            }
        }

        /// <summary>
        /// The item answers for its own label and symbol view names as well as its own, so callers
        /// asking for any of the three get this item back.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (name == ElementName.ILegendItemLabelView ||
                name == ElementName.ILegendItemSymbolView ||
                name == ElementName.ILegendItemView)
            {
                return this;
            }

            return base.queryInterface(name);
        }

        public IItemizedLegendItemDataModel _data
        {
            get
            {
                return _dataModel;
            }
            private set
            {
                _dataModel = value;
            }
        }

        public ISize itemSize
        {
            get { return _itemSize; }
            set { _itemSize = value; }
        }

        public ISize symbolSize
        {
            get { return _symbolSize; }
            set { _symbolSize = value; }
        }

        /// <summary>
        /// A null option leaves any existing filtered-out style untouched. Otherwise the style is
        /// created if needed and the option is applied on top. If this runs before _measure,
        /// _initLabelFilteredOutStyle finds the style already present and skips its own derivation.
        /// </summary>
        public void _setFilteredOutLabelStyleByOption(ITextStyleOption option)
        {
            if (option != null)
            {
                if (_labelFilteredOutStyle == null)
                {
                    _labelFilteredOutStyle = _StyleUtility._buildStyle();
                }

                _OptionUtility._applyTextStyleOption(_labelFilteredOutStyle, option);
            }
        }

        /// <summary>
        /// Returns null for unfiltered items, so _applyLegendItemLabelStyle adds the filtered-out
        /// layer only to filtered items.
        /// </summary>
        public IStyle _getFilteredOutLabelStyle()
        {
            if (_data._filtered)
            {
                return _labelFilteredOutStyle;
            }

            return null;
        }

        public IStyle _filteredOutSymbolStyle
        {
            get
            {
                return _symbolFilteredOutStyle;
            }
            set
            {
                _symbolFilteredOutStyle = value;
            }
        }

        public IRectangle _rectangle()
        {
            return _rect;
        }

        public IRectangle _symbolRectangle()
        {
            return _symbolRect;
        }

        /// <summary>
        /// Options go to the data model, not to this view. The view later reads them back through
        /// _textStyle and _data._getOption.
        /// </summary>
        public void _initWithOption(ILegendItemOption option)
        {
            _data._applyOption(option);
        }

        public ITextStyleOption _textStyle()
        {
            if (_data._getOption() != null)
            {
                return _data._getOption().textStyle;
            }

            return null;
        }

        public ILegendView _getLegendView()
        {
            return _ownerView;
        }

        /// <summary>
        /// Converts the first padding found by _itemPadding into a margin, keeping left, top,
        /// right, bottom order. It returns null when no level defines item padding.
        /// </summary>
        public IMargin _itemMargin()
        {
            IPaddingOption padding = this._itemPadding();
            if (padding == null)
            {
                return null;
            }
            return new _Margin(padding.left.value, padding.top.value, padding.right.value, padding.bottom.value);
        }

        /// <summary>
        /// Looks up item padding from the most specific level to the least: the legend's own
        /// option, then the plot area's legend option, then the configuration's legend option. The
        /// first non-null value wins.
        /// </summary>
        IPaddingOption _itemPadding()
        {
            IPaddingOption option = _data._legend._option.itemPadding;
            if (option != null)
            {
                return option;
            }
            IPlotAreaView plotAreaView = _getLegendView()._getPlotAreaView();
            option = plotAreaView._getDefinition()._plotAreaOption.legend.itemPadding;
            if (option != null)
            {
                return option;
            }
            option = plotAreaView._getDefinition()._dvConfigOption.legend.itemPadding;
            if (option != null)
            {
                return option;
            }
            return null;
        }

        public TextOverflow _textOverflow()
        {
            return _getLabelView()._textOverflow();
        }

        /// <summary>
        /// Items on other z-levels never match. Inside the item's rectangle the label is tried
        /// first, then the symbol, and only then the item itself. The item's own result still has
        /// to pass the prediction, and a rejected result returns null rather than falling through
        /// to the base. Points outside the rectangle, or a null rectangle, go to the base
        /// implementation.
        /// </summary>
        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            if (_zLevel != currentZLevel)
            {
                return null;
            }

            HitTestResult result = null;

            var rectangle = _rectangle();

            if (rectangle != null)
            {
                if (rectangle.contains(point))
                {
                    var labelView = _getLabelView();

                    if (labelView != null)
                    {
                        result = labelView._hitTest(point, currentZLevel, prediction);

                        if (result != null)
                        {
                            return result;
                        }
                    }

                    var symolView = _getSymbolView();

                    if (symolView != null)
                    {
                        result = symolView._hitTest(point, currentZLevel, prediction);

                        if (result != null)
                        {
                            return result;
                        }
                    }

                    result = new HitTestResult(point, this, this, ElementType.LegendItem);

                    if (prediction != null)
                    {
                        if (!prediction.predicate(result))
                        {
                            return null;
                        }
                    }

                    return result;
                }
            }

            return base._hitTest(point, currentZLevel, prediction);
        }

        /// <summary>
        /// Measures the item for the legend's arrangement and caches itemSize and symbolSize for
        /// _layoutContent. The result is clamped to the suggested size, which the caller's object
        /// never sees changed because a clone is adjusted.
        /// </summary>
        public IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize)
        {
            render.beginTransform();

            IPaddingOption padding;

            // _getArrangeLabelPadding always returns zero on every side, so the padding
            // subtraction here and the later addition cancel to nothing but keep the arithmetic
            // symmetric.
            padding = _getArrangeLabelPadding();

            // Must run before the label is measured so a filtered item's faded text style exists
            // when _applyLegendItemLabelStyle runs.
            _initLabelFilteredOutStyle(render);

            suggestedSize = suggestedSize.clone();

            if (padding != null)
            {
                suggestedSize.width -= padding.left.value + padding.right.value;
                suggestedSize.height -= padding.top.value + padding.bottom.value;
            }

            // The symbol's base size is the line height of the label font, and the symbol is bound
            // to this item before its final size is calculated.
            ISize symbolSizeForArrangeLabel = _measureSymbol(render);
            _data._getSymbol()._bindLegendItem(this);
            var sizeFormat = _calculateSymbolSize(render, symbolSizeForArrangeLabel);

            ISize labelActualSize = new _Size(0, 0);

            // Without overflow handling the label gets the whole width. With overflow handling and
            // a side-by-side label, the symbol width plus item space is removed first so the label
            // is truncated or wrapped within what is left.
            if (_textOverflow() == TextOverflow.NONE)
            {
                labelActualSize = _measureLabel(_labelView, render, suggestedSize);
            }
            else
            {
                var newSuggestedSize = suggestedSize.clone();

                if (_getLegendView()._labelPosition() == Position.Left ||
                        _getLegendView()._labelPosition() == Position.Right)
                {
                    newSuggestedSize.width -= sizeFormat.width + _itemSpace();
                }

                labelActualSize = _measureLabel(_labelView, render, newSuggestedSize);
            }

            // An empty label measures 0 by 0; giving it the symbol's height keeps the item one
            // text line tall instead of collapsing.
            if (labelActualSize.width == 0 && labelActualSize.height == 0)
            {
                labelActualSize.height = symbolSizeForArrangeLabel.height;
            }

            var sizeForLabel = new _Size(0, 0);
            // Side positions add widths and take the taller of symbol and label. Top and bottom
            // add heights and take the wider. Example, label on the left: label 50×14, symbol
            // 21.6×10.8, item space 2 gives width 50+21.6+2 = 73.6 and height max(10.8, 14) = 14.
            switch (_getLegendView()._labelPosition())
            {
                case Position.Left:
                    sizeForLabel.width += labelActualSize.width + sizeFormat.width + _itemSpace();
                    sizeForLabel.height += sizeFormat.height > labelActualSize.height ? sizeFormat.height : labelActualSize.height;
                    break;
                case Position.Right:
                    sizeForLabel.width += labelActualSize.width + sizeFormat.width + _itemSpace();
                    sizeForLabel.height += sizeFormat.height > labelActualSize.height ? sizeFormat.height : labelActualSize.height;
                    break;
                case Position.Top:
                    sizeForLabel.width += labelActualSize.width > sizeFormat.width ? labelActualSize.width : sizeFormat.width;
                    sizeForLabel.height += sizeFormat.height + labelActualSize.height + _itemSpace();
                    break;
                case Position.Bottom:
                    sizeForLabel.width += labelActualSize.width > sizeFormat.width ? labelActualSize.width : sizeFormat.width;
                    sizeForLabel.height += sizeFormat.height + labelActualSize.height + _itemSpace();
                    break;
            }

            if (padding != null)
            {
                sizeForLabel.width += padding.left.value + padding.right.value;
                sizeForLabel.height += padding.top.value + padding.bottom.value;
            }

            // Clamping to the padded-reduced suggested size means an item never reports more room
            // than it was offered, even if its content is larger.
            if (sizeForLabel.width > suggestedSize.width)
            {
                sizeForLabel.width = suggestedSize.width;
            }

            if (sizeForLabel.height > suggestedSize.height)
            {
                sizeForLabel.height = suggestedSize.height;
            }

            render.restoreTransform();

            itemSize = sizeForLabel.clone();
            symbolSize = sizeFormat.clone();

            return new _RectangleViewMetricsResult(sizeForLabel);
        }

        /// <summary>
        /// Layout relies on symbolSize set by _measure, so the owner must measure before laying
        /// out.
        /// </summary>
        public void _layout(IRender render, IRectangle rectangle, IRenderContext context)
        {
            _layoutContent(render, rectangle, context);
        }

        private void _setRect(IRectangle rectangle)
        {
            _rect = rectangle;
        }

        /// <summary>
        /// Built from the current _rect, so before layout it describes the read-only placeholder
        /// rectangle.
        /// </summary>
        private IShape _getShape()
        {
            return new _RectangleShape(
                _rect.center.x,
                _rect.center.y,
                _rect.width, _rect.height, 0
                );
        }

        protected override string _getClassName()
        {
            return "LegendItem";
        }

        private ILegendItemLabelView _getLabelView()
        {
            return _labelView;
        }

        private _LegendItemSymbolView _getSymbolView()
        {
            return _symbolView;
        }

        /// <summary>
        /// Always a fresh zero padding, never null. The padding dereferences in _layoutContent
        /// depend on that.
        /// </summary>
        private IPaddingOption _getArrangeLabelPadding()
        {
            return _PaddingUtility._buildPadding(0, 0, 0, 0);
        }

        /// <summary>
        /// Layers six text-style sources onto one style in a fixed order, ending with this item's
        /// own text style. The result is cached, so it is computed only on first use.
        /// </summary>
        private IStyle _getLabelDefaultStyle()
        {
            if (_labelDefaultStyle == null)
            {
                _labelDefaultStyle = _StyleUtility._buildStyle();

                {
                    _OptionUtility._applyTextStyleOption(_labelDefaultStyle, _getLegendView()._getPlotAreaView()._getDefinition()._plotAreaOption.textStyle);

                    _OptionUtility._applyTextStyleOption(_labelDefaultStyle, _getLegendView()._getPlotAreaView()._getDefinition()._dvConfigOption.legend.textStyle);

                    _OptionUtility._applyTextStyleOption(_labelDefaultStyle, _getLegendView()._option.textStyle);

                    _OptionUtility._applyTextStyleOption(_labelDefaultStyle, _getLegendView()._getPlotAreaView()._getDefinition()._dvConfigOption.textStyle);

                    _OptionUtility._applyTextStyleOption(_labelDefaultStyle, _getLegendView()._getPlotAreaView()._getDefinition()._plotAreaOption.legend.textStyle);

                    _OptionUtility._applyTextStyleOption(_labelDefaultStyle, _textStyle());
                };
            }

            return _labelDefaultStyle;
        }

        /// <summary>
        /// The hover style is built on the first call made while hovered and cached after that.
        /// When not hovered it returns null, so no hover layer is added.
        /// </summary>
        private IStyle _getLabelHoverStyle()
        {
            if (_isHover())
            {
                if (_labelHoverStyle == null)
                {
                    _labelHoverStyle = _StyleUtility._buildStyle();
                    {
                        _OptionUtility._applyTextStyleOption(_labelHoverStyle, _getLegendView()._getPlotAreaView()._getDefinition()._dvConfigOption.legend.hoverStyle);
                        _OptionUtility._applyTextStyleOption(_labelHoverStyle, _getLegendView()._getPlotAreaView()._getDefinition()._plotAreaOption.legend.hoverStyle);
                        _OptionUtility._applyTextStyleOption(_labelHoverStyle, _getLegendView()._option.hoverStyle);
                    };
                }

                return _labelHoverStyle;
            }

            return null;
        }

        /// <summary>
        /// Item spacing is checked from the configuration's legend option, then the plot area's
        /// legend option, then the legend's own option; this is the reverse of the padding lookup
        /// order. With none set the gap is 2.
        /// </summary>
        protected virtual double _itemSpace()
        {
            if (_getLegendView()._getPlotAreaView()._getDefinition()._dvConfigOption.legend.itemSpace != null)
            {
                return _getLegendView()._getPlotAreaView()._getDefinition()._dvConfigOption.legend.itemSpace.value;
            }

            if (_getLegendView()._getPlotAreaView()._getDefinition()._plotAreaOption.legend.itemSpace != null)
            {
                return _getLegendView()._getPlotAreaView()._getDefinition()._plotAreaOption.legend.itemSpace.value;
            }

            if (_data._legend._option.itemSpace != null)
            {
                return _data._legend._option.itemSpace.value;
            }

            return 2;
        }

        /// <summary>
        /// Measures an empty string under the label style, so the result reflects only the font's
        /// line metrics. The larger of width and height becomes the side of a square, e.g. 0×12
        /// gives 12×12.
        /// </summary>
        private ISize _measureSymbol(IRender render)
        {
            ISize size = default(_Size);
            render.beginTransform();

            {
                _applyLegendItemLabelStyle(render);
                size = render.measureSingleLineString(string.Empty);
                render.restoreTransform();
            };

            var symbolLength = Math.max(size.width, size.height);

            return new _Size(symbolLength, symbolLength);
        }

        /// <summary>
        /// The label style is applied only for the duration of this measurement and restored
        /// afterwards, so the caller's render state is unchanged.
        /// </summary>
        private ISize _measureLabel(ILegendItemLabelView labelView, IRender render, ISize suggestedSize)
        {
            render.beginTransform();

            _applyLegendItemLabelStyle(render);
            var labelSize = labelView._measure(render, suggestedSize)._size;

            render.restoreTransform();

            return labelSize;
        }

        /// <summary>
        /// Places the label and the symbol inside the given rectangle according to the legend's
        /// label position, then records the item's final rectangle. Symbol dimensions come from the
        /// symbolSize cached by _measure. The symbol's own fresh measurement is used only as the
        /// fallback height for an empty label.
        /// </summary>
        protected void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            render.beginTransform();

            IPaddingOption padding = _getArrangeLabelPadding();
            IRectangle contentRectangle = rectangle.clone();
            if (padding != null)
            {
                contentRectangle = new _Rectangle(
                    rectangle.left + padding.left.value,
                    rectangle.top + padding.top.value,
                    rectangle.width - padding.left.value - padding.right.value,
                    rectangle.height - padding.top.value - padding.bottom.value);
            }

            ISize labelActualSize = new _Size(0, 0);
            ISize measuredSymbolSize = _measureSymbol(render);

            var symbolSizeForArrangeLabel = symbolSize;

            // The same overflow rule as in _measure, here applied to the content rectangle:
            // side-by-side labels lose the symbol width plus item space before measuring.
            if (_textOverflow() == TextOverflow.NONE)
            {
                labelActualSize = _measureLabel(_labelView, render, contentRectangle.size);
            }
            else
            {
                var newContentRectangle = contentRectangle.clone();
                if (_getLegendView()._labelPosition() == Position.Left ||
                        _getLegendView()._labelPosition() == Position.Right)
                {
                    newContentRectangle.width -= symbolSizeForArrangeLabel.width + _itemSpace();
                }

                labelActualSize = _measureLabel(_labelView, render, newContentRectangle.size);
            }

            if (labelActualSize.width == 0 && labelActualSize.height == 0)
            {
                labelActualSize.height = measuredSymbolSize.height;
            }

            // A legend-wide symbol size from the render context can override one symbol dimension.
            // Width is overridden for side labels in vertical legends, height for top or bottom
            // labels in non-vertical legends.
            var customSymbolSize = context._legendSymbolSize;

            switch (_getLegendView()._labelPosition())
            {
                // Label on the left, symbol flush with the content's right edge. Both are centred
                // vertically in maxHeight. In a non-vertical legend maxHeight becomes the whole
                // content height, so items in a row share one centre line.
                case Position.Left:
                    {
                        // maxHeight is taken before any custom width is applied; only the width
                        // changes there, so the height comparison stays valid.
                        var maxHeight = Math.max(labelActualSize.height, symbolSizeForArrangeLabel.height);

                        if (_ownerView._orientation() == Orientation.Vertical)
                        {
                            if (customSymbolSize != null)
                            {
                                symbolSizeForArrangeLabel.width = customSymbolSize.width;
                            }
                        }
                        else
                        {
                            maxHeight = contentRectangle.height;
                        }

                        // Example: content top 0, maxHeight 14, symbol height 10.8 puts the
                        // symbol's top at (14 - 10.8) / 2 = 1.6.
                        _symbolRect = new _Rectangle(
                            contentRectangle.right - symbolSizeForArrangeLabel.width,
                            contentRectangle.top + (maxHeight - symbolSizeForArrangeLabel.height) / 2,
                            symbolSizeForArrangeLabel.width, symbolSizeForArrangeLabel.height);

                        _layoutLabel(render, context, new _Rectangle(
                            contentRectangle.left,
                            contentRectangle.top + (maxHeight - labelActualSize.height) / 2,
                            labelActualSize.width, labelActualSize.height));

                        // The item keeps the full given width but takes its height from the
                        // content, so the stored rectangle can be shorter than the one offered.
                        _setRect(new _Rectangle(
                                rectangle.left,
                                rectangle.top,
                                rectangle.width,
                                maxHeight + padding.top.value + padding.bottom.value));

                        break;
                    }
                // Mirror of the left case: the symbol sits at the content's left edge and the
                // label starts after the symbol width plus item space.
                case Position.Right:
                    {
                        var maxHeight = Math.max(labelActualSize.height, symbolSizeForArrangeLabel.height);

                        if (_ownerView._orientation() == Orientation.Vertical)
                        {
                            if (customSymbolSize != null)
                            {
                                symbolSizeForArrangeLabel.width = customSymbolSize.width;
                            }
                        }
                        else
                        {
                            maxHeight = contentRectangle.height;
                        }

                        _symbolRect = new _Rectangle(
                                contentRectangle.left,
                                contentRectangle.top + (maxHeight - symbolSizeForArrangeLabel.height) / 2,
                                symbolSizeForArrangeLabel.width, symbolSizeForArrangeLabel.height);

                        {
                            _layoutLabel(render, context, new _Rectangle(
                                    contentRectangle.left + symbolSizeForArrangeLabel.width + _itemSpace(),
                                    contentRectangle.top + (maxHeight - labelActualSize.height) / 2,
                                    labelActualSize.width, labelActualSize.height));

                            _setRect(new _Rectangle(
                                    rectangle.left,
                                    rectangle.top,
                                    rectangle.width,
                                    maxHeight + padding.top.value + padding.bottom.value));
                        }
                        break;
                    }
                // Label above the symbol, both centred horizontally in maxWidth. In a vertical
                // legend maxWidth becomes the full content width so items in a column share one
                // centre line.
                case Position.Top:
                    {
                        var maxWidth = Math.max(labelActualSize.width, symbolSizeForArrangeLabel.width);

                        if (_ownerView._orientation() != Orientation.Vertical)
                        {
                            if (customSymbolSize != null)
                            {
                                symbolSizeForArrangeLabel.height = customSymbolSize.height;
                            }
                        }
                        else
                        {
                            maxWidth = contentRectangle.width;
                        }

                        // The symbol starts below the label's height plus the item space.
                        _symbolRect = new _Rectangle(
                                contentRectangle.left + (maxWidth - symbolSizeForArrangeLabel.width) / 2,
                                contentRectangle.top + labelActualSize.height + _itemSpace(),
                                symbolSizeForArrangeLabel.width, symbolSizeForArrangeLabel.height);

                        _layoutLabel(render, context, new _Rectangle(
                                contentRectangle.left + (maxWidth - labelActualSize.width) / 2,
                                contentRectangle.top,
                                labelActualSize.width, labelActualSize.height));

                        // Width and height are rebuilt from content here, unlike the side cases,
                        // which keep the given width.
                        _setRect(new _Rectangle(
                                rectangle.left,
                                rectangle.top,
                                maxWidth + padding.left.value + padding.right.value,
                                symbolSizeForArrangeLabel.height + labelActualSize.height + _itemSpace() + padding.top.value + padding.bottom.value));

                        break;
                    }
                // Label below the symbol: the symbol is at the content top and the label starts
                // after the symbol height plus item space.
                case Position.Bottom:
                    {
                        var maxWidth = Math.max(labelActualSize.width, symbolSizeForArrangeLabel.width);

                        if (_ownerView._orientation() != Orientation.Vertical)
                        {
                            if (customSymbolSize != null)
                            {
                                symbolSizeForArrangeLabel.height = customSymbolSize.height;
                            }
                        }
                        else
                        {
                            maxWidth = contentRectangle.width;
                        }

                        _symbolRect = new _Rectangle(
                            contentRectangle.left + (maxWidth - symbolSizeForArrangeLabel.width) / 2,
                            contentRectangle.top,
                            symbolSizeForArrangeLabel.width, symbolSizeForArrangeLabel.height);

                        {
                            _layoutLabel(render, context, new _Rectangle(
                                    contentRectangle.left + (maxWidth - labelActualSize.width) / 2,
                                    contentRectangle.top + symbolSizeForArrangeLabel.height + _itemSpace(),
                                    labelActualSize.width, labelActualSize.height));

                            _setRect(new _Rectangle(
                                    rectangle.left,
                                    rectangle.top,
                                    maxWidth + padding.left.value + padding.right.value,
                                    symbolSizeForArrangeLabel.height + labelActualSize.height + _itemSpace() + padding.top.value + padding.bottom.value));
                        }
                        break;
                    }
            }

            render.restoreTransform();
        }

        /// <summary>
        /// The label style is applied before the label view lays itself out, so any text measuring
        /// inside its layout uses the same font as _measure did.
        /// </summary>
        private void _layoutLabel(IRender render, IRenderContext context, IRectangle rectangle)
        {
            render.beginTransform();

            _applyLegendItemLabelStyle(render);
            _labelView._layout(render, rectangle, context);
            render.restoreTransform();
        }

        /// <summary>
        /// The symbol is drawn before the label, so the label paints over the symbol where they
        /// overlap.
        /// </summary>
        protected override void _drawView(IRender render, IRenderContext context)
        {
            render.beginTransform();

            _drawSymbol(render, context);

            _drawLabel(render, context);

            render.restoreTransform();
        }

        private void _drawLabel(IRender render, IRenderContext context)
        {
            render.beginTransform();

            _applyLegendItemLabelStyle(render);
            _labelView._render(render, context);
            render.restoreTransform();
        }

        /// <summary>
        /// All styles are cleared first so label text styles set elsewhere on the render do not
        /// affect the symbol. With no symbol on the data model nothing is drawn.
        /// </summary>
        private void _drawSymbol(IRender render, IRenderContext context)
        {
            ILegendSymbolView symbolView = _data._getSymbol();

            if (symbolView != null)
            {
                render.beginTransform();

                {
                    _StyleUtility._clearAllStyle(render);

                    symbolView.render(render, _symbolRectangle(), context);

                    render.restoreTransform();
                };
            }
        }

        /// <summary>
        /// Only filtered items get this style, and only when none exists yet. Its text fill is
        /// derived from the default label fill, or from the render's current fill when the default
        /// has none, passed through _toStringColor with 0.3. A null conversion leaves the fill
        /// unset.
        /// </summary>
        private void _initLabelFilteredOutStyle(IRender render)
        {
            if (_data._filtered)
            {
                if (_labelFilteredOutStyle == null)
                {
                    _labelFilteredOutStyle = _StyleUtility._buildStyle();

                    var style = _getLabelDefaultStyle();

                    var textFill = _ColorUtility._toStringColor(style.textFill != null ? style.textFill : render.textFill, 0.3);

                    if (textFill != null)
                    {
                        _labelFilteredOutStyle.textFill = textFill;
                    }
                }
            }
        }

        /// <summary>
        /// The three layers are applied in order: default, then hover, then filtered-out. The
        /// filtered-out layer is applied last.
        /// </summary>
        protected void _applyLegendItemLabelStyle(IRender render)
        {
            _StyleUtility._applyAllStyle(render, _getLabelDefaultStyle());

            _StyleUtility._applyAllStyle(render, _getLabelHoverStyle());

            _StyleUtility._applyAllStyle(render, _getFilteredOutLabelStyle());
        }

        /// <summary>
        /// An explicit size with a visible symbol lets the symbol measure itself. Otherwise the
        /// size comes from the height passed in. Height 20 gives 18 high and max(36, 18) = 36 wide.
        /// Height 8 gives 7.2 high and 18 wide because of the 18 minimum. Height 0 falls back to
        /// 18×18.
        /// </summary>
        protected virtual ISize _calculateSymbolSize(IRender render, ISize labelSize)
        {
            var defaultSize = 18.0;

            if (_data._size != null)
            {
                if (_data._getSymbol()._showSymbol())
                {
                    return _data._getSymbol()._measureSymbolSize(render, _data._size.Value);
                }
            }

            if (labelSize.height > 0)
            {
                defaultSize = labelSize.height * 0.9;
                return new _Size(Math.max(2 * defaultSize, 18.0), defaultSize);
            }
            else
            {
                return new _Size(defaultSize, defaultSize);
            }
        }
    }
}
