/*
 * Models and draws a legend's title as a single text view inside a bordered rectangle, and exposes
 * it as a hit-testable, queryable legend-title element. Style, overflow and alignment are each
 * resolved by walking the same option scopes: the legend's own options, the plot area's legend
 * options and the declaration-wide legend options, then the matching general text styles. The text
 * view is created once on first use from those resolved values, and measuring, layout, rendering,
 * translation and shape queries all go through that cached instance. Layout and render both record
 * the title rectangle in the render context's legend label list.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using GT = GrapeCity;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LegendTitleView : _BorderedRectangleView<ILegendView>, ILegendTitleView {

        /// <summary>
        /// Created lazily by _textView; once set, later changes to the title or options do not
        /// reach it.
        /// </summary>
        private ITextView _textViewCache = null;
        /// <summary>
        /// Lazily built merged style from _style, reused for every later call.
        /// </summary>
        private IStyle _textStyle = null;

        public ElementType type => ElementType.LegendTitle;

        public IViewModel parent => _legendView();

        public string title => this._title();

        /// <summary>
        /// Builds a new one-element list on every access, from the text view's current rectangle.
        /// </summary>
        public List<IShape> shapes => new List<IShape> { _shape() };

        public ILegendView _legendView() {
            return this._ownerView;
        }

        // Each property resolves in the following order: legend title text style -> plot area legend title text style -> declaration text style.
        private IStyle _style() {
            // Options are applied from broadest to narrowest, so the order of these calls sets the
            // precedence stated above; the result is computed only on the first call.
            if (this._textStyle == null) {
                this._textStyle = _StyleUtility._buildStyle();
                // declaration scope text style
                _OptionUtility._applyTextStyleOption(this._textStyle, this._legendView()._getPlotAreaView()._getDefinition()._dvConfigOption.textStyle);
                // plotArea.textStyle
                _OptionUtility._applyTextStyleOption(this._textStyle, this._legendView()._getPlotAreaView()._getDefinition()._plotAreaOption.textStyle);
                // declaration scope legend text style
                _OptionUtility._applyTextStyleOption(this._textStyle, this._legendView()._getPlotAreaView()._getDefinition()._dvConfigOption.legend.textStyle);
                // plotArea.legend.textStyle
                _OptionUtility._applyTextStyleOption(this._textStyle, this._legendView()._getPlotAreaView()._getDefinition()._plotAreaOption.legend.textStyle);
                // legend.textStyle
                _OptionUtility._applyTextStyleOption(this._textStyle, this._legendView()._option.textStyle);
                // declaration scope legend title style
                _OptionUtility._applyTextStyleOption(this._textStyle, this._legendView()._getPlotAreaView()._getDefinition()._dvConfigOption.legend.titleStyle);
                // plotArea.legend.titleStyle
                _OptionUtility._applyTextStyleOption(this._textStyle, this._legendView()._getPlotAreaView()._getDefinition()._plotAreaOption.legend.titleStyle);
                // legend.titleStyle
                _OptionUtility._applyTextStyleOption(this._textStyle, this._legendView()._option.titleStyle);
            }
            return this._textStyle;
        }

        public TextOverflow _textOverflow() {
            // legend.titleStyle.overflow -> plotArea.legend.titleStyle.overflow -> declaration scope legend title style -> legend.textStyle.overflow -> plotArea.legend.textStyle.overflow -> declaration scope legend text style -> plotArea.textStyle.overflow -> declaration scope text style
            TextOverflow? legendTitleOverflow = this._legendView()._option.titleStyle.overflow;
            // Each step keeps the first non-null value found, so a scope is consulted only when
            // every narrower scope left overflow unset.
            legendTitleOverflow = legendTitleOverflow ?? this._legendView()._getPlotAreaView()._getDefinition()._plotAreaOption.legend.titleStyle.overflow;
            legendTitleOverflow = legendTitleOverflow ?? this._legendView()._getPlotAreaView()._getDefinition()._dvConfigOption.legend.titleStyle.overflow;
            legendTitleOverflow = legendTitleOverflow ?? this._legendView()._option.textStyle.overflow;
            legendTitleOverflow = legendTitleOverflow ?? this._legendView()._getPlotAreaView()._getDefinition()._plotAreaOption.legend.textStyle.overflow;
            legendTitleOverflow = legendTitleOverflow ?? this._legendView()._getPlotAreaView()._getDefinition()._dvConfigOption.legend.textStyle.overflow;
            legendTitleOverflow = legendTitleOverflow ?? this._legendView()._getPlotAreaView()._getDefinition()._plotAreaOption.textStyle.overflow;
            legendTitleOverflow = legendTitleOverflow ?? this._legendView()._getPlotAreaView()._getDefinition()._dvConfigOption.textStyle.overflow;
            // When no scope sets an overflow, Clip is used.
            return _NativeExtension._toNonNullEnum(legendTitleOverflow, TextOverflow.Clip);
        }

        /// <summary>
        /// Uses the same precedence as _textOverflow but has no default, so null is returned when
        /// no scope sets an alignment.
        /// </summary>
        private HAlign? _textAlignment() {
            // legend.titleStyle.alignment -> plotArea.legend.titleStyle.alignment -> declaration scope legend title style -> legend.textStyle.alignment -> plotArea.legend.textStyle.alignment -> declaration scope legend text style -> plotArea.textStyle.alignment -> declaration scope text style
            HAlign? legendTitleAlignment = this._legendView()._option.titleStyle.alignment;
            legendTitleAlignment = legendTitleAlignment ?? this._legendView()._getPlotAreaView()._getDefinition()._plotAreaOption.legend.titleStyle.alignment;
            legendTitleAlignment = legendTitleAlignment ?? this._legendView()._getPlotAreaView()._getDefinition()._dvConfigOption.legend.titleStyle.alignment;
            legendTitleAlignment = legendTitleAlignment ?? this._legendView()._option.textStyle.alignment;
            legendTitleAlignment = legendTitleAlignment ?? this._legendView()._getPlotAreaView()._getDefinition()._plotAreaOption.legend.textStyle.alignment;
            legendTitleAlignment = legendTitleAlignment ?? this._legendView()._getPlotAreaView()._getDefinition()._dvConfigOption.legend.textStyle.alignment;
            legendTitleAlignment = legendTitleAlignment ?? this._legendView()._getPlotAreaView()._getDefinition()._plotAreaOption.textStyle.alignment;
            legendTitleAlignment = legendTitleAlignment ?? this._legendView()._getPlotAreaView()._getDefinition()._dvConfigOption.textStyle.alignment;
            return legendTitleAlignment;
        }

        public ITextView _textView() {
            if (this._textViewCache == null) {
                // Title, overflow, style and alignment are captured here on the first call only.
                this._textViewCache = new _TextView(this, this._title(), this._textOverflow(), null, HAlign.Center, VAlign.Middle, this._style(), null, this._textAlignment());
            }
            return this._textViewCache;
        }

        protected override string _getClassName() {
            return "_LegendTitleView";
        }

        private string _title() {
            return this._legendView().title;
        }

        /// <summary>
        /// The title gets its padding from _PaddingUtility._buildPadding rather than from any
        /// option value.
        /// </summary>
        protected override IPaddingOption _paddings() {
            return _PaddingUtility._buildPadding();
        }

        public _LegendTitleView(ILegendView legendView): base(legendView) {}

        protected override IRectangleViewMetricsResult _measureInnerContent(IRender render, ISize suggestedSize) {
            // With Clip overflow the caller's suggested size is discarded, and the text is
            // measured against the default width and height from _MathUtility instead; other
            // overflow modes measure within the suggested size.
            if (this._textOverflow() == TextOverflow.Clip) {
                suggestedSize = new _Size(_MathUtility._DefaultWidthHeight, _MathUtility._DefaultWidthHeight);
            }
            return this._textView()._measure(render, suggestedSize);
        }

        protected override void _layoutInnerContent(IRender render, IRectangle rectangle, IRenderContext context) {
            this._textView()._layout(render, rectangle, context);
            // Records the title's rectangle in the context's legend label list; rendering records
            // it again.
            context._legendsLabels.push(rectangle);
        }

        protected override void _renderInnerContent(IRender render, IRectangle rectangle, IRenderContext context) {
            this._textView()._render(render, context);
            context._legendsLabels.push(rectangle);
        }

        /// <summary>
        /// Moves the title by adding dx and dy to the left and top of the text view's rectangle,
        /// without measuring or laying out again.
        /// </summary>
        public void _translate(double dx, double dy) {
            IRectangle contentRectangle = this._textView()._getRectangle();
            contentRectangle.left += dx;
            contentRectangle.top += dy;
        }

        public IShape _shape() {
            IRectangle contentRectangle = this._textView()._getRectangle();
            // The shape is centered on the text rectangle's center and uses that rectangle's width
            // and height.
            return new _RectangleShape(contentRectangle.center.x, contentRectangle.center.y, contentRectangle.width, contentRectangle.height, 0);
        }

        /// <summary>
        /// Only elements on the current z-level answer. A hit inside this view's own rectangle
        /// yields a LegendTitle result unless the prediction rejects it, in which case null is
        /// returned without consulting the base class.
        /// </summary>
        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction) {
            if (this._zLevel != currentZLevel) {
                return null;
            }
            IRectangle contentRectangle = this._getRectangle();
            if (contentRectangle != null) {
                if (contentRectangle.contains(point)) {
                    HitTestResult hitTestResult = new HitTestResult(point, this, this, ElementType.LegendTitle);
                    if (prediction != null && !prediction.predicate(hitTestResult)) {
                        return null;
                    }
                    return hitTestResult;
                }
            }
            // Reached when the rectangle is null or does not contain the point.
            return base._hitTest(point, currentZLevel, prediction);
        }

        public override IQueryInterface queryInterface(string name) {
            // Both the view and the model interface names map to this object; other names fall
            // back to the base lookup.
            if (name == "ILegendTitleView" || name == "ILegendTitleModel") {
                return this;
            }
            return base.queryInterface(name);
        }

    }
}
