/*
 * Text annotation item attached to a point. It builds a _RectangleBoxTextSymbolAnnotation from the
 * overlay's ITextGroupOverlayOption, using its position, placement, overflow, alignment, angle,
 * symbol and width. Its text comes either from an Excel-style expression or from bound values
 * resolved against the parent view. Per-item text and text style come from _innerProperty, and the
 * symbol may be replaced or cleared by conditional-format results. The style is layered from a
 * cached default, the option text style, the data-point style and the per-item text style. It also
 * fits the text box to an outer rotated rectangle according to placement and alignment.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _TextPointTextAnnotationOverlayItemView : _TextPointAnnotationOverlayItemView, IInnerAndOutterRotateRectLayouter, ITextGroupOverlayItemModel
    {
        public _TextPointTextAnnotationOverlayItemView(
            IAnnotationOverlayView overlayView,
            ICartesianPointView pointView
        ) : base(overlayView, pointView)
        {
        }

        /// <summary>
        /// Reads and writes pass straight through to the annotation's symbol.
        /// </summary>
        public ITextPlotTextSymbolOption symbol
        {
            get
            {
                return _rectangleBoxTextSymbolAnnotation().symbol;
            }
            set
            {
                _rectangleBoxTextSymbolAnnotation().symbol = value;
            }
        }

        public string text
        {
            get
            {
                // The option's text is given to _innerProperty as the fallback, and the result
                // goes through _toStringOrNull.
                return _AnyTypeUtility._toStringOrNull(
                    _innerProperty(
                        "text",
                        _option().text
                    )
                );
            }
        }

        public ITextStyleOption textStyle
        {
            get
            {
                // No fallback is given, so the getter returns null when no per-item text style
                // exists.
                var result = _innerProperty(
                    "textStyle",
                    null
                );
                if (result == null)
                {
                    return null;
                }
                // Each read builds a fresh _TextStyleOption and assigns the found value into it.
                var textStyle = new _TextStyleOption();
                textStyle.assign(result);
                return textStyle;
            }
        }

        public _RectangleBoxTextSymbolAnnotation _rectangleBoxTextSymbolAnnotation()
        {
            // Null when the annotation is of another type.
            return _annotation as _RectangleBoxTextSymbolAnnotation;
        }

        public ITextGroupOverlayOption _option()
        {
            // Read through the owner view and its definition on every call. The as-cast yields
            // null when the option is not an ITextGroupOverlayOption.
            return _getAnnotationOverlayView()._getAnnotationOverlayDefinition()._getAnnotationOverlayOption() as ITextGroupOverlayOption;
        }

        protected override IAnnotation _createAnnotation()
        {
            // Runs from the base constructor. The option and its textStyle must be non-null here,
            // since overflow and alignment are read from textStyle.
            return new _RectangleBoxTextSymbolAnnotation(
                null,
                null,
                _option().position,
                _option().placement,
                _option().textStyle.overflow,
                _option().textStyle.alignment
            )
            {
                rotate = _option().angle,
                symbol = _option().symbol,
                fixedWidth = _option().width
            };
        }

        protected override void _customizeAnnotation(IAnnotation annotation)
        {
            var rbtsa = annotation as _RectangleBoxTextSymbolAnnotation;
            var text = this.text;
            // Text that _isExcelExpression accepts is evaluated by _parseExcelExpression. Any
            // other text has its bound values resolved against the parent view.
            if (_OverlayExpression._isExcelExpression(text))
            {
                rbtsa._text(_parseExcelExpression(text));
            }
            else
            {
                rbtsa._text(AnnotationLib._parseTextBoundValues(_getParentView(), text));
            }
        }

        public override void initialize()
        {
            base.initialize();
            // Every initialize resets the symbol to the option's symbol, which discards earlier
            // rule results until _runConditionalFormatRules runs again.
            _rectangleBoxTextSymbolAnnotation().symbol = _option().symbol;
        }

        public override void _runConditionalFormatRules()
        {
            base._runConditionalFormatRules();
            var rbtsa = _rectangleBoxTextSymbolAnnotation();
            // Without a proxy no rule applies, and the symbol keeps its option value.
            if (_proxy() != null)
            {
                var result = _proxy().get(
                    "symbol",
                    true
                );
                // A null result means the symbol is left alone, and a result whose value is null
                // clears the symbol. Any other value is assigned into the existing symbol object,
                // which therefore has to be non-null at that point.
                if (result != null)
                {
                    if (result.value == null)
                    {
                        rbtsa.symbol = null;
                    }
                    else
                    {
                        rbtsa.symbol.assign(result.value);
                    }
                }
            }
        }

        protected override void _beforeAnnotationLayout()
        {
            // Before each layout, the annotation's maxWidth is set to the current plot rectangle's
            // width.
            _rectangleBoxTextSymbolAnnotation().maxWidth = _ownerView._getPlotView()._rectangle().width;
        }

        /// <summary>
        /// Per-item cache of the default style. It is built once from the option style, so later
        /// changes to the option style are not picked up.
        /// </summary>
        private IStyle _style;

        private IStyle _buildDefaultStyle()
        {
            if (_style == null)
            {
                // Fill opacity 0 leaves the text box without a visible background fill.
                _style = _StyleUtility._buildStyle(fillOpacity: 0);
                _style.fontWeight = "normal";
                _style.fontFamily = "PT Sans Narrow, Helvetica, Roboto, Arial Narrow";
                _OptionUtility._applyStyleOption(
                    _style,
                    _option().style
                );
            }
            return _style;
        }

        protected override void _customizeAnnotationStyle(IAnnotation annotation)
        {
            // The cached default is cloned so that the changes made on each call do not build up
            // in it.
            var style = _StyleCloneMaker._styleCloneMaker._cloneOf(_buildDefaultStyle());
            // Later steps override earlier ones. Black text and the option font size come first,
            // then the option text style, then the data-point style, and last the per-item text
            // style.
            style.textFill = "#000000";
            style.fontSize = _option().textStyle.fontSize;
            _OptionUtility._applyTextStyleOption(style, _option().textStyle);
            _OptionUtility._applyDataPointStyleOption(style, _internalStyleOptionModel);
            _OptionUtility._applyTextStyleOption(style, textStyle);
            annotation._applyCustomStyle(style);
        }

        public _RectangleShape layoutWithInnerAndOutterRotateRect(
            _RectangleShape inner,
            _RectangleShape outter
        )
        {
            var option = _option();
            return _layoutWithInnerAndOutterRotateRect(
                option.hAlign,
                option.vAlign,
                option.groupAlign,
                option.placement,
                inner,
                outter
            );
        }

        private _RectangleShape _layoutWithInnerAndOutterRotateRect(
            AnnotationAlign halign,
            AnnotationAlign valign,
            AnnotationAlign? oriAlign,
            Placement placement,
            _RectangleShape inner,
            _RectangleShape outter
        )
        {
            var rbtsa = _rectangleBoxTextSymbolAnnotation();
            // When a group alignment is set, only hAlign is taken from it, vAlign is left as it
            // was, and the item takes a copy of the outer rectangle.
            if (oriAlign != null)
            {
                rbtsa.hAlign = _NativeExtension._toNonNullEnum(oriAlign, halign);
                return outter.clone() as _RectangleShape;
            }
            var center = inner.center;
            var outterCenter = outter.center;
            var size = inner.size;
            var outterSize = outter.size;
            // This offset between the two centers is later projected onto one edge direction of
            // the inner box.
            var innerToOutterBorderCenter = Vector.pointSub(
                center,
                outterCenter
            );
            rbtsa.hAlign = halign;
            rbtsa.vAlign = valign;
            switch (placement)
            {
                // For Auto, Top and Bottom, the height is stretched to the outer height. The
                // center moves along the inner box's left-edge direction, normalized with
                // standard(1), by the offset's component along that direction. The position across
                // that edge is kept.
                case Placement.Auto:
                case Placement.Top:
                case Placement.Bottom:
                    {
                        size.height = outterSize.height;
                        var temp1 = Vector.pointSub(inner.leftTop, inner.leftBottom).standard(1);
                        center = Vector.endPoint(center, temp1, innerToOutterBorderCenter.dot(temp1));
                    }
                    break;
                case Placement.Left:
                // For Left and Right, the width is stretched to the outer width in the same way,
                // along the top-edge direction.
                case Placement.Right:
                    {
                        size.width = outterSize.width;
                        var temp2 = Vector.pointSub(inner.leftTop, inner.rightTop).standard(1);
                        center = Vector.endPoint(center, temp2, innerToOutterBorderCenter.dot(temp2));
                    }
                    break;
                // Any other placement keeps the inner rectangle's center and size.
                default:
                    break;
            }
            // The inner rectangle's rotation angle is kept in the result.
            return new _RectangleShape(
                center.x,
                center.y,
                size.width,
                size.height,
                inner.angle
            );
        }

        public override IQueryInterface queryInterface(string name)
        {
            if (name == "ITextGroupOverlayItemModel")
            {
                return this;
            }
            // For any other interface name the annotation is asked first, so an interface it
            // answers takes precedence over the one from the base.
            var inner = _rectangleBoxTextSymbolAnnotation().queryInterface(name);
            if (inner != null)
            {
                return inner;
            }
            return base.queryInterface(name);
        }
    }
}
