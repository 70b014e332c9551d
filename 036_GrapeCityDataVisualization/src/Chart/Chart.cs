/*
 * Draws the text label of a legend item as a bordered rectangle whose content is a lazily built
 * text view. The text is the owning legend item's title. Overflow and alignment are resolved
 * through a fallback chain: legend, plot-area legend, config legend, plot-area text style, then
 * config text style. Measuring, layout, rendering and hit-testing all go through the cached text
 * view, and layout and render also record the content rectangle in the context's legend-label
 * list. A builder hands out one shared instance that creates a label for a given legend item.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System.Collections.Generic;
    using GrapeCity.DataVisualization.TypeScript;
    public partial class _LegendItemLabelView : _BorderedRectangleView<IView>, ILegendItemLabelView, IBorderedRectangleView, IRectangleView, IView, IQueryInterface, IHoverView, IRectangleViewMetrics, ILegendItemLabelModel, IViewModel, IModel, IShapeModel
    {
        /// <summary>
        /// Built on the first call to _textView and reused until _resetTextView clears it. Text,
        /// overflow, paddings, styles and alignment are captured at construction, so later changes
        /// to them show only after a reset.
        /// </summary>
        private ITextView _textViewCache;

        private IStyle _labelStyle;

        private IStyle _hoverStyle;

        private bool _hover;

        public _LegendItemLabelView(IView ownerView) : base(ownerView)
        {
        }

        /// <summary>
        /// Forwards the current hover flag to the text view, building the text view first if it
        /// does not exist yet.
        /// </summary>
        protected void _onHoverChanged()
        {
            _textView()._updateHover(_isHover());
        }

        /// <summary>
        /// The owner cast to ILegendItemView, or null if the owner is not one; every member that
        /// dereferences it would then throw a NullReferenceException.
        /// </summary>
        private ILegendItemView _legendItemView()
        {
            return _ownerView as ILegendItemView;
        }

        protected void _resetTextView()
        {
            _textViewCache = null;
        }

        protected ITextView _textView()
        {
            if (_textViewCache == null)
            {
                // The two alignment arguments here are fixed values; the option-driven alignment
                // from _textAlignment is passed separately near the end.
                _textViewCache = new _TextView(this, text, _textOverflow(), _paddings(), (GrapeCity.DataVisualization.Options.HAlign)cy.a(0), (GrapeCity.DataVisualization.Options.VAlign)cy.a(1), _buildLabelStyle(), _buildHoverStyle(), _textAlignment(), null);
            }

            return _textViewCache;
        }

        /// <summary>
        /// Returns the first alignment that is set, and may return null if no level sets one.
        /// Example: legend style unset and plot-area legend set to Center gives Center, and the
        /// later levels are not read.
        /// </summary>
        private GrapeCity.DataVisualization.Options.HAlign? _textAlignment()
        {
            GrapeCity.DataVisualization.Options.HAlign? di = _legendItemView()._getLegendView()._option.textStyle.alignment;
            if (!di.HasValue)
            {
                di = _legendItemView()._getLegendView()._getPlotAreaView()._getDefinition()._plotAreaOption.legend.textStyle.alignment;
            }

            if (!di.HasValue)
            {
                di = _legendItemView()._getLegendView()._getPlotAreaView()._getDefinition()._dvConfigOption.legend.textStyle.alignment;
            }

            if (!di.HasValue)
            {
                di = _legendItemView()._getLegendView()._getPlotAreaView()._getDefinition()._plotAreaOption.textStyle.alignment;
            }

            if (!di.HasValue)
            {
                di = _legendItemView()._getLegendView()._getPlotAreaView()._getDefinition()._dvConfigOption.textStyle.alignment;
            }

            return di;
        }

        private IShape _textShape()
        {
            IRectangle di = _textView()._getRectangle();
            return new _RectangleShape(di.center.x, di.center.y, di.width, di.height, cy.d(0));
        }

        /// <summary>
        /// All four sides are passed as unset.
        /// </summary>
        protected override GrapeCity.DataVisualization.Options.IPaddingOption _paddings()
        {
            return _PaddingUtility._buildPadding(default(double?), default(double?), default(double?), default(double?));
        }

        protected override IRectangleViewMetricsResult _measureInnerContent(IRender render, ISize suggestedSize)
        {
            ITextView di = _textView();
            // Reassigned on every measure, so the cached text view picks up the filtered-out label
            // style, or null once the item is no longer filtered, without being rebuilt.
            di._externalStyle = _filteredOutStyle(_legendItemView());
            return di._measure(render, suggestedSize);
        }

        private IStyle _filteredOutStyle(ILegendItemView item)
        {
            if (item._data._filtered)
            {
                return item._getFilteredOutLabelStyle();
            }

            return null;
        }

        protected override void _layoutInnerContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            _textView()._layout(render, rectangle, context);
            // Render appends the same rectangle again, so an item that is both laid out and
            // rendered with one context appears twice in _legendsLabels.
            List<IRectangle> di = context._legendsLabels;
            IRectangle[] dj = new IRectangle[cy.a(1)];
            dj[cy.a(0)] = rectangle;
            GrapeCity.DataVisualization.TypeScript.ArrayExtension.push(di, dj);
        }

        protected override void _renderInnerContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            _textView()._render(render, context);
            List<IRectangle> di = context._legendsLabels;
            IRectangle[] dj = new IRectangle[cy.a(1)];
            dj[cy.a(0)] = rectangle;
            GrapeCity.DataVisualization.TypeScript.ArrayExtension.push(di, dj);
        }

        /// <summary>
        /// A z-level mismatch returns null at once. A point inside the text rectangle that the
        /// prediction rejects also returns null, without trying the base test. Only a miss falls
        /// through to the base hit test.
        /// </summary>
        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            if (_zLevel != currentZLevel)
            {
                return null;
            }

            IRectangle dj = _textView()._getRectangle();
            if (dj != null && dj.contains(point))
            {
                HitTestResult di = new HitTestResult(point, this, this, (GrapeCity.DataVisualization.Options.ElementType)cy.a(59), null);
                if (prediction != null && !prediction.predicate(di))
                {
                    return null;
                }

                return di;
            }

            return base._hitTest(point, currentZLevel, prediction);
        }

        public GrapeCity.DataVisualization.Options.ElementType type
        {
            get
            {
                return (GrapeCity.DataVisualization.Options.ElementType)cy.a(59);
            }
        }

        public IViewModel parent
        {
            get
            {
                return _legendItemView();
            }
        }

        public string text
        {
            get
            {
                return _legendItemView().title;
            }
        }

        public List<IShape> shapes
        {
            get
            {
                return new List<IShape>(){_textShape()};
            }
        }

        /// <summary>
        /// Uses the same fallback order as _textAlignment, but if every level is unset it returns a
        /// fixed default instead of null.
        /// </summary>
        public GrapeCity.DataVisualization.Options.TextOverflow _textOverflow()
        {
            GrapeCity.DataVisualization.Options.TextOverflow? di = _legendItemView()._getLegendView()._option.textStyle.overflow;
            if (!di.HasValue)
            {
                di = _legendItemView()._getLegendView()._getPlotAreaView()._getDefinition()._plotAreaOption.legend.textStyle.overflow;
            }

            if (!di.HasValue)
            {
                di = _legendItemView()._getLegendView()._getPlotAreaView()._getDefinition()._dvConfigOption.legend.textStyle.overflow;
            }

            if (!di.HasValue)
            {
                di = _legendItemView()._getLegendView()._getPlotAreaView()._getDefinition()._plotAreaOption.textStyle.overflow;
            }

            if (!di.HasValue)
            {
                di = _legendItemView()._getLegendView()._getPlotAreaView()._getDefinition()._dvConfigOption.textStyle.overflow;
            }

            return _NativeExtension._toNonNullEnum(di, (GrapeCity.DataVisualization.Options.TextOverflow)cy.a(0));
        }

        public bool _isHover()
        {
            return _hover;
        }

        /// <summary>
        /// Only an actual change calls _onHoverChanged, so repeated calls with the same value leave
        /// the text view alone.
        /// </summary>
        public void _updateHover(bool value)
        {
            if (_hover != value)
            {
                _hover = value;
                _onHoverChanged();
            }
        }

        /// <summary>
        /// Answers with itself for two specific interface names and defers every other name to the
        /// base view.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (name == cz.j("", 59584) || name == cz.j("", 60697))
            {
                return this;
            }

            return base.queryInterface(name);
        }
    }

    public class _LegendItemLabelViewBuilder : ILegendItemLabelViewBuilder
    {
        /// <summary>
        /// Created on first request and then shared by all callers.
        /// </summary>
        private static ILegendItemLabelViewBuilder s_instance;

        /// <summary>
        /// Synchronized locks the method, so concurrent first calls still create a single instance.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static ILegendItemLabelViewBuilder _legendItemLabelViewBuilder()
        {
            if (s_instance == null)
            {
                s_instance = new _LegendItemLabelViewBuilder();
            }

            return s_instance;
        }

        public ILegendItemLabelView _buildLegendItemLabelView(ILegendItemView ownerView)
        {
            return new _LegendItemLabelView(ownerView);
        }
    }
}
