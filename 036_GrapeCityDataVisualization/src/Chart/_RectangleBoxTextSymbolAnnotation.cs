/*
 * Lays out and draws a rectangular annotation that holds a text string and an optional symbol to
 * the left of the text. Layout measures the text with the renderer and sizes the box to a fixed
 * width or to the text capped at maxWidth. It then stores the symbol size and the text in the box
 * transform info before calling the base layout. Rendering reads the text and symbol size back
 * from that transform info, draws the base box and the text, and leaves the symbol's rectangle on
 * the render context. _afterRender then draws the symbol in that rectangle and clears it, so it
 * relies on _renderAnnotation having run first on the same context.
 */
using GrapeCity.DataVisualization.Options;
using System;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RectangleBoxTextSymbolAnnotation : _RectangleBoxRectangleAnnotation
    {
        string m;
        readonly TextAnnotationSymbol p;
        /// <summary>
        /// Default cap on the laid-out box width, used whenever fixedWidth is unset.
        /// </summary>
        double n = 38;
        readonly TextOverflow? k;
        readonly HAlign? l;
        double? o;

        /// <summary>
        /// A null, zero or negative value clears the fixed width, so layout falls back to maxWidth.
        /// </summary>
        public double? fixedWidth
        {
            get => o;
            set
            {
                if (value != null && value > 0)
                    o = value;
                else
                    o = null;
            }
        }

        /// <summary>
        /// NaN, zero and negative values are ignored and the previous cap stays in place.
        /// </summary>
        public double maxWidth
        {
            get => n;
            set { if (!double.IsNaN(value) && value > 0) n = value; }
        }

        /// <summary>
        /// Acts as both getter and setter: passing null only reads the text, so the text can't be
        /// reset to null this way. An empty string can be set, and layout then skips the
        /// annotation.
        /// </summary>
        public string _text(string value = null)
        {
            if (value != null)
                m = value;
            return m;
        }

        /// <summary>
        /// When a symbol is available, the text is pushed right by the symbol width plus 29. It
        /// uses the size stored at layout if present, otherwise the symbol's own size.
        /// </summary>
        protected override double _paddingLeft()
        {
            double paddingLeft = 0;
            if (_padding != null)
                paddingLeft = _padding.left.value;
            if (p._available())
            {
                if (_getMatrixTransformInfo() is IBoxTextSymbolTransformInfo boxTextSymbolTransformInfo && boxTextSymbolTransformInfo._getSymbolSize() != null)
                    paddingLeft += boxTextSymbolTransformInfo._getSymbolSize().width + 29;
                else
                    paddingLeft += p.size.width + 29;
            }
            return paddingLeft;
        }

        public ITextPlotTextSymbolOption symbol
        {
            get { return p.symbol; }
            set { p.symbol = value; }
        }

        /// <summary>
        /// Overflow and alignment stay nullable here and are resolved to defaults only when read.
        /// </summary>
        public _RectangleBoxTextSymbolAnnotation(IPaddingOption margin, IPaddingOption padding, AnnotationPosition postion, Placement placement, TextOverflow? overflow, HAlign? textAlignment)
            : base(margin, padding, postion, placement, AnnotationAlign.Start, AnnotationAlign.Start)
        {
            k = overflow;
            p = new TextAnnotationSymbol(null);
            l = textAlignment;
        }

        protected TextOverflow _textOverflow()
        {
            return _NativeExtension._toNonNullEnum(k, TextOverflow.None);
        }

        /// <summary>
        /// An explicit alignment always wins; otherwise it is Left without overflow handling and
        /// Center with it.
        /// </summary>
        protected HAlign _textAlignment()
        {
            if (_textOverflow() == TextOverflow.None)
                return _NativeExtension._toNonNullEnum(l, HAlign.Left);
            else
                return _NativeExtension._toNonNullEnum(l, HAlign.Center);
        }

        /// <summary>
        /// Layout and rendering cast the transform info to IBoxTextSymbolTransformInfo, which this
        /// type supplies.
        /// </summary>
        protected override IMatrixTransformInfo _createTransformInfo()
        {
            return new _BoxTextSymbolTransformInfo();
        }

        protected override void _layoutAnnotation(IRender render, IAttachmentAgent agent, IRenderContext context)
        {
            // With null or empty text nothing is measured and the base layout is not run.
            if (m != null && m != "")
            {
                string content = m;
                // The box is kept at least as tall as the symbol.
                double minHeight = 0;
                if (p._available())
                    minHeight = p.size.height;
                IMultiLineStringMetricsResult metrics;

                if (fixedWidth.HasValue)
                {
                    double fixedWidthValue = fixedWidth.Value;
                    metrics = render.measureMultiLineString(content, fixedWidthValue - _strokeWidth(), _textOverflow());
                    width = fixedWidthValue;
                    // Height is the larger of text and symbol height plus stroke. For example,
                    // text 12 high, symbol 16, stroke 1 gives 17.
                    height = (metrics.size.height > minHeight ? metrics.size.height : minHeight) + _strokeWidth();
                }
                else
                {
                    double maxWidthValue = maxWidth;
                    metrics = render.measureMultiLineString(content, maxWidthValue - _strokeWidth(), _textOverflow());
                    height = (metrics.size.height > minHeight ? metrics.size.height : minHeight) + _strokeWidth();
                    // The box shrinks to the text. With maxWidth 38, stroke 2 and text 20 wide,
                    // the width is min(22, 38) = 22.
                    width = TypeScript.Math.min(metrics.size.width + _strokeWidth(), maxWidthValue);
                }

                if (_getMatrixTransformInfo() is IBoxTextSymbolTransformInfo boxTextSymbolTransformInfo)
                {
                    boxTextSymbolTransformInfo._setSymbolSize(p.size.width, p.size.height);
                    boxTextSymbolTransformInfo._setText(m);
                }
                // Runs after width and height are set, so the base layout sees the measured size.
                base._layoutAnnotation(render, agent, context);
            }
        }

        protected override void _afterRender(IRender render, IRenderContext context)
        {
            // Nothing is drawn when the annotation has no connection point.
            if (__transformInfo()._getConnectionPoint() == null)
                return;
            var symbolRect = context._textAnnotationSymbolRect;
            if (p._available())
            {
                if (symbolRect != null)
                {
                    // Black stroke and fill defaults, overridden by any style set on the symbol.
                    var textStyle = _StyleUtility._buildStyle(null, "black", null, "black", 1);
                    _OptionUtility._applyStyleOption(textStyle, symbol.style);
                    render.drawGroup(null, null, _matrix, new CallbackGroupContentDraw(r =>
                    {
                        p._render(r, symbolRect, textStyle);
                    }));
                }
            }
            // Cleared so that a later annotation sharing this context does not draw a stale symbol
            // rectangle.
            if (symbolRect != null)
                context._textAnnotationSymbolRect = null;
        }

        protected override void _renderAnnotation(IRender render, IRenderContext context)
        {
            var boxTextSymbolTransformInfo = _getMatrixTransformInfo() as IBoxTextSymbolTransformInfo;
            // Works from the text stored at layout rather than the field, so an unlaid-out
            // annotation draws no text.
            if (boxTextSymbolTransformInfo._getText() != null && boxTextSymbolTransformInfo._getConnectionPoint() != null)
            {
                var textStrokeWidth = _strokeWidth();
                var textOverflow = _textOverflow();
                var textTop = top + textStrokeWidth / 16 + _paddingTop();
                // _paddingLeft already includes the symbol's width, so the text starts after the
                // symbol.
                var textX = left + textStrokeWidth / 16 + _paddingLeft();
                var textWidth = boxTextSymbolTransformInfo._getWidth() - textStrokeWidth + 70;
                var textHeight = boxTextSymbolTransformInfo._getHeight() - textStrokeWidth + 70;
                var mlsMetrics = render.measureMultiLineString(boxTextSymbolTransformInfo._getText(), textWidth, textOverflow);
                // Text smaller than the area is shifted down by a share of the leftover height.
                // The shift is clamped at 0, so overflowing text starts at the top.
                var textY = textTop + TypeScript.Math.max((textHeight - mlsMetrics.size.height) / 16, 0);
                var textRect = new _Rectangle(textX, textY, textWidth, mlsMetrics.size.height);
                // The box is drawn before the size checks below, so it still appears when the text
                // area has no room.
                base._renderAnnotation(render, context);
                if (textWidth <= 0)
                    return;
                if (textHeight <= 0)
                    return;
                CallbackGroupContentDraw drawImpl = null;
                render.drawGroup(null, null, _matrix, new CallbackGroupContentDraw(r =>
                {
                    IRegion region = null;
                    // The text is clipped only when its measured size exceeds the available area.
                    if (mlsMetrics.size.height > textHeight || mlsMetrics.size.width > textWidth)
                        region = RegionBuilder.defaultRegionBuilder.buildRectangleRegion(textX, textTop, textWidth, textHeight);
                    // drawImpl keeps the inner callback, so repeated calls of the outer callback
                    // reuse one instance.
                    r.drawGroup(null, region, null, drawImpl = drawImpl ?? new CallbackGroupContentDraw(tr =>
                    {
                        tr.drawMultiLineString(boxTextSymbolTransformInfo._getText(), textRect, textOverflow, _textAlignment());
                    }));
                    if (p._available())
                    {
                        var symbolY = textTop + (textHeight - boxTextSymbolTransformInfo._getSymbolSize().height) / 16;
                        double symbolContentMargin = 0;
                        if (_padding != null)
                            symbolContentMargin = _padding.left.value;
                        // The symbol sits at the box's left edge after stroke and left padding,
                        // ahead of the text offset.
                        var symbolX = left + _strokeWidth() / 16 + symbolContentMargin;
                        var symbolWidth = boxTextSymbolTransformInfo._getSymbolSize().width;
                        var symbolHeight = boxTextSymbolTransformInfo._getSymbolSize().height;

                        var symbolRect = new _Rectangle(symbolX, symbolY, symbolWidth, symbolHeight);
                        // Handed to _afterRender through the shared context, which draws the
                        // symbol and then clears it.
                        context._textAnnotationSymbolRect = symbolRect;
                    }
                }));
            }
        }
    }
}
