/*
 * Measures, lays out and draws a block of possibly multi-line text inside a bordered rectangle
 * view, and adds a few small chart helpers. _TextView measures text through a per-view
 * _TextMetricsResult, which caches one MeasuredTextEntry per string and drops the whole cache
 * whenever the render's font settings change. _measure resets the line list, _measureInnerContent
 * fills it with one _TextInline per measured line, _layoutInnerContent gives each line a location
 * from the writing mode and alignments, and _renderInnerContent draws only lines that have a
 * location, so the three must run in that order. The file also holds a view-list traversal that
 * honours cancellation, a hit-test result holder, and a DOM element manager that creates nothing.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.TypeScript;
/// <summary>
/// One cached measurement: the width and overflow mode that were passed to the measuring call, plus
/// the result it returned; all three are set once in the constructor.
/// </summary>
internal class MeasuredTextEntry {
    private double width;
    private GrapeCity.DataVisualization.Options.TextOverflow overflow;
    private GrapeCity.DataVisualization.Chart.IMultiLineStringMetricsResult result;
    public MeasuredTextEntry(double width, GrapeCity.DataVisualization.Options.TextOverflow overflow, GrapeCity.DataVisualization.Chart.IMultiLineStringMetricsResult result) {
        this.Width = width; 
        this.Overflow = overflow; 
        this.Result = result; 
    }
    public double Width {
        get {
            return this.width;
        }
        private set {
            this.width = value;
        }
    }
    public GrapeCity.DataVisualization.Options.TextOverflow Overflow {
        get {
            return this.overflow;
        }
        private set {
            this.overflow = value;
        }
    }
    public GrapeCity.DataVisualization.Chart.IMultiLineStringMetricsResult Result {
        get {
            return this.result;
        }
        private set {
            this.result = value;
        }
    }
}
namespace GrapeCity.DataVisualization.Chart {
    /// <summary>
    /// Caches multi-line measurements by string, valid only for the font size, family, weight and
    /// style captured from the last render it saw.
    /// </summary>
    public class _TextMetricsResult : ITextMetricsResult {
        /// <summary>
        /// These four fields hold the font snapshot that every cached entry was measured with; they
        /// change only in the reset branch of measureMultiLineString.
        /// </summary>
        private string fontSize;
        private string fontFamily;
        private string fontWeight;
        private FontStyle? fontStyle;
        /// <summary>
        /// Holds at most one entry per string; a new measurement for the same string replaces the
        /// old one.
        /// </summary>
        private Dictionary<string, MeasuredTextEntry> cache;
        public _TextMetricsResult() {
            this.cache = new Dictionary<string, MeasuredTextEntry>(); 
        }
        /// <summary>
        /// All four font properties of render must equal the snapshot for the cache to be consulted
        /// at all. Otherwise the snapshot is taken again and the cache is rebuilt holding only this
        /// string. On a font match, a cached entry is reused in three cases, and any other case
        /// measures again and overwrites the entry.
        /// </summary>
        public IMultiLineStringMetricsResult measureMultiLineString(IRender render, string s, double width, GrapeCity.DataVisualization.Options.TextOverflow overflow, List<string> separators = null) {
            {
                if (render.fontSize == this.fontSize) {
                    if (render.fontFamily == this.fontFamily) {
                        if (render.fontWeight == this.fontWeight) {
                            if (render.fontStyle == this.fontStyle) {
                                if (_Shared.Includes<string>(this.cache, s)) {
                                    var entry = DictionaryExtension.get(this.cache, s);
                                    // Exact hit needs both the same requested width and the same
                                    // overflow; same width with a different overflow skips the two
                                    // else branches and falls through to a fresh measurement.
                                    if (entry.Width == width) {
                                        if (entry.Overflow == overflow) {
                                            return entry.Result;
                                        }
                                    }
                                    else if (width == entry.Result.size.width) {
                                        return entry.Result;
                                    }
                                    else if (overflow == GrapeCity.DataVisualization.Options.TextOverflow.Clip) {
                                        return entry.Result;
                                    }
                                }
                                // Cache miss for this string under the current font: measure with
                                // the render and store the entry, replacing any stale one for s.
                                var measured = render.measureMultiLineString(s, width, overflow, separators);
                                DictionaryExtension.set(this.cache, s, new MeasuredTextEntry(width, overflow, measured));
                                return measured;
                            }
                        }
                    }
                }
                // Font differs from the snapshot, so every cached measurement is invalid; record
                // the new font and start an empty cache before measuring.
                this.fontSize = render.fontSize;
                this.fontFamily = render.fontFamily;
                this.fontWeight = render.fontWeight;
                this.fontStyle = render.fontStyle;
                this.cache = new Dictionary<string, MeasuredTextEntry>();
                var result = render.measureMultiLineString(s, width, overflow, separators);
                DictionaryExtension.set(this.cache, s, new MeasuredTextEntry(width, overflow, result));
                return result;
            }
        }
    }
    /// <summary>
    /// A text label view whose border, background and text use its own style, then the external
    /// style, then the hover style while hovered.
    /// </summary>
    public class _TextView : _BorderedRectangleView<IView>, ITextView, IBorderedRectangleView, IRectangleView, IView, IQueryInterface, IHoverView, IRectangleViewMetrics {
        private bool hover;
        private readonly GrapeCity.DataVisualization.Options.TextOverflow textOverflow;
        private readonly IStyle style;
        private readonly IStyle hoverStyle;
        private readonly GrapeCity.DataVisualization.Options.IPaddingOption textPadding;
        private readonly GrapeCity.DataVisualization.Options.HAlign hAlign;
        private readonly GrapeCity.DataVisualization.Options.VAlign vAlign;
        /// <summary>
        /// Rebuilt on every _measure call; entries gain a location only during _layoutInnerContent.
        /// </summary>
        private List<_TextInline> lines = new List<_TextInline>();
        private IRectangleViewMetricsResult measureInfo = null;
        /// <summary>
        /// Created on first measurement and kept for the view's lifetime, so its cache survives
        /// repeated layouts.
        /// </summary>
        private _TextMetricsResult textMetrics = null;
        /// <summary>
        /// When set, this replaces hAlign for placing each line horizontally in left-to-right mode.
        /// </summary>
        private readonly GrapeCity.DataVisualization.Options.HAlign? textAlignment;
        private readonly List<string> wordSeparators;
        private string textValue;
        private IStyle externalStyle;
        public _TextView(IView ownerView, string text, GrapeCity.DataVisualization.Options.TextOverflow textOverflow = GrapeCity.DataVisualization.Options.TextOverflow.Clip, GrapeCity.DataVisualization.Options.IPaddingOption textPadding = null, GrapeCity.DataVisualization.Options.HAlign hAlign = GrapeCity.DataVisualization.Options.HAlign.Center, GrapeCity.DataVisualization.Options.VAlign vAlign = GrapeCity.DataVisualization.Options.VAlign.Middle, IStyle style = null, IStyle hoverStyle = null, GrapeCity.DataVisualization.Options.HAlign? textAlignment = default, List<string> wordSeparators = null) : base(ownerView) {
            this.text = text;
            // The external style starts unset and can be assigned later through the public
            // property; it is applied after the view's own style.
            _externalStyle = null;
            this.textOverflow = textOverflow;
            this.style = style;
            this.hoverStyle = hoverStyle;
            this.textPadding = textPadding;
            this.hAlign = hAlign;
            this.vAlign = vAlign;
            this.textAlignment = textAlignment;
            this.wordSeparators = wordSeparators;
        }
        public string text {
            get {
                return this.textValue;
            }
            private set {
                this.textValue = value;
            }
        }
        public IStyle _externalStyle {
            get {
                return this.externalStyle;
            }
            set {
                this.externalStyle = value;
            }
        }
        public IRectangleViewMetricsResult _getMeasureInfo() {
            return this.measureInfo;
        }
        public bool _isHover() {
            return this.hover;
        }
        /// <summary>
        /// Only records the flag; the hover style takes effect the next time a style-applying
        /// method runs.
        /// </summary>
        public void _updateHover(bool value) {
            if (this.hover != value) {
                this.hover = value;
            }
        }
        /// <summary>
        /// Returns the measured size clamped to the suggested size, with a negative suggested width
        /// or height treated as 0; e.g. measured 120x30 against a suggestion of 100x-1 returns
        /// 100x0.
        /// </summary>
        public override IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize) {
            this.lines = new List<_TextInline>();
            // Null or empty text skips the base measurement, so lines stays empty and layout and
            // render have nothing to position or draw.
            if (this.text == null || this.text.Length == 0) {
                this.measureInfo = new _RectangleViewMetricsResult(new _Size(0, 0));
            }
            else {
                this.measureInfo = base._measure(render, suggestedSize);
            }
            var size = this.measureInfo._size.clone();
            if (suggestedSize != null) {
                double maxWidth = suggestedSize.width >= 0 ? suggestedSize.width : 0;
                if (size.width > maxWidth) {
                    size.width = maxWidth;
                }
                double maxHeight = suggestedSize.height >= 0 ? suggestedSize.height : 0;
                if (size.height > maxHeight) {
                    size.height = maxHeight;
                }
            }
            return new _RectangleViewMetricsResult(size);
        }
        protected override GrapeCity.DataVisualization.Options.IPaddingOption _paddings() {
            if (this.textPadding != null) {
                return this.textPadding;
            }
            else {
                return null;
            }
        }
        protected GrapeCity.DataVisualization.Options.TextOverflow _textOverflow() {
            return this.textOverflow;
        }
        /// <summary>
        /// Reads the writing mode from the view's own style only; a missing style or mode yields
        /// LeftToRight.
        /// </summary>
        protected TextWritingMode _writingMode() {
            if (this.style != null) {
                if (this.style.textWritingMode != null) {
                    return _NativeExtension._toNonNullEnum<TextWritingMode>(this.style.textWritingMode, TextWritingMode.LeftToRight);
                }
            }
            return TextWritingMode.LeftToRight;
        }
        protected GrapeCity.DataVisualization.Options.HAlign _hAlign() {
            return this.hAlign;
        }
        protected GrapeCity.DataVisualization.Options.VAlign _vAlign() {
            return this.vAlign;
        }
        protected GrapeCity.DataVisualization.Options.HAlign? _textAlignment() {
            return this.textAlignment;
        }
        protected override string _getClassName() {
            return "Text";
        }
        /// <summary>
        /// Fills lines from one multi-line measurement. The text style is applied first so the
        /// measurement and the cache's font snapshot match what layout and render use. Without a
        /// suggested size a 38x38 box is assumed.
        /// </summary>
        protected override IRectangleViewMetricsResult _measureInnerContent(IRender render, ISize suggestedSize) {
            render.beginTransform();
            this.applyTextStyle(render);
            if (suggestedSize == null) {
                suggestedSize = new _Size(38, 38);
            }
            // In TopToBottom mode lines run vertically, so the suggested height serves as the
            // wrapping length instead of the width.
            var metrics = _measureMultiLineString(render, this.text, _writingMode() == TextWritingMode.TopToBottom ? suggestedSize.height : suggestedSize.width, _textOverflow());
            var size = metrics.size;
            // Each measured line becomes a _TextInline carrying its text and size; its location is
            // left for the layout pass.
            foreach (var lineMetrics in metrics.lineMetricsResults) {
                ArrayExtension.push(this.lines, new _TextInline[] { new _TextInline(lineMetrics.text, lineMetrics.size) });
            }
            render.restoreTransform();
            return new _RectangleViewMetricsResult(size);
        }
        protected IMultiLineStringMetricsResult _measureMultiLineString(IRender render, string s, double width, GrapeCity.DataVisualization.Options.TextOverflow overflow) {
            if (this.textMetrics == null) {
                this.textMetrics = new _TextMetricsResult();
            }
            return this.textMetrics.measureMultiLineString(render, s, width, overflow, this.wordSeparators);
        }
        /// <summary>
        /// Positions each line inside rectangle: first the total text block size, then a start
        /// corner offset by the block alignment, then each line placed in sequence.
        /// </summary>
        protected override void _layoutInnerContent(IRender render, IRectangle rectangle, IRenderContext context) {
            render.beginTransform();
            this.applyTextStyle(render);
            var textSize = new _Size(0, 0);
            // Left-to-right lines stack vertically, so heights add and the widest line sets the
            // width; vertical lines sit side by side, so widths add and the tallest sets the
            // height.
            foreach (var line in this.lines) {
                if (_writingMode() == TextWritingMode.LeftToRight) {
                    textSize.height += line.size.height;
                    textSize.width = GrapeCity.DataVisualization.TypeScript.Math.max(textSize.width, line.size.width);
                }
                else {
                    textSize.height = GrapeCity.DataVisualization.TypeScript.Math.max(textSize.height, line.size.height);
                    textSize.width += line.size.width;
                }
            }
            // Start at the rectangle's top-left corner, derived from its center and size.
            var position = new _Point(rectangle.center.x - rectangle.size.width / 2, rectangle.center.y - rectangle.size.height / 2);
            if (_writingMode() == TextWritingMode.LeftToRight) {
                var verticalAlign = _vAlign();
                // Top adds nothing, Bottom adds all the free height, and any other value adds
                // half; with rectangle height 100 and text height 40, Middle adds 30 and Bottom
                // adds 60.
                if (verticalAlign != GrapeCity.DataVisualization.Options.VAlign.Top) {
                    if (verticalAlign == GrapeCity.DataVisualization.Options.VAlign.Bottom) {
                        position.y += rectangle.size.height - textSize.height;
                    }
                    else {
                        position.y += (rectangle.size.height - textSize.height) / 2;
                    }
                }
            }
            else {
                // Vertical lines are placed right to left, so x is moved to the right edge of the
                // text block. Left adds the block width, Right the full rectangle width, and
                // anything else centers: width 100 and block 40 gives x 70, so the block spans 30
                // to 70.
                var horizontalAlign = _hAlign();
                if (horizontalAlign != GrapeCity.DataVisualization.Options.HAlign.Left) {
                    if (horizontalAlign == GrapeCity.DataVisualization.Options.HAlign.Right) {
                        position.x += rectangle.size.width;
                    }
                    else {
                        position.x += (rectangle.size.width + textSize.width) / 2;
                    }
                }
                else {
                    position.x += textSize.width;
                }
            }
            var alignmentOption = _textAlignment();
            // textAlignment, when present, wins over hAlign for aligning individual lines.
            var alignment = !alignmentOption.HasValue ? _hAlign() : _textAlignment().Value;
            foreach (var line in this.lines) {
                if (_writingMode() == TextWritingMode.LeftToRight) {
                    // y grows by the line's height before it is stored, so each location's y
                    // includes that line's own height.
                    position.y += line.size.height;
                    if (alignment == GrapeCity.DataVisualization.Options.HAlign.Left) {
                        line.location = new _Point(position.x, position.y);
                    }
                    else if (alignment == GrapeCity.DataVisualization.Options.HAlign.Center) {
                        line.location = new _Point(position.x + (rectangle.size.width - line.size.width) / 2, position.y);
                    }
                    else if (alignment == GrapeCity.DataVisualization.Options.HAlign.Right) {
                        line.location = new _Point(position.x + rectangle.size.width - line.size.width, position.y);
                    }
                }
                else {
                    // x shrinks by the line width before it is stored, so each location is that
                    // line's left edge, moving leftwards line by line.
                    position.x -= line.size.width;
                    if (_vAlign() == GrapeCity.DataVisualization.Options.VAlign.Top) {
                        line.location = new _Point(position.x, position.y);
                    }
                    else if (_vAlign() == GrapeCity.DataVisualization.Options.VAlign.Middle) {
                        line.location = new _Point(position.x, position.y + (rectangle.size.height - line.size.height) / 2);
                    }
                    else if (_vAlign() == GrapeCity.DataVisualization.Options.VAlign.Bottom) {
                        line.location = new _Point(position.x, position.y + rectangle.size.height - line.size.height);
                    }
                }
            }
            render.restoreTransform();
        }
        /// <summary>
        /// Draws each positioned line as a single-line string, with the same text style applied as
        /// during measuring and layout.
        /// </summary>
        protected override void _renderInnerContent(IRender render, IRectangle rectangle, IRenderContext context) {
            render.beginTransform();
            this.applyTextStyle(render);
            foreach (var line in this.lines) {
                if (line.location != null) {
                    IRegion clipRegion = null;
                    if (_textOverflow() == GrapeCity.DataVisualization.Options.TextOverflow.Clip && line.size.width - rectangle.size.width > 70) {
                        clipRegion = RegionBuilder.defaultRegionBuilder.buildRectangleRegion(rectangle.left, rectangle.top, rectangle.width > 0 ? rectangle.width : 0, rectangle.height > 0 ? rectangle.height : 0);
                    }
                    render.drawSingleLineString(line.text, line.location.x, line.location.y, clipRegion, null);
                }
            }
            render.restoreTransform();
        }
        /// <summary>
        /// Stroke settings are applied after the base's, in the order own style, external style,
        /// hover style.
        /// </summary>
        protected override void _applyBorderStyle(IRender render) {
            base._applyBorderStyle(render);
            if (this.style != null) {
                _StyleUtility._applyStrokeStyle(render, this.style);
            }
            if (_externalStyle != null) {
                _StyleUtility._applyStrokeStyle(render, _externalStyle);
            }
            if (this._isHover() && this.hoverStyle != null) {
                _StyleUtility._applyStrokeStyle(render, this.hoverStyle);
            }
        }
        /// <summary>
        /// Fill settings follow the same order as the stroke settings above.
        /// </summary>
        protected override void _applyBackgroundStyle(IRender render) {
            base._applyBackgroundStyle(render);
            if (this.style != null) {
                _StyleUtility._applyFillStyle(render, this.style);
            }
            if (_externalStyle != null) {
                _StyleUtility._applyFillStyle(render, _externalStyle);
            }
            if (this._isHover() && this.hoverStyle != null) {
                _StyleUtility._applyFillStyle(render, this.hoverStyle);
            }
        }
        /// <summary>
        /// Used by measure, layout and render alike, so all three passes see the same font that the
        /// metrics cache keys on.
        /// </summary>
        private void applyTextStyle(IRender render) {
            if (this.style != null) {
                _StyleUtility._applyAllStyle(render, this.style);
            }
            if (_externalStyle != null) {
                _StyleUtility._applyAllStyle(render, _externalStyle);
            }
            if (this._isHover() && this.hoverStyle != null) {
                _StyleUtility._applyAllStyle(render, this.hoverStyle);
            }
        }
    }
    /// <summary>
    /// Invokes the callback on each view in list order. Before each call it checks the context's
    /// cancel flag, so a callback that sets it stops the rest of the list; a null context never
    /// cancels.
    /// </summary>
    public class _TraverseViewUtility {
        public static void _traverseViewArray<TView, TArrayElement, TContext>(ITraverseViewCallBack<TView, TContext> callback, List<TArrayElement> views, TContext context) where TView:IView where TArrayElement:TView where TContext:ITraverseContext {
            foreach (var view in views) {
                if (context != null) {
                    if (context._cancel) {
                        return;
                    }
                }
                callback.Invoke(view, context);
            }
        }
    }
    /// <summary>
    /// Holds the point, view model and optional extra data of a hit test; all three are read-only
    /// after construction.
    /// </summary>
    public class HitTestResult {
        private IPoint pointValue;
        private IViewModel modelValue;
        private object additionValue;
        public IPoint point {
            get {
                return this.pointValue;
            }
            private set {
                this.pointValue = value;
            }
        }
        public IViewModel model {
            get {
                return this.modelValue;
            }
            private set {
                this.modelValue = value;
            }
        }
        public object addition {
            get {
                return this.additionValue;
            }
            private set {
                this.additionValue = value;
            }
        }
        public HitTestResult(IPoint point, IViewModel model, object element, GrapeCity.DataVisualization.Options.ElementType type, object addition = null) {
            this.point = point;
            this.model = model;
            this.addition = addition;
        }
    }
}
/// <summary>
/// A DOM element manager whose factory methods all return null and whose dispose does nothing, so
/// callers get no zoom buttons or scrollbars from it.
/// </summary>
internal class NullDomElementManager : GrapeCity.DataVisualization.Chart.IDomElementManager, GrapeCity.DataVisualization.Chart.IDisposable {
    public GrapeCity.DataVisualization.Chart.IUIControl _createZoomButtons(GrapeCity.DataVisualization.Chart.IZoomContainer container, GrapeCity.DataVisualization.Options.IZoomButtonOption option) {
        return null;
    }
    public GrapeCity.DataVisualization.Chart.IUIButton _createZoomInButton(GrapeCity.DataVisualization.Chart.IZoomableView view, GrapeCity.DataVisualization.Options.IButtonStyleOption style) {
        return null;
    }
    public GrapeCity.DataVisualization.Chart.IUIButton _createZoomOutButton(GrapeCity.DataVisualization.Chart.IZoomableView view, GrapeCity.DataVisualization.Options.IButtonStyleOption style) {
        return null;
    }
    public GrapeCity.DataVisualization.Chart.IUIButton _createZoomResetButton(GrapeCity.DataVisualization.Chart.IZoomableView view, GrapeCity.DataVisualization.Options.IButtonStyleOption style) {
        return null;
    }
    public GrapeCity.DataVisualization.Chart.IScrollbar _createScrollbar(GrapeCity.DataVisualization.Chart.Orientation orientation, double x, double y, double length, double thickness) {
        return null;
    }
    public void dispose() {
    }
}
